/*
 * Converts DateTime values to and from text, by default with the sortable "s" pattern and the
 * current culture.
 */
using System;
using System.Globalization;
namespace NXml.Serialization.Converters
{
	public class DateTimeConverter : IXmlConverter
	{
		private static readonly Type converterType = typeof(DateTime);

		private string formatString;

		private IFormatProvider formatProvider;

		public DateTimeConverter()
		{
			// The "s" pattern writes no fractional seconds and no time zone, so those parts are
			// lost on a round trip. While it is set, Parse accepts only that exact shape.
			FormatString = "s";
			FormatProvider = CultureInfo.CurrentCulture;
		}

		public string FormatString
		{
			get { return formatString; }
			set { formatString = value; }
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
			return type == converterType;
		}

		public string ToString(Type type, object value)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			// With no pattern set, the provider's general format is used.
			if (FormatString != null)
			{
				return ((DateTime)value).ToString(FormatString, FormatProvider);
			}
			return ((DateTime)value).ToString(FormatProvider);
		}

		public object Parse(Type type, string value)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			// Any parse failure, such as text that does not match the pattern, is rethrown as
			// XmlSerializeException with the original kept as the inner exception.
			try
			{
				if (FormatString != null)
				{
					return DateTime.ParseExact(value, FormatString, FormatProvider);
				}
				if (FormatProvider != null)
				{
					return DateTime.Parse(value, FormatProvider);
				}
				return DateTime.Parse(value, CultureInfo.CurrentCulture);
			}
			catch (Exception inner)
			{
				throw new XmlSerializeException(string.Format("Error at parse value \"{0}\".", value), inner);
			}
		}
	}
}
