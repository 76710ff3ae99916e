/*
 * Serves as the base for handlers that read and write a chosen set of properties on a Source
 * object through reflection. AddProperty registers a property taken from a lambda, and the get and
 * set helpers apply the stored PropertyInfo to Source. CanProcess and Process are virtual hooks,
 * and the parameterless overloads forward null to them. Source and PropertyInfos are not
 * serialized, so after deserialization both must be set again before any lookup.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Linq.Expressions;
using Cal2.Windows.Mvvm;

namespace Cal2.DomainModel.Utils.TestData
{
    [Serializable]
    public class PropertyProcessHandler : SimpleViewModel
    {
         /// <summary>
        /// 必须设置,此值代表要施加改变的对象
        /// </summary>
        [NonSerialized]
        private object _Source;

        [NonSerialized]
        private Dictionary<string, PropertyInfo> _PropertyInfos;

        public object Source
        {
            get { return _Source; }
            set { _Source = value; }
        }

        public Dictionary<string, PropertyInfo> PropertyInfos
        {
            get { return _PropertyInfos; }
            set { _PropertyInfos = value; }
        }

        public void AddProperty(Expression<Func<object>> propertyInfoExpression)
        {
            // The lambda body must be a direct property access such as () => item.Text. A
            // value-type property is wrapped in a conversion node, which makes this cast fail.
            // Only the PropertyInfo is kept, and it is later applied to Source rather than to the
            // object named in the lambda.
            PropertyInfo propertyInfo = (PropertyInfo)((MemberExpression)propertyInfoExpression.Body).Member;
            if (this.PropertyInfos == null)
            {
                this.PropertyInfos = new Dictionary<string, PropertyInfo>();
            }
            string propertyKey = propertyInfo.Name;
            // Keys are bare property names, so registering the same name again replaces the
            // earlier entry, even if it came from another type.
            if (this.PropertyInfos.ContainsKey(propertyKey))
            {
                this.PropertyInfos[propertyKey] = propertyInfo;
            }
            else
            {
                this.PropertyInfos.Add(propertyInfo.Name, propertyInfo);
            }
        }

        public bool TryGetPropertyValue(string key, out object propertyValue)
        {
            bool result = false;
            propertyValue = null;
            PropertyInfo propertyInfo;
            // AddProperty must have run at least once, because PropertyInfos is created only
            // there. An unknown key returns false with a null value.
            if (PropertyInfos.TryGetValue(key, out propertyInfo))
            {
                propertyValue = GetPropertyValue(propertyInfo);
                result = true;
            }

            return result;
        }

        public object GetPropertyValue(PropertyInfo propertyInfo)
        {
            // Source must be an instance of the property's declaring type for this reflection call
            // to work.
            object result = propertyInfo.GetValue(this.Source, null);

            return result;
        }

        public void SetPropertyValue(string key, object propertyValue)
        {
            PropertyInfo propertyInfo;
            // An unregistered key is ignored without error.
            if (PropertyInfos.TryGetValue(key, out propertyInfo))
            {
                SetPropertyValue(propertyInfo, propertyValue);
            }
        }

        public void SetPropertyValue(PropertyInfo propertyInfo, object propertyValue)
        {
            propertyInfo.SetValue(this.Source, propertyValue, null);
        }

        public virtual bool CanProcess(object parameter)
        {
            return true;
        }

        /// <summary>
        /// The base implementation does nothing, and derived handlers such as
        /// NumericWithSymbolHandler override it.
        /// </summary>
        public virtual void Process(object parameter)
        {

        }

        /// <summary>
        /// The checks and the processing without a parameter, as the test data call them.
        /// </summary>
        public bool CanProcess()
        {
            // Passes null to the virtual overload, so overrides see a null parameter.
            return CanProcess(null);
        }

        public void Process()
        {
            Process(null);
        }
    }
}
