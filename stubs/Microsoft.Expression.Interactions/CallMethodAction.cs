// Stand-in for Microsoft.Expression.Interactions' CallMethodAction: when its trigger fires, it calls
// the public method MethodName of TargetObject (else of the element's DataContext), either with no
// argument or with (sender, event arguments) where the method takes two.
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Interactivity;

namespace Microsoft.Expression.Interactivity.Core
{
    public class CallMethodAction : TriggerAction<DependencyObject>
    {
        public static readonly DependencyProperty TargetObjectProperty =
            DependencyProperty.Register("TargetObject", typeof(object), typeof(CallMethodAction));

        public static readonly DependencyProperty MethodNameProperty =
            DependencyProperty.Register("MethodName", typeof(string), typeof(CallMethodAction));

        public object TargetObject
        {
            get { return GetValue(TargetObjectProperty); }
            set { SetValue(TargetObjectProperty, value); }
        }

        public string MethodName
        {
            get { return (string)GetValue(MethodNameProperty); }
            set { SetValue(MethodNameProperty, value); }
        }

        protected override void Invoke(object parameter)
        {
            // With TargetObject unset, this stub calls the method on the element's DataContext,
            // whereas Blend's CallMethodAction falls back to the associated object itself.
            object target = TargetObject ?? (AssociatedObject as FrameworkElement)?.DataContext;
            if (target == null || string.IsNullOrEmpty(MethodName))
            {
                return;
            }
            foreach (MethodInfo method in target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => m.Name == MethodName))
            {
                ParameterInfo[] parameters = method.GetParameters();
                if (parameters.Length == 0)
                {
                    method.Invoke(target, null);
                    return;
                }
                if (parameters.Length == 2 && (parameter == null || parameters[1].ParameterType.IsInstanceOfType(parameter)))
                {
                    method.Invoke(target, new object[] { AssociatedObject, parameter });
                    return;
                }
            }
        }
    }
}
