using System;

namespace NXml.Serialization.Converters
{
    public class TypeConverter : IXmlConverter
    {
        public bool AssemblyQualifiedName { get; set; }
        public bool IgnoreCase { get; set; }
        
        public bool Accept(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            return typeof(Type).IsAssignableFrom(type);
        }

        public string ToString(Type type, object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            return this.AssemblyQualifiedName ? ((Type)value).AssemblyQualifiedName : value.ToString();
        }

        public object Parse(Type type, string value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            return Type.GetType(value, true, this.IgnoreCase);
        }
    }
}
