/*
 * Shows a decimal-point element only when the character at the slot named by the converter
 * parameter, counted from the right, is a dot.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace CalneVia.WPF.Converters
{
    public class DotToLEDVisibility : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null) return Visibility.Hidden;
            var par = System.Convert.ToString(parameter);
            int position = 0;
            if (!int.TryParse(par, out position)) return Visibility.Hidden;
            if (position < 0) return Visibility.Hidden;

            var str = value.ToString();
            // Dots are not stripped here, so the position counts every character. For example,
            // "1.5" with parameter 1 reads str[1], the dot, and gives Visible.
            if (position >= str.Length) return Visibility.Hidden;
            return str[str.Length - position - 1] == '.' ? Visibility.Visible : Visibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
