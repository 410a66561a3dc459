/*
 * Base of the mapping types. It holds the type a mapping describes and its XML name, and it gives
 * checked downcasts to the object and collection mappings, which throw XmlSerializeException
 * naming the type when the mapping is of the other kind.
 */
using System;

namespace NXml.Serialization.Mappings
{
    public abstract class XmlMapping
    {
        protected XmlMapping(Type sourceType)
        {
            if (sourceType == null)
            {
                throw new ArgumentNullException("sourceType");
            }

            // The source type is fixed here and can't be changed afterwards, while XmlName stays
            // writable.
            this.SourceType = sourceType;
        }

        public string XmlName { get; set; }

        public Type SourceType { get; private set; }

        public XmlObjectMapping ToObjectMapping()
        {
            var mapping = this as XmlObjectMapping;
            if (mapping == null)
            {
                throw new XmlSerializeException(string.Format(
                    "Expected object mapping for type \"{0}\".", this.SourceType));
            }

            return mapping;
        }

        public XmlCollectionMapping ToCollectionMapping()
        {
            var mapping = this as XmlCollectionMapping;
            if (mapping == null)
            {
                throw new XmlSerializeException(string.Format(
                    "Expected collection mapping for type \"{0}\".", this.SourceType));
            }

            return mapping;
        }
    }
}
