using System.Windows;

namespace Cal2.Wpf.Helpers
{
    /// <summary>
    /// Attached settings of a window that its view model drives through bindings.
    /// </summary>
    public static class WindowSetting
    {
        /// <summary>
        /// Bound to the view model's DialogResult: a value set there becomes the window's
        /// <see cref="Window.DialogResult"/>, which closes the dialog.
        /// </summary>
        public static readonly DependencyProperty DialogResultProperty =
            DependencyProperty.RegisterAttached("DialogResult", typeof(bool?), typeof(WindowSetting), new PropertyMetadata(null, OnDialogResultChanged));

        public static bool? GetDialogResult(DependencyObject obj)
        {
            return (bool?)obj.GetValue(DialogResultProperty);
        }

        public static void SetDialogResult(DependencyObject obj, bool? value)
        {
            obj.SetValue(DialogResultProperty, value);
        }

        private static void OnDialogResultChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Window window = d as Window;
            if (window != null)
            {
                window.DialogResult = e.NewValue as bool?;
            }
        }
    }
}
