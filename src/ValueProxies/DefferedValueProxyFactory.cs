/*
 * Serves value proxies for exactly one type, fixed at construction, building each one as a new
 * DefferedValueProxy with the stored factory method.
 */
using System;
namespace NXml.Serialization.ValueProxies
{
	public class DefferedValueProxyFactory : IValueProxyFactory
	{
		private readonly Type valueType;
		private readonly DeferredValueFactoryMethod factoryMethod;

		public DefferedValueProxyFactory(Type valueType, DeferredValueFactoryMethod factoryMethod)
		{
			this.valueType = valueType;
			this.factoryMethod = factoryMethod;
		}

		public bool IsSupportedType(Type valueType)
		{
			// Exact type match only, so derived types are rejected and CreateValueProxy throws
			// InvalidOperationException for them.
			return this.valueType == valueType;
		}

		public IValueProxy CreateValueProxy(Type valueType)
		{
			if (!IsSupportedType(valueType))
			{
				throw new InvalidOperationException();
			}
			return new DefferedValueProxy(valueType, factoryMethod);
		}
	}
}
