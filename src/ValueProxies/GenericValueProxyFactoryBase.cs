/*
 * Caches one inner factory per value type, built by the subclass on the first request, and asks it
 * for a fresh proxy on every call. The cache is static, so all instances and all subclasses share
 * it.
 */
using System;
using System.Collections.Generic;

namespace NXml.Serialization.ValueProxies
{
    public abstract class GenericValueProxyFactoryBase : IValueProxyFactory
    {
        private static readonly IDictionary<Type, IValueProxyFactory> internalFactories = new Dictionary<Type, IValueProxyFactory>();
        private static readonly object syncRoot = new object();

        public abstract bool IsSupportedType(Type valueType);

        public IValueProxy CreateValueProxy(Type valueType)
        {
            IValueProxyFactory factory = null;
            // A first locked lookup finds an existing factory. Only on a miss is the lock taken
            // again and the lookup repeated, so two threads can't both build and store a factory
            // for the same type.
            lock (syncRoot)
            {
                internalFactories.TryGetValue(valueType, out factory);
            }

            if (factory == null)
            {
                lock (syncRoot)
                {
                    if (!internalFactories.TryGetValue(valueType, out factory))
                    {
                        factory = this.CreateValueProxyInternal(valueType);
                        internalFactories[valueType] = factory;
                    }
                }
            }

            return factory.CreateValueProxy(valueType);
        }

        protected abstract IValueProxyFactory CreateValueProxyInternal(Type valueType);
    }
}
