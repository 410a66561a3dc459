using System;

namespace NXml.Serialization.Mappings
{
	/// <summary>
	/// Represents mapping of xml serializable collection.
	/// </summary>
	public class XmlCollectionMapping : XmlMapping
	{
		public XmlCollectionMapping(Type sourceType)
			: base(sourceType)
		{
		}

		private string xmlItemName;
		/// <summary>
		/// Gets or sets xml item name.
		/// </summary>
		public string XmlItemName
		{
			get { return xmlItemName; }
			set { xmlItemName = value; }
		}

		private bool serializeItemType;
		/// <summary>
		/// Gets or sets value indicating whether to serialize type information of item value.
		/// </summary>
		public bool SerializeItemType
		{
			get { return serializeItemType; }
			set { serializeItemType = value; }
		}
	}
}
