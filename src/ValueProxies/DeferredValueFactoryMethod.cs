using System;
using System.Collections.Generic;

namespace NXml.Serialization.ValueProxies
{
	/// <summary>
	/// Represents factory method to create value.
	/// </summary>
	/// <param name="properties">Contains properties to apply to the value.</param>
	/// <returns>Instance of a value.</returns>
	public delegate object DeferredValueFactoryMethod(IDictionary<String, object> properties);

	/// <summary>
	/// Defines interface for deferred value proxy.
	/// </summary>
	public interface IValueProxy
	{
		/// <summary>
		/// Gets value type.
		/// </summary>
		Type ValueType { get; }
		/// <summary>
		/// Creates value target.
		/// </summary>
		void CreateTarget();
		/// <summary>
		/// Returns target value.
		/// </summary>
		/// <returns>Target value.</returns>
		object GetTarget();
		/// <summary>
		/// Sets target value.
		/// </summary>
		/// <param name="targetValue">Target value.</param>
		void SetTarget(object targetValue);
		/// <summary>
		/// Returns value of the property.
		/// </summary>
		/// <param name="propertyName">Property name.</param>
		/// <returns>Property value.</returns>
		object GetValue(string propertyName);
		/// <summary>
		/// Sets value of the property.
		/// </summary>
		/// <param name="propertyName">Property name.</param>
		/// <param name="value">Property value.</param>
		void SetValue(string propertyName, object value);
	}

	/// <summary>
	/// Defines interface to provide value proxies.
	/// </summary>
	public interface IValueProxyFactory
	{
		/// <summary>
		/// Determines whether the specified value type is supported.
		/// </summary>
		/// <param name="valueType">Value type.</param>
		/// <returns><c>true</c> if the specified value type is supported; otherwise, <c>false</c>.</returns>
		bool IsSupportedType(Type valueType);
		/// <summary>
		/// Creates new instance of <see cref="IValueProxy"/>.
		/// </summary>
		/// <param name="valueType">Value type.</param>
		/// <returns>New instance of <see cref="IValueProxy"/>.</returns>
		IValueProxy CreateValueProxy(Type valueType);
	}
}
