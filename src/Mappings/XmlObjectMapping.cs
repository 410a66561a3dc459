/*
 * Mapping for an object type that carries the array of its property mappings, set after
 * construction.
 */
using System;
namespace NXml.Serialization.Mappings
{
	public class XmlObjectMapping : XmlMapping
	{
		private XmlPropertyMapping[] properties;

		public XmlObjectMapping(Type sourceType) : base(sourceType)
		{
		}

		public XmlPropertyMapping[] Properties
		{
			get { return properties; }
			set { properties = value; }
		}
	}
}
