/*
 * Writes an object's mapped properties to XML and reads them back, getting and setting each
 * property by name through a value proxy. Serialize writes attribute-mapped properties first,
 * because attributes must precede any content of the already open element. It then writes each
 * non-null remaining property either as a named child element or as bare inner text, using a
 * converter for simple values and a nested serializer for the rest. Deserialize creates a fresh
 * instance, fills attribute properties, then walks child nodes up to the element's matching end
 * tag and routes each text or element node to its property.
 */
using System;
using System.Xml;

using NXml.Serialization.Converters;
using NXml.Serialization.Mappings;
using NXml.Serialization.ValueProxies;

namespace NXml.Serialization.Serializers
{
    public class XmlGenericSerializer : IXmlSerializer
    {
        /// <summary>
        /// Supplies the per-type proxy through which every property value is read or written; a new
        /// proxy is created on each Serialize or Deserialize call.
        /// </summary>
        private readonly IValueProxyFactory valueProxyFactory;

        public XmlGenericSerializer() : this(new EmitValueProxyFactory()) { }

        public XmlGenericSerializer(IValueProxyFactory valueProxyFactory)
        {
            this.valueProxyFactory = valueProxyFactory;
        }

        /// <summary>
        /// Takes any type the proxy factory supports except primitive types such as int or bool.
        /// </summary>
        public bool Accept(Type valueType)
        {
            return valueProxyFactory.IsSupportedType(valueType) && !valueType.IsPrimitive;
        }

        /// <summary>
        /// Writes only the attributes and content of value; the caller opens the enclosing element
        /// before this call and closes it afterwards.
        /// </summary>
        public virtual void Serialize(XmlSerializerContext context, XmlWriter writer, Type valueType, object value)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            if (writer == null)
                throw new ArgumentNullException("writer");
            
            var objectMapping = context.GetMapping(valueType).ToObjectMapping();
            var valueProxy = valueProxyFactory.CreateValueProxy(valueType);
            // Binds the proxy to the existing instance so GetValue reads its properties.
            valueProxy.SetTarget(value);

            //
            // Write attributes of object.
            //
            foreach (var propertyMapping in objectMapping.Properties)
            {
                // Getter-less properties are skipped, and a null value writes no attribute, so on
                // reading back that property keeps the value the new instance starts with.
                if ((propertyMapping.MappingNode == XmlMappingNode.Attribute) && propertyMapping.HasGetter)
                {
                    // The converter is looked up by the declared SourceType rather than by the
                    // value's runtime type.
                    var converter = context.GetConverter(propertyMapping.SourceType);
                    var propertyValue = valueProxy.GetValue(propertyMapping.PropertyName);

                    if (propertyValue != null)
                    {
                        writer.WriteAttributeString(propertyMapping.XmlName, converter.ToString(propertyMapping.SourceType, propertyValue));
                    }
                }
            }

            //
            // Write element mapping and value.
            //
            var innerTextCount = 0;
            // innerTextCount counts the non-attribute properties with a getter visited so far.
            // innerTextEnabled is true for any mapping other than Element, and such a value is
            // written straight into the parent element with no wrapper of its own.
            var innerTextEnabled = false;

            foreach (var propertyMapping in objectMapping.Properties)
            {
                if (!propertyMapping.HasGetter)
                    continue;

                if (propertyMapping.MappingNode == XmlMappingNode.Attribute)
                    continue;

                var propertyValue = valueProxy.GetValue(propertyMapping.PropertyName);

                innerTextEnabled = (propertyMapping.MappingNode != XmlMappingNode.Element);

                // Example: A (Element) followed by B (InnerText) reaches B with a count of 1 and
                // throws. B followed by A passes, because the check only runs for the non-Element
                // mapping.
                if (innerTextEnabled && (innerTextCount > 0))
                {
                    throw new XmlSerializeException("Object must have only one property mapping to inner xml value.");
                }

                //
                // If property value isn't null write it to the Xml writer.
                //
                if (propertyValue != null)
                {
                    IXmlConverter innerConverter;
                    IXmlSerializer innerSerializer;

                    // The runtime type picks the converter or serializer, so a derived instance is
                    // written by its own serializer; whenever no converter comes back, the
                    // serializer is used.
                    var propertyType = propertyValue.GetType();
                    context.GetConverterOrSerializer(propertyType, out innerConverter, out innerSerializer);

                    //
                    // Write element xml start.
                    //
                    if (!innerTextEnabled)
                    {
                        // The comment is written before the start tag, so it sits beside the
                        // element rather than inside it.
                        if (propertyMapping.Comment != null)
                        {
                            writer.WriteComment(propertyMapping.Comment);
                        }

                        writer.WriteStartElement(propertyMapping.XmlName);
                    }

                    //
                    // Write inner xml/type content.
                    //
                    if (innerConverter != null)
                    {
                        // The converted string becomes text, inside the new element or directly in
                        // the parent for an inner-text mapping.
                        writer.WriteValue(innerConverter.ToString(propertyType, propertyValue));
                    }
                    // Serialize.
                    else
                    {
                        //
                        // If property mapping requires type, then write type attribute.
                        //
                        if (propertyMapping.SerializeType)
                        {
                            // The type attribute is only written for serializer-handled values and
                            // lands on the child element just opened; it is omitted when the
                            // resolver returns null or an empty name.
                            var typeName = context.TypeResolver.GetTypeName(propertyType);

                            if (!String.IsNullOrEmpty(typeName))
                            {
                                var typeAttributeName = context.TypeResolver.GetTypeAttributeName(propertyType);
                                writer.WriteAttributeString(typeAttributeName, typeName);
                            }
                        }

                        //
                        // Write property inner xml value.
                        //
                        innerSerializer.Serialize(context, writer, propertyType, propertyValue);
                    }

                    //
                    // Write element xml end.
                    //
                    if (!innerTextEnabled)
                    {
                        writer.WriteEndElement();
                    }
                }

                // Counted even when the value is null, so a null property still counts toward the
                // inner-text check above.
                ++innerTextCount;
            }
        }

        /// <summary>
        /// Expects the reader on this object's element. On return the reader rests on that
        /// element's end tag, or on the element itself when it is empty, and the caller's next Read
        /// moves past it.
        /// </summary>
        public virtual object Deserialize(XmlSerializerContext context, XmlReader reader, Type valueType)
        {
            var valueProxy = valueProxyFactory.CreateValueProxy(valueType);
            // The instance is created before any values are set, so properties absent from the XML
            // keep the values it starts with.
            valueProxy.CreateTarget();

            var objectMapping = context.GetMapping(valueType).ToObjectMapping();

            //
            // First deserialize all element attributes.
            //
            if (reader.HasAttributes)
            {
                // Each attribute is matched by name against attribute mappings. Unmatched
                // attributes are ignored, and so is a matched one whose mapping has no setter.
                while (reader.MoveToNextAttribute())
                {
                    foreach (var propertyMapping in objectMapping.Properties)
                    {
                        if ((propertyMapping.MappingNode == XmlMappingNode.Attribute) && (reader.Name == propertyMapping.XmlName) && propertyMapping.HasSetter)
                        {
                            var converter = context.GetConverter(propertyMapping.SourceType);
                            var propertyValue = converter.Parse(propertyMapping.SourceType, reader.Value);
                            valueProxy.SetValue(propertyMapping.PropertyName, propertyValue);

                            break;
                        }
                    }
                }

                // Returns to the element node so that IsEmptyElement, Name and Depth below
                // describe the element and not its last attribute.
                reader.MoveToElement();
            }

            //
            // Check inner text and inner elements mapping.
            //
            var innerElementCount = 0;

            XmlPropertyMapping innerTextMapping = null;

            // Only one InnerText mapping is kept; if there are several, the last one wins.
            foreach (var propertyMapping in objectMapping.Properties)
            {
                if (propertyMapping.MappingNode == XmlMappingNode.InnerText)
                {
                    innerTextMapping = propertyMapping;

                } else if (propertyMapping.MappingNode == XmlMappingNode.Element)
                {
                    ++innerElementCount;
                }
            }

            if ((innerTextMapping != null) && (innerElementCount > 0))
            {
                throw new XmlSerializeException("Object must have only one property mapping to inner xml value.");
            }

            //
            // Deserialize all element inner content if element not empty.
            //
            if (!reader.IsEmptyElement)
            {
                var elementName = reader.Name;
                // Name and depth together identify the closing tag, so a nested element with the
                // same name ends at a deeper depth and does not stop the loop early.
                var elementDepth = reader.Depth;

                if (!reader.Read())
                {
                    throw new XmlSerializeException("Unexpected end of xml file.");
                }

                while (!(reader.Depth == elementDepth && reader.NodeType == XmlNodeType.EndElement && reader.Name == elementName))
                {
                    var valueWrited = false;

                    //
                    // Try to find inner target value mapping.
                    //
                    XmlPropertyMapping matchMapping = null;

                    // With an inner-text mapping only Text nodes match, so child elements are
                    // skipped. Otherwise only Element nodes whose name equals an Element mapping's
                    // XmlName match.
                    if (innerTextMapping != null)
                    {
                        if (reader.NodeType == XmlNodeType.Text)
                        {
                            matchMapping = innerTextMapping;
                        }
                    }
                    else
                    {
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            foreach (var propertyMapping in objectMapping.Properties)
                            {
                                if ((propertyMapping.MappingNode == XmlMappingNode.Element) && (reader.Name == propertyMapping.XmlName))
                                {
                                    matchMapping = propertyMapping;
                                    break;
                                }
                            }
                        }
                    }

                    //
                    // Deserialize inner content to property.
                    //
                    if (matchMapping != null && matchMapping.HasSetter)
                    {
                        var propertyType = matchMapping.SourceType;

                        // The declared type and the child's type attribute value, which may be
                        // null, go to the resolver, which returns the type to build.
                        if (matchMapping.SerializeType)
                        {
                            var typeAttribute = reader.GetAttribute(context.TypeResolver.GetTypeAttributeName(propertyType));
                            propertyType = context.TypeResolver.ResolveTypeName(propertyType, typeAttribute);
                        }

                        IXmlConverter innerConverter;
                        IXmlSerializer innerSerializer;
                        
                        context.GetConverterOrSerializer(propertyType, out innerConverter, out innerSerializer);

                        if (innerConverter != null)
                        {
                            // For inner text the current Text node already holds the value; for a
                            // child element, ReadString reads its text content.
                            var value = (innerTextMapping != null) ? reader.Value : reader.ReadString();
                            var propertyValue = innerConverter.Parse(propertyType, value);
                            valueProxy.SetValue(matchMapping.PropertyName, propertyValue);
                        }
                        else
                        {
                            // The nested serializer reads the child element through to its end
                            // tag, so the Read below moves on to the next sibling.
                            var propertyValue = innerSerializer.Deserialize(context, reader, propertyType);
                            valueProxy.SetValue(matchMapping.PropertyName, propertyValue);
                        }

                        valueWrited = true;
                    }

                    var moveNextEnabled = true;

                    if (!valueWrited)
                    {
                        //
                        // Skip empty value.
                        //
                        if ((reader.NodeType == XmlNodeType.Element) && !reader.IsEmptyElement)
                        {
                            reader.Skip();
                            moveNextEnabled = false;
                        }
                    }

                    // Running out of input before the closing tag throws instead of looping.
                    if (moveNextEnabled && (!reader.Read()))
                    {
                        throw new XmlSerializeException("Unexpected end of xml file.");
                    }
                }
            }

            return valueProxy.GetTarget();
        }
    }
}
