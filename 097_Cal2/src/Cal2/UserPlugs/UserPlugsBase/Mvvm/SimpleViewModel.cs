/*
 * A base class for view models that raise PropertyChanged, naming the property by a string, by a
 * lambda such as () => Name, or by the caller's member name. The SetPropertyValue overloads store
 * a new value and notify only when object.Equals says it differs, unless forceNotify is set. They
 * return whether they notified. MyViewWindow is a public field that nothing here reads.
 */
using System;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Windows;

namespace Cal2.Windows.Mvvm
{
    [Serializable]
    public class SimpleViewModel : INotifyPropertyChanged
    {
      /// <summary>
      /// NonSerialized keeps subscribers out of serialization. After deserialization the event
      /// field is null, because initializers do not run then, so InitProperyChangedEvent puts back
      /// an empty handler before each raise.
      /// </summary>
      [field: NonSerialized]
      public event PropertyChangedEventHandler PropertyChanged = (s, e) => { };
      public Window MyViewWindow;

      /// <summary>
      /// 初始化属性值改变通知
      /// </summary>
      private void InitProperyChangedEvent()
      {
        if (this.PropertyChanged != null)
          return;
        this.PropertyChanged += (b, d) => { };
      }

      protected void RaiseAllPropertiesChanged()
      {
        InitProperyChangedEvent();
        // An empty property name tells WPF bindings that every property of the object changed.
        this.PropertyChanged(this, new PropertyChangedEventArgs(string.Empty));
      }

      protected void RaisePropertyChanged<T>(Expression<Func<T>> propExpr)
      {
        InitProperyChangedEvent();
        // The lambda must be a property access such as () => Count. A field, method call or
        // conversion leaves memExp or propInfo null, and the next line throws.
        var memExp = propExpr.Body as MemberExpression;
        var propInfo = memExp.Member as System.Reflection.PropertyInfo;
        this.PropertyChanged(this, new PropertyChangedEventArgs(propInfo.Name));
      }

      /// <summary>
      /// The name of the property in an expression such as () => Name.
      /// </summary>
      protected string GetPropertyName<T>(Expression<Func<T>> propExpr)
      {
        return ((MemberExpression)propExpr.Body).Member.Name;
      }

      protected void RaisePropertyChanged(string propertyName)
      {
        // In debug builds this asserts that the name is a public property of the runtime type;
        // release builds skip the check. OnPropertyChanged below raises with no check at all.
        Debug.Assert(!string.IsNullOrEmpty(propertyName) && (this.GetType().GetProperty(propertyName) != null));
        InitProperyChangedEvent();
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }

      protected void OnPropertyChanged(string propertyName)
      {
        InitProperyChangedEvent();
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }

      protected bool SetPropertyValue<T>(ref T storageField, T newValue, Expression<Func<T>> propExpr)
      {
        return SetPropertyValue(ref storageField, newValue, propExpr, false);
      }

      protected bool SetPropertyValue<T>(ref T storageField, T newValue, Expression<Func<T>> propExpr, bool forceNotify)
      {
        // Setting an equal value, such as 5 over 5, returns false and raises nothing; with
        // forceNotify true, the value is stored and the event is raised anyway.
        if (!forceNotify && object.Equals(storageField, newValue))
          return false;
        storageField = newValue;
        var memExp = propExpr.Body as MemberExpression;
        var propInfo = memExp.Member as System.Reflection.PropertyInfo;
        InitProperyChangedEvent();
        this.PropertyChanged(this, new PropertyChangedEventArgs(propInfo.Name));            
        return true;
      }

      protected bool SetPropertyValue<T>(string propertyName, ref T storageField, T newValue)
      {
        return SetPropertyValue(ref storageField, newValue, propertyName, false);
      }

      protected bool SetPropertyValue<T>(Expression<Func<T>> propExpr, ref T storageField, T newValue)
      {
        return SetPropertyValue(ref storageField, newValue, propExpr, false);
      }

      /// <summary>
      /// CallerMemberName fills in the name when this is called from a property setter; for
      /// example, the setter of Name passes "Name".
      /// </summary>
      protected bool SetPropertyValue<T>(ref T storageField, T newValue, [CallerMemberName] string propertyName = null)
      {
        return SetPropertyValue(ref storageField, newValue, propertyName, false);
      }
      protected bool SetPropertyValue<T>(ref T storageField, T newValue, string propertyName, bool forceNotify)
      {
        Debug.Assert(!string.IsNullOrEmpty(propertyName) && (this.GetType().GetProperty(propertyName) != null));
        if (!forceNotify && object.Equals(storageField, newValue))
          return false;
        storageField = newValue;
        InitProperyChangedEvent();
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        return true;
      }
   }
}
