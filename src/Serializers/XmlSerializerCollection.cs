/*
 * Finds a serializer for a type by scanning the collection under its SyncRoot lock and taking the
 * first whose Accept returns true, so earlier entries take precedence.
 */
using System;
using System.Collections.Generic;

namespace NXml.Serialization.Serializers
{
	public class XmlSerializerCollection : NXml.Collections.SynchronizedCollection<IXmlSerializer>
	{
		public IXmlSerializer GetItem(Type acceptType)
		{
			IXmlSerializer serializer;
			// Unlike TryGetItem, a missing serializer raises an XmlSerializeException naming the
			// type.
			if (!TryGetItem(acceptType, out serializer)) throw new XmlSerializeException(String.Format("Serializer for type \"{0}\" isn't found.", acceptType));
			return serializer;
		}

		public bool TryGetItem(Type acceptType, out IXmlSerializer serializer)
		{
			serializer = null;

			lock (SyncRoot)
			{
				foreach (IXmlSerializer item in this)
				{
					if (item.Accept(acceptType)) { serializer = item; break; }
				}
			}

			return serializer != null;
		}
	}
}
