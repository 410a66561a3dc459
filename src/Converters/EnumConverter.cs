/*
 * Writes enum values as their names, in camel case unless UseCamelCaseNotation is switched off,
 * and reads them back by case-insensitive name lookup, so either casing parses.
 */
using System;
using NXml.Serialization.Helpers;

namespace NXml.Serialization.Converters
{
    public class EnumConverter : IXmlConverter
    {
        public EnumConverter()
        {
            // Camel case is the default for a newly built converter.
            this.UseCamelCaseNotation = true;
        }

        public bool UseCamelCaseNotation { get; set; }

        public bool Accept(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            return type.IsEnum;
        }

        public string ToString(Type type, object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            var stringValue = value.ToString();

            if (this.UseCamelCaseNotation)
            {
                // The comma is the separator Enum.ToString puts between the names of a combined
                // flags value such as "Read, Write", and it is handed to the helper together with
                // the text.
                return StringHelper.ToCamelCase(stringValue, ',');
            }

            return stringValue;
        }

        public object Parse(Type type, string value)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            try
            {
                // Case is ignored here, which is what lets camel-cased output be read back; any
                // failure, such as an unknown name, is rethrown as XmlSerializeException with the
                // original as its inner error.
                return Enum.Parse(type, value, true);
            }
            catch (Exception error)
            {
                throw new XmlSerializeException(
                    string.Format("Error at parse enumerable value \"{0}\" for type \"{1}\".", value, type),
                    error);
            }
        }
    }
}
