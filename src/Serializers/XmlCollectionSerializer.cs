/*
 * Serializer for reference types implementing ICollection<TItem>, or for that interface itself;
 * deserialization creates the collection and hands it to the inherited overload to fill.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace NXml.Serialization.Serializers
{
	public class XmlCollectionSerializer<TItem> : XmlEnumerableSerializerBase<TItem>
	{
		private static Type interfaceType = typeof(ICollection<TItem>);

		public override bool Accept(Type valueType)
		{
			if (valueType == null) throw new ArgumentNullException("valueType");
			if (!valueType.IsValueType)
			{
				// GetInterfaces never lists the interface type itself, so a value declared as
				// ICollection<TItem> needs this direct check.
				if (valueType.IsInterface && valueType == interfaceType) return true;
				foreach (Type itemInterfaceType in valueType.GetInterfaces())
				{
					if (itemInterfaceType == interfaceType) return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Any other type needs a public parameterless constructor for Activator.CreateInstance.
		/// </summary>
		public override object Deserialize(XmlSerializerContext context, XmlReader reader, Type valueType)
		{
			// An interface that List<TItem> implements, such as ICollection<TItem>, is read into a list.
			ICollection<TItem> result = valueType.IsAssignableFrom(typeof(List<TItem>)) ? new List<TItem>() : (ICollection<TItem>)Activator.CreateInstance(valueType);
			Deserialize(context, reader, valueType, result);
			return result;
		}
	}
}
