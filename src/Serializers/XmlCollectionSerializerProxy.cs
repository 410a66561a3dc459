/*
 * Builds a typed XmlCollectionSerializer<T> for a collection type whose item type is known only at
 * run time, finding ICollection<> by its full name.
 */
using System;
using System.Collections.Generic;

namespace NXml.Serialization.Serializers
{
	public class XmlCollectionSerializerProxy : XmlSerializerProxy
	{
		private static readonly string interfaceName = typeof(ICollection<>).FullName;
		private static readonly Type collectionSerializerType = typeof(XmlCollectionSerializer<>);

		public override bool Accept(Type valueType)
		{
			if (valueType == null) throw new ArgumentNullException("valueType");
			// If a type implements ICollection<T> for two item types, GetInterface throws
			// AmbiguousMatchException.
			if (!valueType.IsValueType && valueType.GetInterface(interfaceName) != null) return true;
			// ICollection<T> itself isn't listed among its own interfaces.
			if (valueType.IsGenericType && valueType.GetGenericTypeDefinition().FullName == interfaceName) return true;
			return false;
		}

		protected override IXmlSerializer CreateSerializer(Type valueType)
		{
			// For List<int> the found interface is ICollection<int>, giving
			// XmlCollectionSerializer<int>; for ICollection<string> itself, GetInterface returns
			// null and the type's own argument is used.
			Type type = collectionSerializerType.MakeGenericType((valueType.GetInterface(interfaceName) ?? valueType).GetGenericArguments()[0]);
			return (IXmlSerializer)Activator.CreateInstance(type);
		}
	}
}
