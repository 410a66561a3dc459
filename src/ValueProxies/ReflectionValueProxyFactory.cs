/*
 * Accepts every type and creates a new ReflectionValueProxy for each request.
 */
using System;
namespace NXml.Serialization.ValueProxies
{
	public sealed class ReflectionValueProxyFactory : IValueProxyFactory
	{
		public bool IsSupportedType(Type valueType)
		{
			return true;
		}

		public IValueProxy CreateValueProxy(Type valueType)
		{
			return new ReflectionValueProxy(valueType);
		}
	}
}
