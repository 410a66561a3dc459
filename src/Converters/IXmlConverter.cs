using System;

namespace NXml.Serialization.Converters
{
	/// <summary>
	/// Defines interface for simple type converters.
	/// </summary>
	public interface IXmlConverter
	{
		/// <summary>
		/// Determines whether this <see cref="IXmlConverter"/> instance can convert type indicated in parameters.
		/// </summary>
		/// <param name="type">Type to convert.</param>
		/// <returns><c>true</c> if this instance can convert type indicated in parameters; otherwise, <c>false</c>.</returns>
		bool Accept(Type type);
		/// <summary>
		/// Converts the specified value to its string representation.
		/// </summary>
		/// <param name="type">Value type.</param>
		/// <param name="value">Value.</param>
		/// <returns>String representation of the specified value.</returns>
		string ToString(Type type, object value);
		/// <summary>
		/// Converts the string representation of value value to a typed value instance.
		/// </summary>
		/// <param name="type">Value type.</param>
		/// <param name="value">String representation of the value to convert.</param>
		/// <returns>An typed value instance.</returns>
		object Parse(Type type, string value);
	}
}
