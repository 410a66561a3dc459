/*
 * Stands in for a KeyValuePair, which cannot be changed after it is built, by keeping the key and
 * value in separate fields and building a new pair on each GetTarget call. CreateTarget does
 * nothing, so a fresh proxy starts with the default key and value. Only the names "Key" and
 * "Value" are recognised, and any other name throws ArgumentException.
 */
using System;
using System.Collections.Generic;

namespace NXml.Serialization.ValueProxies
{
    public class KeyValuePairValueProxy<TKey, TValue> : IValueProxy
    {
        private static readonly Type valueType = typeof(KeyValuePair<TKey, TValue>);

        private TKey key = default(TKey);
        private TValue value = default(TValue);

        public Type ValueType { get { return valueType; } }

        public void CreateTarget()
        {
        }

        public object GetTarget()
        {
            return new KeyValuePair<TKey, TValue>(key, value);
        }

        public void SetTarget(object targetValue)
        {
            // The unboxing cast throws NullReferenceException for null and InvalidCastException
            // for any other type.
            var result = (KeyValuePair<TKey, TValue>) targetValue;
            key = result.Key;
            value = result.Value;
        }

        public object GetValue(string propertyName)
        {
            switch (propertyName)
            {
                case "Key":
                    return key;

                case "Value":
                    return value;

                default:
                    throw new ArgumentException(String.Format("Property \"{0}\" isn't exists in type \"{1}\".", propertyName, valueType));
            }
        }

        public void SetValue(string propertyName, object value)
        {
            switch (propertyName)
            {
                case "Key":
                    // The cast throws unless value is a TKey; null is accepted only when TKey is a
                    // reference or nullable type.
                    key = (TKey) value;
                    break;

                case "Value":
                    this.value = (TValue) value;
                    break;

                default:
                    throw new ArgumentException(String.Format("Property \"{0}\" isn't exists in type \"{1}\".", propertyName, valueType));
            }
        }
    }
}
