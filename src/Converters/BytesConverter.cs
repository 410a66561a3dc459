/*
 * Turns byte arrays into Base64 text and back, for use as XML values; a three-byte array {1, 2,
 * 3}, for example, is written as "AQID".
 */
using System;

namespace NXml.Serialization.Converters
{
    public class BytesConverter : IXmlConverter
    {
        private static readonly Type converterType = typeof(byte[]);

        public bool Accept(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            // Only the exact byte[] type matches, not other collections of bytes.
            return type == converterType;
        }

        public string ToString(Type type, object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            return Convert.ToBase64String((byte[])value);
        }

        public object Parse(Type type, string value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            return Convert.FromBase64String(value);
        }
    }
}
