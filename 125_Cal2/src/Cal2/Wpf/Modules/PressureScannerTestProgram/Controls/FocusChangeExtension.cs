/*
 * Calls Focus on the element whenever this attached bool changes to true; changing it to false
 * does nothing. WPF runs the callback only on an actual change, so focusing again needs a reset to
 * false first.
 */
using System.Windows;

namespace Cal2.Wpf.Modules.PressureScannerTestProgram.Controls
{
    public static  class FocusChangeExtension
    {
        public static readonly DependencyProperty IsFocusedProperty = DependencyProperty.RegisterAttached("IsFocused", typeof(bool), typeof(FocusChangeExtension), new UIPropertyMetadata(false, OnIsFocusedPropertyChanged));

        public static bool GetIsFocused(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsFocusedProperty);
        }

        public static void SetIsFocused(DependencyObject obj, bool value)
        {
            obj.SetValue(IsFocusedProperty, value);
        }

        private static void OnIsFocusedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Throws InvalidCastException if the property is attached to an object that is not a
            // UIElement.
            var uie = (UIElement)d;
            if ((bool)e.NewValue)
            {
                uie.Focus(); // Don't care about false values.
            }
        }
    }
}
