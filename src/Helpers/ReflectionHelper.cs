/*
 * Answers questions about types for the serializer: whether a type is Nullable, which item type a
 * collection holds, whether a type's values may be of other runtime types (base), and whether they
 * can't be (final). The Type fields are set once and used for comparisons.
 */
using System;

namespace NXml.Serialization.Helpers
{
    public static class ReflectionHelper
    {
        private static Type objectType = typeof(object);
        private static Type enumerableType = typeof(System.Collections.IEnumerable);
        private static Type genericEnumerableType = typeof(System.Collections.Generic.IEnumerable<>);
        private static Type nullableType = typeof(Nullable<>);

        public static bool IsNullableType(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            return type.IsGenericType && type.GetGenericTypeDefinition() == nullableType;
        }

        public static Type GetElementType(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            if (type.IsArray)
            {
                // Arrays give their element type directly, so int[] gives int.
                return type.GetElementType();
            }

            var interfaceTypes = type.GetInterfaces();
            Type itemType = null;

            // An interface isn't listed among its own interfaces, so it is looked at as well.
            if (type.IsInterface)
            {
                Array.Resize(ref interfaceTypes, interfaceTypes.Length + 1);
                interfaceTypes[interfaceTypes.Length - 1] = type;
            }

            // The first IEnumerable<T> found wins at once, so List<string> gives string and string
            // gives char; a type with only the non-generic IEnumerable gives object, and a type
            // with neither gives null.
            foreach (var interfaceType in interfaceTypes)
            {
                if (interfaceType.IsGenericType)
                {
                    var innerInterfaceType = interfaceType.GetGenericTypeDefinition();

                    if (innerInterfaceType == genericEnumerableType)
                    {
                        return interfaceType.GetGenericArguments()[0];
                    }
                }
                else if (interfaceType == enumerableType)
                {
                    // There is no return here, so a generic IEnumerable<T> later in the list still
                    // takes precedence.
                    itemType = objectType;
                }
            }
            
            return itemType;
        }

        public static bool IsBaseType(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            // Base types are those whose values must be of some other runtime type: interfaces,
            // abstract classes and object itself.
            return type.IsInterface || (type.IsClass && type.IsAbstract) || type == objectType;
        }

        public static bool IsFinalType(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            // Final types can't have subtypes: value types and sealed classes, so a value's
            // runtime type equals the declared type.
            return type.IsValueType || type.IsSealed;
        }
    }
}
