/*
 * Hands writing and reading to types that implement IXmlSerializable, which are recognized by the
 * interface's full name.
 */
using System;
using System.Xml;
namespace NXml.Serialization.Serializers
{
	public class XmlCustomSerializer : IXmlSerializer
	{
		public bool Accept(Type valueType)
		{
			if (valueType == null)
			{
				throw new ArgumentNullException("valueType");
			}
			return valueType.GetInterface("NXml.Serialization.IXmlSerializable") != null;
		}

		public void Serialize(XmlSerializerContext context, XmlWriter writer, Type valueType, object value)
		{
			// Values that are not IXmlSerializable produce no output.
			IXmlSerializable xmlSerializable = value as IXmlSerializable;
			if (xmlSerializable != null)
			{
				xmlSerializable.Serialize(context, writer);
			}
		}

		public object Deserialize(XmlSerializerContext context, XmlReader reader, Type valueType)
		{
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}
			// Needs a public parameterless constructor on valueType. The reader's position here is
			// recorded as the element being read.
			IXmlSerializable xmlSerializable = (IXmlSerializable)Activator.CreateInstance(valueType);
			int depth = reader.Depth;
			string name = reader.Name;
			bool isEmptyElement = reader.IsEmptyElement;
			xmlSerializable.Deserialize(context, reader);
			// After the type reads itself, the reader must be at the same depth and either still
			// on a node with the element's name or, for a non-empty element, on an end tag;
			// anything else throws.
			if (reader.Depth != depth || (reader.Name != name && (isEmptyElement || reader.NodeType != XmlNodeType.EndElement)))
			{
				throw new XmlSerializeException(string.Format("Invalid xml reader state after serialize \"{0}\".", valueType));
			}
			return xmlSerializable;
		}
	}
}
