/*
 * Serves every array type by building an XmlArraySerializer closed over the array's element type
 * the first time each array type is requested. Example: int[] yields XmlArraySerializer<int>,
 * which the base class caches under int[].
 */
using System;

namespace NXml.Serialization.Serializers
{
    public class XmlArraySerializerProxy : XmlSerializerProxy
    {
        public override bool Accept(Type valueType)
        {
            if (valueType == null)
            {
                throw new ArgumentNullException("valueType");
            }

            return valueType.IsArray;
        }
        
        protected override IXmlSerializer CreateSerializer(Type valueType)
        {
            if (valueType == null)
            {
                throw new ArgumentNullException("valueType");
            }

            var serializerType = typeof(XmlArraySerializer<>).MakeGenericType(valueType.GetElementType());
            return (IXmlSerializer) Activator.CreateInstance(serializerType);
        }
    }
}
