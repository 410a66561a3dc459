using System;
using System.Xml;

namespace NXml.Serialization.Serializers
{
	/// <summary>
	/// Defines interface for xml serializers.
	/// </summary>
	public interface IXmlSerializer
	{
		/// <summary>
		/// Determines whether this <see cref="IXmlSerializer"/> instance can serialize value of specified type.
		/// </summary>
		/// <param name="valueType">Value type.</param>
		/// <returns><c>true</c> if this instance can serialize value of specified type; otherwise, <c>false</c>.</returns>
		bool Accept(Type valueType);
		/// <summary>
		/// Serializes value to xml.
		/// </summary>
		/// <param name="context">Xml serializer context.</param>
		/// <param name="writer">Object that implements the writer of XML document.</param>
		/// <param name="valueType">Value type.</param>
		/// <param name="value">Value.</param>
		void Serialize(XmlSerializerContext context, XmlWriter writer, Type valueType, object value);
		/// <summary>
		/// Deserializes value from xml.
		/// </summary>
		/// <param name="context">Xml serializer context.</param>
		/// <param name="reader">Object that implements the reader of XML documents.</param>
		/// <param name="valueType">Value type.</param>
		/// <returns>Value.</returns>
		object Deserialize(XmlSerializerContext context, XmlReader reader, Type valueType);
	}
}
