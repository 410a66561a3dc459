/*
 * Extension methods that lower-case the first letter of a string, or of each separator-delimited
 * segment, and leave everything else as it is.
 */
using System.Globalization;
using System.Text;
namespace NXml.Serialization.Helpers
{
	public static class StringHelper
	{
		public static string ToCamelCase(this string value)
		{
			if (value != null && value.Length > 0 && char.IsUpper(value[0]))
			{
				return char.ToLower(value[0], CultureInfo.CurrentCulture) + value.Substring(1);
			}
			return value;
		}

		public static string ToCamelCase(this string value, char separator)
		{
			if (value == null)
			{
				throw new System.ArgumentNullException("value");
			}
			if (value.Length == 0)
			{
				return value;
			}
			int endIndex = 0;
			StringBuilder stringBuilder = new StringBuilder(value.Length);
			int beginIndex = endIndex;
			// Each segment ends just after its separator. For "Foo.Bar" with '.', "Foo." becomes
			// "foo." and the tail "Bar" becomes "bar", giving "foo.bar".
			while ((endIndex = value.IndexOf(separator, endIndex)) != -1)
			{
				endIndex++;
				// A separator at the very end gets no empty segment of its own, so "Foo." stays
				// one segment and yields "foo.".
				if (endIndex == value.Length)
				{
					break;
				}
				AppendCamelCase(stringBuilder, value, beginIndex, endIndex);
				beginIndex = endIndex;
			}
			AppendCamelCase(stringBuilder, value, beginIndex, value.Length);
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Copies value from beginIndex up to endIndex into builder. Leading spaces are copied as
		/// is, and the first non-space letter is lower-cased if it is upper case; expects
		/// beginIndex below endIndex.
		/// </summary>
		private static void AppendCamelCase(StringBuilder builder, string value, int beginIndex, int endIndex)
		{
			char c;
			while ((c = value[beginIndex]) == ' ')
			{
				beginIndex++;
				builder.Append(' ');
				if (beginIndex == endIndex)
				{
					return;
				}
			}
			if (char.IsUpper(c))
			{
				c = char.ToLower(c);
				builder.Append(c);
				beginIndex++;
				if (beginIndex == endIndex)
				{
					return;
				}
			}
			builder.Append(value, beginIndex, endIndex - beginIndex);
		}
	}
}
