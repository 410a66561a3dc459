/*
 * Converts bool values to and from configurable text, "true" and "false" by default. Parsing first
 * tries an exact ordinal match against both strings, then an optional case-insensitive comparison
 * under the current culture, and throws XmlSerializeException for anything else. Accept claims
 * only bool itself, not bool?.
 */
using System;

namespace NXml.Serialization.Converters
{
    public class BoolConverter : IXmlConverter
    {
        private static readonly Type converterType = typeof(bool);

        public BoolConverter()
        {
            TrueString = "true";
            FalseString = "false";
            IgnoreCase = false;
        }

        public string TrueString { get; set; }

        public string FalseString { get; set; }

        public bool IgnoreCase { get; set; }
        
        public bool Accept(Type type)
        {
            if (type == null)
                throw new ArgumentNullException("type");

            return type == converterType;
        }

        public string ToString(Type type, object value)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            // The cast throws for any value that is not a boxed bool.
            return ((bool) value) ? TrueString : FalseString;
        }

        public object Parse(Type type, string value)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            //
            // Perfomance optimization: hope that string will be valide.
            //
            if (value == TrueString)
            {
                return true;
            }

            if (value == FalseString)
            {
                return false;
            }

            if (IgnoreCase)
            {
                if (String.Compare(value, TrueString, StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    return true;
                }

                if (String.Compare(value, FalseString, StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    return false;
                }
            }

            throw new XmlSerializeException(String.Format("Error at parse boolean value \"{0}\".", value));
        }
    }
}
