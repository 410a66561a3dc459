/*
 * Public entry point that wraps one root value in a named element and hands the content to the
 * serializer the context picks for the value's runtime type. The string and stream overloads
 * funnel into the XmlWriter and XmlReader overloads. The root name defaults to the type name in
 * camel case. When SerializeType is set, a "type" attribute with the runtime type name is written;
 * on reading, that attribute is always passed to the resolver, whatever SerializeType says.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;

using NXml.Serialization.Helpers;
using NXml.Serialization.Serializers;

namespace NXml.Serialization
{
    public class XmlSerializer<TValue>
    {
        private static readonly Type valueType = typeof(TValue);

        private readonly XmlSerializerContext context;

        public XmlSerializer() : this(new XmlSerializerContext()) {}

        /// <summary>
        /// SerializeType defaults to whatever ReflectionHelper.IsBaseType reports for TValue.
        /// </summary>
        public XmlSerializer(XmlSerializerContext context) : this(
            context, StringHelper.ToCamelCase(valueType.Name), ReflectionHelper.IsBaseType(valueType))
        {
        }

        public XmlSerializer(XmlSerializerContext context, string xmlName, bool serializeType)
        {
            this.context = context;
            XmlName = xmlName;
            SerializeType = serializeType;
            WriterSettings = new XmlWriterSettings
            {
                Indent = true,
                Encoding = Encoding.UTF8
            };
        }
        
        public string XmlName { get; set; }

        public bool SerializeType { get; set; }

        public XmlWriterSettings WriterSettings { get; private set; }

        public string Serialize(TValue value)
        {
            var stringBuilder = new StringBuilder();

            // A plain StringWriter reports UTF-16, and XmlWriter takes the declared encoding from
            // it; this wrapper makes the declaration name the settings' encoding, UTF-8 by
            // default, while the text stays a .NET string.
            using (var stringWriter = new StringWriterWithEncoding(WriterSettings.Encoding, stringBuilder))
            using (var xmlWriter = XmlWriter.Create(stringWriter, WriterSettings))
            {
                Serialize(xmlWriter, value);
            }

            // Both writers are disposed before the builder is read, so all buffered output has
            // been flushed into it.
            return stringBuilder.ToString();
        }

        public TValue Deserialize(string xml)
        {
            if (xml == null)
            {
                throw new ArgumentNullException("xml");
            }

            using (var stringReader = new StringReader(xml))
            using (var xmlTextReader = new XmlTextReader(stringReader) { XmlResolver = null })
            {
                return Deserialize(xmlTextReader);
            }
        }

        public void Serialize(Stream stream, TValue value)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            using (var xmlWriter = XmlWriter.Create(stream, WriterSettings))
            {
                Serialize(xmlWriter, value);
            }
        }

        public TValue Deserialize(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            using (var xmlTextReader = new XmlTextReader(stream) { XmlResolver = null })
            {
                return Deserialize(xmlTextReader);
            }
        }

        public void Serialize(XmlWriter xmlWriter, TValue value)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }

            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            // The runtime type, not TValue, chooses the serializer and the type name written
            // below.
            var actualType = value.GetType();
            var actualSerializer = context.GetSerializer(actualType);

            xmlWriter.WriteStartElement(XmlName);

            if (SerializeType)
            {
                xmlWriter.WriteAttributeString("type", context.TypeResolver.GetTypeName(actualType));
            }

            actualSerializer.Serialize(context, xmlWriter, actualType, value);

            xmlWriter.WriteEndElement();
        }

        public TValue Deserialize(XmlReader xmlReader)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            // Advances to the first element, skipping the declaration, comments and whitespace; a
            // root element with any other name throws.
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    if (XmlName != xmlReader.Name)
                    {
                        throw new XmlSerializeException(String.Format("Invalid xml element name: expected \"{0}\", actual: \"{1}\".", XmlName, xmlReader.Name));
                    }

                    break;
                }
            }

            // The reader is still on the root element, which is the position the serializer's
            // Deserialize expects.
            var actualType = context.TypeResolver.ResolveTypeName(valueType, xmlReader.GetAttribute("type"));
            var actualSerializer = context.GetSerializer(actualType);
            return (TValue) actualSerializer.Deserialize(context, xmlReader, actualType);
        }

        /// <summary>
        /// Lets the StringWriter report a chosen encoding; the text it collects is unaffected.
        /// </summary>
        private sealed class StringWriterWithEncoding : StringWriter
        {
            private readonly Encoding encoding;

            public StringWriterWithEncoding(Encoding encoding, StringBuilder stringBuilder) : base(stringBuilder)
            {
                this.encoding = encoding;
            }

            public override Encoding Encoding { get { return encoding; } }
        }
    }
}
