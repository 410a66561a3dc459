/*
 * Lets a type write and read its own XML through a serializer context.
 */
using System.Xml;

namespace NXml.Serialization
{
	public interface IXmlSerializable
	{
		void Serialize(XmlSerializerContext context, XmlWriter writer);
		void Deserialize(XmlSerializerContext context, XmlReader reader);
	}
}
