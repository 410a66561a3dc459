/*
 * Lets properties be set before the object exists. Values set before then are kept by name and
 * handed to the factory method, which builds the target on the first GetTarget call. Once a target
 * exists, whether from that call or from SetTarget, writes go through a ReflectionValueProxy bound
 * to it.
 */
using System;
using System.Collections.Generic;

namespace NXml.Serialization.ValueProxies
{
    public sealed class DefferedValueProxy : IValueProxy
    {
        private readonly Type valueType;
        private readonly IDictionary<string, object> values;
        private readonly DeferredValueFactoryMethod factoryMethod;

        private IValueProxy getterValueProxy;
        private object target;

        public DefferedValueProxy(Type valueType, DeferredValueFactoryMethod factoryMethod)
        {
            this.valueType = valueType;
            this.factoryMethod = factoryMethod;
            this.values = new Dictionary<string, object>();
        }

        public Type ValueType
        {
            get { return this.valueType; }
        }

        public void CreateTarget()
        {
        }

        public object GetTarget()
        {
            if (this.target == null)
            {
                // Built at most once; later calls return the same object.
                this.target = this.factoryMethod(this.values);
            }

            return this.target;
        }

        public void SetTarget(object targetValue)
        {
            if (targetValue == null)
            {
                throw new ArgumentNullException("targetValue");
            }

            this.target = targetValue;
        }

        public object GetValue(string propertyName)
        {
            return this.GetGetterValueProxy().GetValue(propertyName);
        }

        public void SetValue(string propertyName, object value)
        {
            if (this.target == null)
            {
                // A repeated name overwrites the earlier value.
                this.values[propertyName] = value;
            }
            else
            {
                this.GetGetterValueProxy().SetValue(propertyName, value);
            }
        }

        /// <summary>
        /// Created on first use and kept; it is bound to the target if one exists by then, and
        /// otherwise it creates a target of its own.
        /// </summary>
        private IValueProxy GetGetterValueProxy()
        {
            if (this.getterValueProxy == null)
            {
                this.getterValueProxy = new ReflectionValueProxy(this.valueType);

                if (this.target == null)
                {
                    this.getterValueProxy.CreateTarget();
                }
                else
                {
                    this.getterValueProxy.SetTarget(this.target);
                }
            }

            return this.getterValueProxy;
        }
    }
}
