// Stand-in for the MVVM framework that is not in the first commit, written from its callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Cal2.Core
{
    /// <summary>
    /// Calls a handler with the source object whenever a given property of it raises
    /// PropertyChanged; a change of all properties (empty name) calls every handler. Disposing
    /// it stops observing.
    /// </summary>
    public class PropertyObserver<TPropertySource> : IDisposable where TPropertySource : INotifyPropertyChanged
    {
        private readonly TPropertySource _propertySource;
        private readonly Dictionary<string, Action<TPropertySource>> _handlers = new Dictionary<string, Action<TPropertySource>>();

        public PropertyObserver(TPropertySource propertySource)
        {
            if (propertySource == null)
                throw new ArgumentNullException("propertySource");
            _propertySource = propertySource;
            _propertySource.PropertyChanged += OnPropertyChanged;
        }

        /// <summary>
        /// Calls the handler when the property named by the expression changes; a second handler
        /// for the same property replaces the first.
        /// </summary>
        public PropertyObserver<TPropertySource> RegisterHandler(Expression<Func<TPropertySource, object>> expression, Action<TPropertySource> handler)
        {
            if (handler == null)
                throw new ArgumentNullException("handler");
            _handlers[GetPropertyName(expression)] = handler;
            return this;
        }

        /// <summary>
        /// Stops calling the handler of the property named by the expression.
        /// </summary>
        public PropertyObserver<TPropertySource> UnregisterHandler(Expression<Func<TPropertySource, object>> expression)
        {
            _handlers.Remove(GetPropertyName(expression));
            return this;
        }

        public void Dispose()
        {
            _propertySource.PropertyChanged -= OnPropertyChanged;
            _handlers.Clear();
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.PropertyName))
            {
                foreach (var handler in new List<Action<TPropertySource>>(_handlers.Values))
                    handler(_propertySource);
            }
            else
            {
                Action<TPropertySource> handler;
                if (_handlers.TryGetValue(e.PropertyName, out handler))
                    handler(_propertySource);
            }
        }

        private static string GetPropertyName(Expression<Func<TPropertySource, object>> expression)
        {
            // A value-type property arrives boxed, wrapped in a Convert node.
            Expression body = expression.Body;
            var unary = body as UnaryExpression;
            if (unary != null)
                body = unary.Operand;
            var member = body as MemberExpression;
            if (member == null)
                throw new ArgumentException("The expression must name a property, e.g. t => t.Name.", "expression");
            return member.Member.Name;
        }
    }
}
