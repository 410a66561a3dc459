using System;

namespace NXml.Serialization.Converters
{
	/// <summary>
	/// Represents string converter.
	/// </summary>
	public class StringConverter : IXmlConverter
	{
		private static readonly Type converterType = typeof(String);

		/// <summary>
		/// Determines whether this <see cref="StringConverter"/> instance can convert type indicated in parameters.
		/// </summary>
		/// <param name="type">Type to convert.</param>
		/// <returns><c>true</c> if this instance can convert type indicated in parameters; otherwise, <c>false</c>.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="type"/> is <c>null</c>.</exception>
		public bool Accept(Type type)
		{
			if (type == null) throw new ArgumentNullException("type");
			return type == converterType;
		}

		/// <summary>
		/// Converts the specified value to its string representation.
		/// </summary>
		/// <param name="type">Value type.</param>
		/// <param name="value">Value.</param>
		/// <returns>String representation of the specified value.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="value"/> is <c>null</c>.</exception>
		public string ToString(Type type, object value)
		{
			if (value == null) throw new ArgumentNullException("value");
			return (String)value;
		}

		/// <summary>
		/// Converts the string representation of value value to a typed value instance.
		/// </summary>
		/// <param name="type">Value type.</param>
		/// <param name="value">String representation of the value to convert.</param>
		/// <returns>An typed value instance.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="value"/> is <c>null</c>.</exception>
		public object Parse(Type type, string value)
		{
			if (value == null) throw new ArgumentNullException("value");
			return value;
		}
	}
}
