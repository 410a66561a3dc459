/*
 * Handles Nullable<T> values by reusing whichever underlying converter accepts T. The first
 * request for a given nullable type, whether it comes through Accept, ToString or Parse, finds
 * that converter, wraps it in a GenericNullableConverter<T> built by reflection, and caches the
 * wrapper. Later requests find the wrapper in the cache. The cache belongs to the instance and is
 * guarded by a lock. Null values are not handled here: ToString and Parse throw on null.
 */
using System;
using System.Collections.Generic;
using NXml.Serialization.Helpers;

namespace NXml.Serialization.Converters
{
    public class NullableWrapperConverter : IXmlConverter
    {
        /// <summary>
        /// Copied from the given sequence at construction, so later changes to that sequence don't
        /// reach this converter.
        /// </summary>
        private readonly IXmlConverter[] converters;
        /// <summary>
        /// Cache of built wrappers, one per Nullable type; it also serves as the lock object.
        /// </summary>
        private readonly IList<IXmlConverter> nullableConverters;

        public NullableWrapperConverter(IEnumerable<IXmlConverter> underlyingConverters)
        {
            this.nullableConverters = new List<IXmlConverter>();
            this.converters = new List<IXmlConverter>(underlyingConverters).ToArray();
        }

        public IEnumerable<IXmlConverter> UnderlyingConverters
        {
            get { return this.converters; }
        }

        public bool Accept(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            if (ReflectionHelper.IsNullableType(type))
            {
                // Passing false makes a missing underlying converter answer false instead of
                // throwing; as a side effect, a converter that is found is already wrapped and
                // cached here.
                return this.GetNullableConverter(type, false) != null;
            }

            return false;
        }

        public string ToString(Type type, object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            // type must be a Nullable type, as Accept requires, because its first generic argument
            // is taken when no wrapper is cached yet.
            return this.GetNullableConverter(type, true).ToString(type, value);
        }

        public object Parse(Type type, string value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            return this.GetNullableConverter(type, true).Parse(type, value);
        }

        /// <summary>
        /// Looks in the cache first; on a miss, takes T from type and wraps the first underlying
        /// converter that accepts it. For int? with an int converter registered, a
        /// GenericNullableConverter&lt;int&gt; is built and cached, and the next int? request
        /// returns it from the first loop.
        /// </summary>
        private IXmlConverter GetNullableConverter(Type type, bool throwError)
        {
            IXmlConverter nullableConverter = null;

            lock (this.nullableConverters)
            {
                foreach (var converter in this.nullableConverters)
                {
                    if (converter.Accept(type))
                    {
                        nullableConverter = converter;
                        break;
                    }
                }

                if (nullableConverter == null)
                {
                    var innerType = type.GetGenericArguments()[0];
                    foreach (var converter in this.converters)
                    {
                        if (converter.Accept(innerType))
                        {
                            var nullableConverterType = typeof(GenericNullableConverter<>).MakeGenericType(innerType);
                            // Built by reflection because T is only known at run time; the struct
                            // constraint holds because T comes from a Nullable type.
                            nullableConverter = (IXmlConverter)Activator.CreateInstance(nullableConverterType, new object[] { converter });
                            this.nullableConverters.Add(nullableConverter);
                            break;
                        }
                    }
                }
            }

            // With throwError false, null goes back to the caller instead.
            if (throwError && nullableConverter == null)
            {
                throw new XmlSerializeException("Underlying converter for nullable type isn't registered.");
            }
            
            return nullableConverter;
        }

        private class GenericNullableConverter<T> : IXmlConverter
            where T : struct
        {
            private static readonly Type valueType = typeof(T);
            private static readonly Type nullableType = typeof(System.Nullable<T>);

            private readonly IXmlConverter baseConverter;

            /// <summary>
            /// Rejects a base converter that doesn't accept T itself.
            /// </summary>
            public GenericNullableConverter(IXmlConverter baseConverter)
            {
                if (!baseConverter.Accept(GenericNullableConverter<T>.valueType))
                {
                    throw new ArgumentException("Invalid converter.");
                }

                this.baseConverter = baseConverter;
            }

            public bool Accept(Type type)
            {
                return type == GenericNullableConverter<T>.nullableType;
            }

            public string ToString(Type type, object value)
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                // A non-null nullable arrives boxed as a plain T, so the cast unwraps it and the
                // base converter sees the value type, not the nullable.
                return this.baseConverter.ToString(GenericNullableConverter<T>.valueType, (T)value);
            }

            public object Parse(Type type, string value)
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                // The cast to T? fails if the base converter returns something other than a T; the
                // result is then boxed again as a plain T.
                return (T?)this.baseConverter.Parse(GenericNullableConverter<T>.valueType, value);
            }
        }
    }
}
