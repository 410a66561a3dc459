/*
 * Writes Type values as their full or assembly-qualified names and parses names back into Type
 * objects, searching every loaded assembly when Type.GetType alone finds nothing.
 */
using System;

namespace NXml.Serialization.Converters
{
    public class TypeConverter : IXmlConverter
    {
        /// <summary>
        /// When true, names are written assembly-qualified so Type.GetType can find them in their
        /// own assembly; when false, Type.ToString is used, giving for example "System.Int32".
        /// </summary>
        public bool AssemblyQualifiedName { get; set; }
        public bool IgnoreCase { get; set; }
        
        public bool Accept(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            // Any type that derives from Type matches, which covers the runtime class of the Type
            // objects actually passed in.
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

            // IgnoreCase is passed to this lookup and to every lookup below.
            var result = Type.GetType(value, false, this.IgnoreCase);

            // A name written without its assembly is looked for in every loaded assembly, and
            // Type.GetType reports the name that none of them holds.
            if (result == null)
            {
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    result = assembly.GetType(value, false, this.IgnoreCase);

                    if (result != null)
                    {
                        return result;
                    }
                }

                return Type.GetType(value, true, this.IgnoreCase);
            }

            return result;
        }
    }
}
