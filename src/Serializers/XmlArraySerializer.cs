/*
 * Serializes arrays whose element type is exactly TItem, reusing the base class to write items and
 * to read them into a list that is then copied into an array.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using NXml.Serialization.Converters;
using NXml.Serialization.Mappings;

namespace NXml.Serialization.Serializers
{
    public class XmlArraySerializer<TItem> : XmlEnumerableSerializerBase<TItem>
    {
        public override bool Accept(Type valueType)
        {
            if (valueType == null)
            {
                throw new ArgumentNullException("valueType");
            }

            if (valueType.IsArray)
            {
                var elementType = valueType.GetElementType();

                // Exact match only: an object[] serializer doesn't accept string[].
                if (elementType == typeof(TItem))
                {
                    return true;
                }
            }

            return false;
        }

        public override object Deserialize(XmlSerializerContext context, XmlReader reader, Type valueType)
        {
            var values = new List<TItem>();

            Deserialize(context, reader, valueType, values);

            // An empty element leaves the list empty, giving a zero-length array rather than null.
            return values.ToArray();
        }
    }
}
