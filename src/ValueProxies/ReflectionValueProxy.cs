/*
 * Reads and writes public instance properties of one type by name through reflection. The target
 * is either created with Activator or supplied by the caller. The property list is captured once
 * in the constructor and searched on every access; names are matched case-sensitively, and an
 * unknown name throws ArgumentException. GetValue and SetValue throw InvalidOperationException
 * until CreateTarget or SetTarget has run.
 */
using System;
using System.Reflection;

namespace NXml.Serialization.ValueProxies
{
    public sealed class ReflectionValueProxy : IValueProxy
    {
        private readonly Type valueType;
        private readonly PropertyInfo[] properties;
        private object target;

        public ReflectionValueProxy(Type valueType)
        {
            if (valueType == null)
                throw new ArgumentNullException("valueType");

            this.valueType = valueType;
            properties = valueType.GetProperties(BindingFlags.Public | BindingFlags.Instance);
        }

        public Type ValueType { get { return valueType; } }

        public void CreateTarget()
        {
            // Activator.CreateInstance needs a public parameterless constructor, or a value type.
            target = Activator.CreateInstance(valueType);
        }

        public object GetTarget()
        {
            return target;
        }

        public void SetTarget(object targetValue)
        {
            if (targetValue == null)
                throw new ArgumentNullException("targetValue");

            target = targetValue;
        }

        public object GetValue(string propertyName)
        {
            if (target == null)
                throw new InvalidOperationException("Target isn't initialized.");

            return GetPropertyInfo(propertyName).GetValue(target, null);
        }

        public void SetValue(string propertyName, object value)
        {
            if (target == null)
                throw new InvalidOperationException("Target isn't initialized.");

            GetPropertyInfo(propertyName).SetValue(target, value, null);
        }

        private PropertyInfo GetPropertyInfo(string propertyName)
        {
            PropertyInfo findProperty = null;

            // Linear scan in which the first property with an exactly equal name is used.
            foreach (var property in properties)
                if (property.Name == propertyName) {
                    findProperty = property;
                    break;
                }

            if (findProperty == null)
                throw new ArgumentException(String.Format("Property \"{0}\" isn't exists in type \"{1}\".", propertyName, valueType));

            return findProperty;
        }
    }
}
