/*
 * Writes a type as its full name followed by the simple name of its assembly, so that a type of
 * any loaded assembly, not only of this library or the core library, resolves back. An absent
 * name resolves to the expected type.
 */
using System;
namespace NXml.Serialization.TypeResolvers
{
	public class XmlTypeResolver : IXmlTypeResolver
	{
		public string GetTypeName(Type type)
		{
			if (type == null)
			{
				throw new ArgumentNullException("type");
			}
			return string.Format("{0}, {1}", type.FullName, type.Assembly.GetName().Name);
		}

		public string GetTypeAttributeName(Type expectedType)
		{
			return "type";
		}

		public Type ResolveTypeName(Type expectedType, string typeName)
		{
			if (string.IsNullOrEmpty(typeName))
			{
				return expectedType;
			}
			// Any failure, such as a name of no loaded type or an ill-formed name, is rethrown as
			// XmlSerializeException with the original kept as the inner exception.
			try
			{
				return Type.GetType(typeName, true);
			}
			catch (Exception inner)
			{
				throw new XmlSerializeException(string.Format("Type \"{0}\" isn't found.", typeName), inner);
			}
		}
	}
}
