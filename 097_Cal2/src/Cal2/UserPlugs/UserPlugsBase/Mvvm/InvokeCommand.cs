/*
 * A trigger action that runs an ICommand from an interaction trigger. By default it fires on Click
 * for buttons and on MouseLeftButtonDown for other elements.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interactivity;
using EventTrigger = System.Windows.Interactivity.EventTrigger;

namespace Cal2.UserPlugs.UserPlugsBase.Mvvm
{
    [DefaultTrigger(typeof(ButtonBase), typeof(EventTrigger), "Click")]
    [DefaultTrigger(typeof(UIElement), typeof(EventTrigger), "MouseLeftButtonDown")]
    public class InvokeCommand : TriggerAction<FrameworkElement>
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(InvokeCommand), new PropertyMetadata(null));

        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register("CommandParameter", typeof(object), typeof(InvokeCommand), new PropertyMetadata(null));

        public ICommand Command
        {
            get
            {
                return (ICommand)GetValue(CommandProperty);
            }
            set
            {
                SetValue(CommandProperty, value);
            }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        protected override void Invoke(object parameter)
        {
            // Only a binding counts: a CommandParameter set to a plain value is ignored and the
            // trigger's event argument is passed instead.
            object parameterOverride = BindingOperations.IsDataBound(this, CommandParameterProperty) ? CommandParameter : parameter;
            ICommand command = Command;
            // CanExecute and Execute receive the same value; a null Command does nothing.
            if (command != null && command.CanExecute(parameterOverride))
                command.Execute(parameterOverride);
        }
    }
}
