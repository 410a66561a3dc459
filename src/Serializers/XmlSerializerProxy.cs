/*
 * Base for serializers that pass each call to a per-type inner serializer, which the subclass's
 * CreateSerializer builds on first use and which is then cached in a dictionary. A
 * ReaderWriterLockSlim guards the cache, so lookups can run concurrently while inserts are
 * exclusive. Serialize writes nothing for a null value. Dispose releases the lock, after which the
 * other members can no longer be used.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Xml;

namespace NXml.Serialization.Serializers
{
    public abstract class XmlSerializerProxy : IXmlSerializer, IDisposable
    {
        private readonly Dictionary<Type, IXmlSerializer> serializerMap;
        private ReaderWriterLockSlim lockSlim;

        protected abstract IXmlSerializer CreateSerializer(Type valueType);

        protected XmlSerializerProxy()
        {
            lockSlim = new ReaderWriterLockSlim();
            serializerMap = new Dictionary<Type, IXmlSerializer>();
        }

        public virtual bool Accept(Type valueType)
        {
            try
            {
                lockSlim.EnterReadLock();
                // Without an override, Accept is true only for types already cached.
                return serializerMap.ContainsKey(valueType);
            }
            finally
            {
                lockSlim.ExitReadLock();
            }
        }

        public void Serialize(XmlSerializerContext context, XmlWriter writer, Type valueType, object value)
        {
            if (value != null)
            {
                var innerSerializer = GetSerializer(valueType);
                innerSerializer.Serialize(context, writer, valueType, value);
            }
        }

        public object Deserialize(XmlSerializerContext context, XmlReader reader, Type valueType)
        {
            var innerSerializer = GetSerializer(valueType);
            return innerSerializer.Deserialize(context, reader, valueType);
        }

        public void Dispose()
        {
            if (lockSlim != null)
            {
                lockSlim.Dispose();
                lockSlim = null;
            }
        }

        protected IXmlSerializer GetSerializer(Type valueType)
        {
            IXmlSerializer serializer = null;

            try
            {
                lockSlim.EnterReadLock();
                serializerMap.TryGetValue(valueType, out serializer);
            }
            finally
            {
                lockSlim.ExitReadLock();
            }

            // The serializer is created outside any lock. If two threads miss at once, each builds
            // its own instance and the later write replaces the earlier, but each caller still
            // gets a working serializer.
            if (serializer == null)
            {
                serializer = CreateSerializer(valueType);
                serializer.Accept(valueType);

                try
                {
                    lockSlim.EnterWriteLock();
                    serializerMap[valueType] = serializer;
                }
                finally
                {
                    lockSlim.ExitWriteLock();
                }
            }

            return serializer;
        }
    }
}
