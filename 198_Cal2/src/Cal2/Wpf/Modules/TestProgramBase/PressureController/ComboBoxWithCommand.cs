/*
 * Combo box that turns each selection change into a command call, so a view model can react to a
 * choice through binding instead of an event handler.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Cal2.Wpf.Modules.TestProgramBase.PressureController
{
    /// <summary>
    /// A combo box that runs Command with the selected item (or CommandParameter, when set) each
    /// time the selection changes.
    /// </summary>
    public class ComboBoxWithCommand : ComboBox
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(ComboBoxWithCommand), new PropertyMetadata(null));

        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register("CommandParameter", typeof(object), typeof(ComboBoxWithCommand), new PropertyMetadata(null));

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            // The base call raises SelectionChanged first, so its handlers run before the command.
            base.OnSelectionChanged(e);
            // A set CommandParameter always wins; otherwise the new SelectedItem is passed, which
            // is null when the selection is cleared.
            object parameter = CommandParameter ?? SelectedItem;
            // CanExecute is asked on every change with the parameter Execute then gets.
            if (Command != null && Command.CanExecute(parameter))
                Command.Execute(parameter);
        }
    }
}
