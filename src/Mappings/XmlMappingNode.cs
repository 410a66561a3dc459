namespace NXml.Serialization.Mappings
{
	/// <summary>
	/// Specifies how to serialize value.
	/// </summary>
	public enum XmlMappingNode
	{
		/// <summary>
		/// Serialize value into xml element.
		/// </summary>
		Element,
		/// <summary>
		/// Serialize value into xml element attribute.
		/// </summary>
		Attribute,
		/// <summary>
		/// Serialize value into inner text of the current xml element.
		/// </summary>
		InnerText,
	}
}
