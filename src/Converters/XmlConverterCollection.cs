/*
 * Finds the first converter, in insertion order, whose Accept returns true for a type. The shared
 * lock is held across the whole scan, so adds and removes wait for it. GetItem throws
 * XmlSerializeException when no converter accepts the type.
 */
using System;
using NXml.Collections;
namespace NXml.Serialization.Converters
{
	public class XmlConverterCollection : SynchronizedCollection<IXmlConverter>
	{
		public IXmlConverter GetItem(Type acceptType)
		{
			IXmlConverter converter;
			if (!TryGetItem(acceptType, out converter))
			{
				throw new XmlSerializeException(string.Format("Converter for type \"{0}\" isn't found.", acceptType));
			}
			return converter;
		}

		public bool TryGetItem(Type acceptType, out IXmlConverter converter)
		{
			converter = null;
			lock (SyncRoot)
			{
				foreach (IXmlConverter item in this)
				{
					if (item.Accept(acceptType))
					{
						converter = item;
						break;
					}
				}
			}
			return converter != null;
		}
	}
}
