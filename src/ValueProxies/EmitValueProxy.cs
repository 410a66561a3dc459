/*
 * Reads and writes the public instance properties of TValue through delegates emitted as IL. The
 * static constructor builds, once per closed TValue, one getter and one setter per property,
 * stored at the same index as the property, with null where the accessor isn't public. Instances
 * hold only the target; GetValue and SetValue find a property's index by name and call its
 * delegate. For reference types, CreateTarget or SetTarget must come first, or both calls throw.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;

namespace NXml.Serialization.ValueProxies
{
    public sealed class EmitValueProxy<TValue> : IValueProxy
        where TValue : new()
    {
        /// <summary>
        /// Takes the target by reference, so a setter changes a value type's target in place.
        /// </summary>
        internal delegate void Setter(ref TValue target, object value);

        private static readonly Type valueType = typeof(TValue);
        private static readonly PropertyInfo[] properties = valueType.GetProperties(BindingFlags.Instance | BindingFlags.Public);
        private static readonly Func<TValue, object>[] getters = new Func<TValue, object>[properties.Length];
        private static readonly Setter[] setters = new Setter[properties.Length];
        /// <summary>
        /// For a value type this is the proxy's own copy; setters change it, and GetTarget returns
        /// it boxed, so results boxed earlier don't see later changes.
        /// </summary>
        private TValue target;

        static EmitValueProxy()
        {
            for (var i = 0; i < properties.Length; ++i)
            {
                var propertyInfo = properties[i];
                if (propertyInfo.GetGetMethod() != null)
                {
                    getters[i] = GetGetter(propertyInfo);
                }
                else
                {
                    getters[i] = null;
                }

                if (propertyInfo.GetSetMethod() != null)
                {
                    setters[i] = GetSetter(propertyInfo);
                }
                else
                {
                    setters[i] = null;
                }
            }
        }
        
        public Type ValueType
        {
            get { return valueType; }
        }

        public void CreateTarget()
        {
            // A value type's default is non-null and is used as it is; for a reference type the
            // default is null, so the parameterless constructor runs.
            this.target = default(TValue) != null ? default(TValue) : new TValue();
        }

        public object GetTarget()
        {
            return this.target;
        }

        public void SetTarget(object targetValue)
        {
            if (targetValue == null)
            {
                throw new ArgumentNullException("targetValue");
            }

            this.target = (TValue)targetValue;
        }

        public object GetValue(string propertyName)
        {
            // For a value type this check never fails, since such a target can't be null.
            if (target == null)
            {
                throw new InvalidOperationException("Target isn't initialized.");
            }

            // Linear search with an exact, case-sensitive name match.
            for (var i = 0; i < properties.Length; ++i)
            {
                if (propertyName == properties[i].Name)
                {
                    var getter = getters[i];
                    if (getter != null)
                    {
                        return getter(target);
                    }

                    break;
                }
            }

            // Reached both for an unknown name and for a property whose getter isn't public.
            throw new ArgumentException(string.Format("Property \"{0}\" isn't exists in type \"{1}\".", propertyName, valueType));
        }

        public void SetValue(string propertyName, object value)
        {
            if (target == null)
            {
                throw new InvalidOperationException("Target isn't initialized.");
            }

            for (var i = 0; i < properties.Length; ++i)
            {
                if (propertyName == properties[i].Name)
                {
                    var setter = setters[i];
                    if (setter != null)
                    {
                        // Passed by reference, so a value-type target is changed in the field
                        // itself and not in a copy.
                        setter(ref target, value);
                        return;
                    }

                    break;
                }
            }

            throw new ArgumentException(string.Format("Property \"{0}\" isn't exists in type \"{1}\".", propertyName, valueType));
        }

        internal static Func<TValue, object> GetGetter(PropertyInfo propertyInfo)
        {
            const string GeneratedMethodName = "EmitGet";
            // The generated method takes the target and returns the property value as object; it
            // is attached to this module with visibility checks skipped.
            var method = new DynamicMethod(
                GeneratedMethodName,
                typeof(object),
                new Type[] { valueType },
                typeof(EmitValueProxy<TValue>).Module,
                true);

            var getMethod = propertyInfo.GetGetMethod(true);
            var generator = method.GetILGenerator();

            var returnType = propertyInfo.PropertyType;

            // A value type's method is called on the argument's address.
            if (valueType.IsValueType)
            {
                generator.Emit(OpCodes.Ldarga_S, (byte)0);
            }
            else
            {
                generator.Emit(OpCodes.Ldarg_0);
            }

            // For an int property on a class, for example, the body becomes ldarg.0, call getter,
            // box Int32, ret.
            generator.Emit(OpCodes.Call, getMethod);

            if (returnType.IsValueType)
            {
                // Boxing lets the delegate return object.
                generator.Emit(OpCodes.Box, returnType);
            }

            generator.Emit(OpCodes.Ret);

            return (Func<TValue, object>)method.CreateDelegate(typeof(Func<TValue, object>));
        }

        internal static Setter GetSetter(PropertyInfo propertyInfo)
        {
            const string GeneratedMethodName = "EmitSet";

            var method = new DynamicMethod(
                GeneratedMethodName,
                null,
                new Type[] { valueType.MakeByRefType(), typeof(object) },
                typeof(EmitValueProxy<TValue>).Module,
                true);

            var setMethod = propertyInfo.GetSetMethod(true);
            var generator = method.GetILGenerator();
            var propertyType = propertyInfo.PropertyType;

            // The target comes by reference: a value type is set in place, a class is loaded from it.
            generator.Emit(OpCodes.Ldarg_0);

            if (!valueType.IsValueType)
            {
                generator.Emit(OpCodes.Ldind_Ref);
            }

            generator.Emit(OpCodes.Ldarg_1);

            if (propertyType.IsValueType)
            {
                // The object argument is unboxed to the property's value type; for a
                // reference-typed property it is passed on as it is.
                generator.Emit(OpCodes.Unbox_Any, propertyType);
            }

            generator.Emit(OpCodes.Call, setMethod);
            generator.Emit(OpCodes.Ret);

            return (Setter)method.CreateDelegate(typeof(Setter));
        }
    }
}
