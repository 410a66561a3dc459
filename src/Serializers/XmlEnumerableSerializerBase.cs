/*
 * Writes a collection as one child element per item and reads such elements back into a
 * collection. Both directions look up the collection mapping for the item element name and for
 * whether item types are recorded. They then use a converter for the item type when one exists,
 * writing plain text, and otherwise the item serializer. Subclasses provide Accept and a
 * Deserialize that passes the target collection to the protected Deserialize and shapes the
 * result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using NXml.Serialization.Converters;
using NXml.Serialization.Helpers;
using NXml.Serialization.Mappings;

namespace NXml.Serialization.Serializers
{
    public abstract class XmlEnumerableSerializerBase<TItem> : IXmlSerializer
    {
        private static readonly Type itemType = typeof(TItem);
        /// <summary>
        /// Worked out once per closed type; a final item type means the runtime type never needs
        /// checking.
        /// </summary>
        private static readonly bool isFinalItemType = ReflectionHelper.IsFinalType(itemType);

        public virtual void Serialize(XmlSerializerContext context, XmlWriter writer, Type valueType, object value)
        {
            var values = (IEnumerable)value;
            IXmlConverter converter;
            IXmlSerializer serializer;
            context.GetConverterOrSerializer(itemType, out converter, out serializer);

            var mapping = context.GetMapping(valueType).ToCollectionMapping();

            foreach (var itemValue  in values)
            {
                writer.WriteStartElement(mapping.XmlItemName);

                // A null item is written as an empty element.
                var itemType = !isFinalItemType && itemValue != null ? itemValue.GetType() : XmlEnumerableSerializerBase<TItem>.itemType;

                if (mapping.SerializeItemType && itemValue != null)
                {                    
                    var typeName = context.TypeResolver.GetTypeName(itemType);
                    // An empty or null name from the resolver leaves the attribute out.
                    if (!string.IsNullOrEmpty(typeName))
                    {
                        writer.WriteAttributeString("type", typeName);
                    }
                }

                // The converter and serializer are chosen once, for TItem, not for the item's
                // runtime type, although the runtime type is what gets passed along.
                if (itemValue != null && converter != null)
                {
                    writer.WriteString(converter.ToString(itemType, itemValue));
                }
                else if (itemValue != null)
                {
                    serializer.Serialize(context, writer, itemType, itemValue);
                }

                writer.WriteEndElement();
            }
        }

        protected void Deserialize(XmlSerializerContext context, XmlReader reader, Type valueType, ICollection<TItem> collection)
        {
            var mapping = context.GetMapping(valueType).ToCollectionMapping();

            IXmlConverter converter;
            IXmlSerializer serializer;
            context.GetConverterOrSerializer(itemType, out converter, out serializer);

            // An empty element such as <items/> adds nothing.
            if (!reader.IsEmptyElement)
            {
                var xmlName = reader.Name;
                var xmlDepth = reader.Depth;

                // Reads until the end tag at the starting depth with the same name, so nested
                // elements with that name don't end the loop early. For
                // <items><item>1</item><item>2</item></items> with an int converter, 1 and 2 are
                // added and the loop stops at </items>. The loop also ends if the reader runs out
                // of input.
                while (reader.Read() && (reader.Depth != xmlDepth || reader.NodeType != XmlNodeType.EndElement || reader.Name != xmlName))
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Name == mapping.XmlItemName)
                        {
                            object itemValue;

                            if (converter != null)
                            {                                
                                // ReadString takes the item's text content.
                                itemValue = converter.Parse(itemType, reader.ReadString());
                            }
                            else 
                            {
                                var type = itemType;

                                if (mapping.SerializeItemType)
                                {
                                    // Without a type attribute the resolver decides from itemType;
                                    // a resolved type must be assignable to the item type.
                                    type = context.TypeResolver.ResolveTypeName(itemType, reader.GetAttribute("type"));

                                    if (type != null && !itemType.IsAssignableFrom(type))
                                    {
                                        throw new XmlSerializeException(string.Format("Invalid item type: \"{0}\" isn't assignable to \"{1}\".", type, itemType));
                                    }
                                }

                                itemValue = serializer.Deserialize(context, reader, type);
                            }

                            collection.Add((TItem)itemValue);
                        }
                        else
                        {
                            // Any child element with a name other than the item name stops reading
                            // with an error.
                            throw new XmlSerializeException(string.Format("Invalid xml element name: expected \"{0}\", actual: \"{1}\".", mapping.XmlItemName, reader.Name));
                        }
                    }
                }
            }
        }

        public abstract bool Accept(Type valueType);

        public abstract object Deserialize(XmlSerializerContext context, XmlReader reader, Type valueType);
    }
}
