/*
 * Converts numbers and chars to and from text with a number format provider, which defaults to the
 * current culture's number format.
 */
using System;
using System.Globalization;
namespace NXml.Serialization.Converters
{
	public class PrimitiveConverter : IXmlConverter
	{
		/// <summary>
		/// Parse dispatches by position in this table, and index 4 is decimal.
		/// </summary>
		private static readonly Type[] primitiveTypes = new Type[]
		{
			typeof(int),
			typeof(long),
			typeof(float),
			typeof(double),
			typeof(decimal),
			typeof(byte),
			typeof(short),
			typeof(char)
		};

		private IFormatProvider formatProvider;

		public PrimitiveConverter()
		{
			FormatProvider = NumberFormatInfo.CurrentInfo;
		}

		public IFormatProvider FormatProvider
		{
			get { return formatProvider; }
			set { formatProvider = value; }
		}

		public bool Accept(Type type)
		{
			if (type == null)
			{
				throw new ArgumentNullException("type");
			}
			// IsPrimitive excludes decimal, so decimal is added by hand. It includes bool and
			// other primitive types outside the table, and Parse hands those to
			// Convert.ChangeType.
			return type.IsPrimitive || type == primitiveTypes[4];
		}

		public string ToString(Type type, object value)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			if (FormatProvider != null && value is IFormattable)
			{
				// Formats with the general format and the provider; a null provider, or a value that
				// isn't formattable such as bool, falls back to the value's own ToString.
				return (value as IFormattable).ToString(null, FormatProvider);
			}
			return value.ToString();
		}

		public object Parse(Type type, string value)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			if (type == primitiveTypes[0])
			{
				return int.Parse(value, FormatProvider);
			}
			if (type == primitiveTypes[1])
			{
				return long.Parse(value, FormatProvider);
			}
			if (type == primitiveTypes[2])
			{
				return float.Parse(value, FormatProvider);
			}
			if (type == primitiveTypes[3])
			{
				return double.Parse(value, FormatProvider);
			}
			if (type == primitiveTypes[4])
			{
				return decimal.Parse(value, FormatProvider);
			}
			if (type == primitiveTypes[5])
			{
				return byte.Parse(value, FormatProvider);
			}
			if (type == primitiveTypes[6])
			{
				return short.Parse(value, FormatProvider);
			}
			if (type == primitiveTypes[7])
			{
				// char.Parse takes no provider and needs exactly one character.
				return char.Parse(value);
			}
			return Convert.ChangeType(value, type, FormatProvider);
		}
	}
}
