/*
 * Supplies EmitValueProxy instances for types with a public parameterless constructor, and
 * reflection proxies for interfaces, through one cached inner factory per type that the base class
 * keeps.
 */
using System;
using System.Reflection;

namespace NXml.Serialization.ValueProxies
{
    public sealed class EmitValueProxyFactory : GenericValueProxyFactoryBase
    {
        public override bool IsSupportedType(Type valueType)
        {
            if (valueType == null)
            {
                throw new ArgumentNullException("valueType");
            }

            return valueType.IsInterface || valueType.GetConstructor(Type.EmptyTypes) != null;
        }

        protected override IValueProxyFactory CreateValueProxyInternal(Type valueType)
        {
            // An interface has no constructor for InternalFactory, so its properties are reached
            // through reflection.
            if (valueType.IsInterface)
            {
                return new ReflectionValueProxyFactory();
            }

            // The generic argument is only known at run time, so the closed InternalFactory type
            // is built by reflection; MakeGenericType throws if valueType lacks the parameterless
            // constructor that new() requires, which IsSupportedType checks for.
            var factoryType = typeof(InternalFactory<>).MakeGenericType(valueType);
            return (IValueProxyFactory)Activator.CreateInstance(factoryType);
        }

        private class InternalFactory<TValue> : IValueProxyFactory
            where TValue : new()
        {
            public bool IsSupportedType(Type valueType)
            {
                return valueType == typeof(TValue);
            }

            public IValueProxy CreateValueProxy(Type type)
            {
                return new EmitValueProxy<TValue>();
            }
        }
    }
}
