using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;

namespace Cal2.Util
{
    /// <summary>
    /// Keeps two members equal: created from an expression <c>() =&gt; a.X == b.Y</c>, it sets
    /// a.X to b.Y at once and then copies each side to the other whenever an owner that raises
    /// PropertyChanged reports a change. Every binding is kept in one global list until it is
    /// unbound, one by one or all at once with <see cref="ClearAll"/>.
    /// </summary>
    public class Binding
    {
        private static readonly List<Binding> _Bindings = new List<Binding>();

        private readonly List<Action> _Unsubscribes = new List<Action>();
        private bool _Copying;

        private Binding()
        {
        }

        /// <summary>
        /// Binds the two members compared in <paramref name="specification"/>; the left one takes
        /// the value of the right one first.
        /// </summary>
        public static Binding Create(Expression<Func<bool>> specification)
        {
            BinaryExpression equal = specification.Body as BinaryExpression;
            if (equal == null || equal.NodeType != ExpressionType.Equal)
            {
                throw new NotSupportedException("A binding is an equality of two members: " + specification);
            }
            Side left = new Side(equal.Left);
            Side right = new Side(equal.Right);

            Binding binding = new Binding();
            left.Value = right.Value;
            binding.Watch(right, left);
            binding.Watch(left, right);
            lock (_Bindings)
            {
                _Bindings.Add(binding);
            }
            return binding;
        }

        /// <summary>
        /// Stops copying and forgets the binding.
        /// </summary>
        public void Unbind()
        {
            foreach (Action unsubscribe in _Unsubscribes)
            {
                unsubscribe();
            }
            _Unsubscribes.Clear();
            lock (_Bindings)
            {
                _Bindings.Remove(this);
            }
        }

        /// <summary>
        /// Unbinds every binding still in force.
        /// </summary>
        public static void ClearAll()
        {
            List<Binding> bindings;
            lock (_Bindings)
            {
                bindings = new List<Binding>(_Bindings);
            }
            foreach (Binding binding in bindings)
            {
                binding.Unbind();
            }
        }

        private void Watch(Side source, Side target)
        {
            INotifyPropertyChanged owner = source.Owner as INotifyPropertyChanged;
            if (owner == null)
            {
                return;
            }
            PropertyChangedEventHandler handler = (sender, e) =>
            {
                if (_Copying || (!string.IsNullOrEmpty(e.PropertyName) && e.PropertyName != source.Member.Name))
                {
                    return;
                }
                object value = source.Value;
                if (Equals(value, target.Value))
                {
                    return;
                }
                _Copying = true;
                try
                {
                    target.Value = value;
                }
                finally
                {
                    _Copying = false;
                }
            };
            owner.PropertyChanged += handler;
            _Unsubscribes.Add(() => owner.PropertyChanged -= handler);
        }

        /// <summary>
        /// One side of the equality: a property or field of an object (or a static one).
        /// </summary>
        private class Side
        {
            public Side(Expression expression)
            {
                while (expression.NodeType == ExpressionType.Convert || expression.NodeType == ExpressionType.ConvertChecked)
                {
                    expression = ((UnaryExpression)expression).Operand;
                }
                MemberExpression member = expression as MemberExpression;
                if (member == null)
                {
                    throw new NotSupportedException("A binding side must be a property or a field: " + expression);
                }
                Member = member.Member;
                Owner = member.Expression == null ? null : Expression.Lambda(member.Expression).Compile().DynamicInvoke();
            }

            public MemberInfo Member { get; private set; }

            public object Owner { get; private set; }

            public object Value
            {
                get
                {
                    PropertyInfo property = Member as PropertyInfo;
                    return property != null ? property.GetValue(Owner, null) : ((FieldInfo)Member).GetValue(Owner);
                }
                set
                {
                    PropertyInfo property = Member as PropertyInfo;
                    if (property != null)
                    {
                        property.SetValue(Owner, value, null);
                    }
                    else
                    {
                        ((FieldInfo)Member).SetValue(Owner, value);
                    }
                }
            }
        }
    }
}
