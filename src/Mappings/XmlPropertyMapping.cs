/*
 * Describes how one property maps to XML; its XML name starts equal to the property name, and both
 * accessors count as present until set otherwise.
 */
using System;

namespace NXml.Serialization.Mappings
{
    public class XmlPropertyMapping : XmlMapping
    {
        public XmlPropertyMapping(Type type, string propertyName)
            : base(type)
        {
            this.XmlName = propertyName;
            this.PropertyName = propertyName;
            this.HasGetter = true;
            this.HasSetter = true;
        }

        public string PropertyName { get; private set; }

        public bool SerializeType { get; set; }

        public XmlMappingNode MappingNode { get; set; }

        public string Comment { get; set; }

        public bool HasGetter { get; set; }

        public bool HasSetter { get; set; }
    }
}
