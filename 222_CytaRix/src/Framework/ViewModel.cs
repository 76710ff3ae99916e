/*
 * Gives view models change notification through INotifyPropertyChanged. A subclass keeps each
 * property in a backing field and calls a SetPropertyValue overload, which writes the field and
 * raises PropertyChanged with the property's name. A subclass can also call a RaisePropertyChanged
 * form directly. Every raise first makes sure the event delegate is not null, so the invocation
 * needs no null check.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Reflection;

namespace CytaRix.Framework
{
    public class ViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The event starts with a no-op handler, and its backing field is excluded from
        /// serialization.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged = (e, t) => { };

        /// <summary>
        /// Puts the no-op handler back whenever the delegate field is null.
        /// </summary>
        private void InitProperyChangedEvent()
        {
            if (null == PropertyChanged)
                PropertyChanged = (e, t) => { };
        }

        protected void RaiseAllPropertiesChanged()
        {
            InitProperyChangedEvent();

            // An empty property name tells listeners that all properties may have changed.
            this.PropertyChanged(this, new PropertyChangedEventArgs(string.Empty));
        }

        protected void RaisePropertyChanged<T>(System.Linq.Expressions.Expression<Func<T>> propExpr)
        {
            InitProperyChangedEvent();

            // The body must be a property access such as () => Key, which yields the name "Key";
            // any other kind of expression makes these casts throw.
            MemberExpression memberExpr = (MemberExpression)propExpr.Body;
            PropertyInfo pi = (PropertyInfo)memberExpr.Member;
            this.PropertyChanged(this, new PropertyChangedEventArgs(pi.Name));
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            // Debug.Assert is compiled only into debug builds, so a wrong name in a release build
            // raises the event unchecked.
            Debug.Assert(!string.IsNullOrEmpty(propertyName) && (this.GetType().GetProperty(propertyName) != null));
            InitProperyChangedEvent();

            this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        protected bool SetPropertyValue<T>(ref T storageField, T newValue, System.Linq.Expressions.Expression<Func<T>> propExpr)
        {
            // The comparison uses object.Equals, so two nulls count as equal and no event fires.
            if (Equals(storageField, newValue))
            {
                return false;
            }
            storageField = newValue;
            MemberExpression memberExpr = (MemberExpression)propExpr.Body;
            PropertyInfo pi = (PropertyInfo)memberExpr.Member;
            InitProperyChangedEvent();

            this.PropertyChanged(this, new PropertyChangedEventArgs(pi.Name));
            return true;
        }

        protected bool SetPropertyValue<T>(ref T storageField, T newValue, string propertyName)
        {
            return SetPropertyValue(ref storageField, newValue, propertyName, false);
        }

        protected bool SetPropertyValue<T>(ref T storageField, T newValue, string propertyName, bool forceNotify)
        {
            Debug.Assert(!string.IsNullOrEmpty(propertyName) && (this.GetType().GetProperty(propertyName) != null));

            // With forceNotify set, the field is still written and the event raised even when the
            // value is unchanged, and the call returns true.
            if (!forceNotify)
            {
                if (Equals(storageField, newValue))
                {
                    return false;
                }
            }
            storageField = newValue;

            InitProperyChangedEvent();

            this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            return true;
        }
    }
}
