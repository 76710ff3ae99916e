// Stand-in for the MVVM framework that is not in the first commit, written from its callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace Cal2.Core.Extensions
{
    /// <summary>
    /// Property values kept outside the object, and PropertyChanged raised from outside the
    /// object. An object raises nothing until it has registered how to reach its PropertyChanged
    /// event with RegisterPropertyChangedHandler.
    /// </summary>
    public static class PropertyChangedExtensions
    {
        private static readonly ConditionalWeakTable<INotifyPropertyChanged, Dictionary<string, object>> _values =
            new ConditionalWeakTable<INotifyPropertyChanged, Dictionary<string, object>>();
        private static readonly ConditionalWeakTable<INotifyPropertyChanged, Func<PropertyChangedEventHandler>> _handlers =
            new ConditionalWeakTable<INotifyPropertyChanged, Func<PropertyChangedEventHandler>>();

        /// <summary>
        /// Registers how to read the object's PropertyChanged event, e.g.
        /// this.RegisterPropertyChangedHandler(() => this.PropertyChanged).
        /// </summary>
        public static void RegisterPropertyChangedHandler<T>(this T source, Func<PropertyChangedEventHandler> handler) where T : INotifyPropertyChanged
        {
            _handlers.Remove(source);
            _handlers.Add(source, handler);
        }

        /// <summary>
        /// Raises PropertyChanged of the object for the property.
        /// </summary>
        public static void OnPropertyChanged(this INotifyPropertyChanged source, string propertyName)
        {
            Func<PropertyChangedEventHandler> getHandler;
            if (!_handlers.TryGetValue(source, out getHandler))
                return;
            PropertyChangedEventHandler handler = getHandler();
            if (handler != null)
                handler(source, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The value kept for the property, or the type's default when none was set.
        /// </summary>
        public static T GetBackingValue<T>(this INotifyPropertyChanged source, Expression<Func<T>> property)
        {
            object value;
            Dictionary<string, object> values = _values.GetOrCreateValue(source);
            lock (values)
                return values.TryGetValue(GetPropertyName(property), out value) ? (T)value : default(T);
        }

        /// <summary>
        /// Keeps the value for the property and raises PropertyChanged when it changed.
        /// </summary>
        public static bool SetBackingValue<T>(this INotifyPropertyChanged source, Expression<Func<T>> property, T value)
        {
            return SetBackingValue(source, property, value, false);
        }

        /// <summary>
        /// Keeps the value for the property and raises PropertyChanged when it changed, or always
        /// when forceNotify is true.
        /// </summary>
        public static bool SetBackingValue<T>(this INotifyPropertyChanged source, Expression<Func<T>> property, T value, bool forceNotify)
        {
            string propertyName = GetPropertyName(property);
            Dictionary<string, object> values = _values.GetOrCreateValue(source);
            lock (values)
            {
                object oldValue;
                if (!forceNotify && values.TryGetValue(propertyName, out oldValue) && Equals(oldValue, value))
                    return false;
                if (!forceNotify && !values.ContainsKey(propertyName) && Equals(default(T), value))
                    return false;
                values[propertyName] = value;
            }
            source.OnPropertyChanged(propertyName);
            return true;
        }

        private static string GetPropertyName<T>(Expression<Func<T>> property)
        {
            var member = property.Body as MemberExpression;
            if (member == null)
                throw new ArgumentException("The expression must name a property, e.g. () => this.Name.", "property");
            return member.Member.Name;
        }
    }
}
