/*
 * Thrown when a value can't be written to or read from XML: no converter, serializer or mapping
 * for a type, text that doesn't parse, or an element or type name that isn't the expected one.
 */
using System;
namespace NXml.Serialization
{
	public class XmlSerializeException : Exception
	{
		public XmlSerializeException(string message) : base(message)
		{
		}

		public XmlSerializeException(string message, Exception inner) : base(message, inner)
		{
		}
	}
}
