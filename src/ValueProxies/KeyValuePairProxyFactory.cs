/*
 * Builds value proxy factories for any KeyValuePair type by using reflection to close a private
 * generic factory over the pair's key and value types.
 */
using System;
using System.Collections.Generic;
namespace NXml.Serialization.ValueProxies
{
	public class KeyValuePairProxyFactory : GenericValueProxyFactoryBase
	{
		private class InternalFactory<TKey, TValue> : IValueProxyFactory
		{
			public bool IsSupportedType(Type valueType)
			{
				return valueType == typeof(KeyValuePair<TKey, TValue>);
			}

			public IValueProxy CreateValueProxy(Type type)
			{
				return new KeyValuePairValueProxy<TKey, TValue>();
			}
		}

		private static readonly Type keyValuePairType = typeof(KeyValuePair<, >);

		public override bool IsSupportedType(Type valueType)
		{
			return valueType.IsGenericType && valueType.GetGenericTypeDefinition() == keyValuePairType;
		}

		protected override IValueProxyFactory CreateValueProxyInternal(Type valueType)
		{
			// For KeyValuePair<string, int> this creates InternalFactory<string, int>. That
			// factory accepts only that exact pair type and always returns a new
			// KeyValuePairValueProxy<string, int>.
			Type[] genericArguments = valueType.GetGenericArguments();
			Type type = typeof(InternalFactory<, >).MakeGenericType(genericArguments);
			return (IValueProxyFactory)Activator.CreateInstance(type);
		}
	}
}
