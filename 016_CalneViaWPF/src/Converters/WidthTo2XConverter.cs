/*
 * Doubles a bound double value. Any other value, including null, yields the boxed int 0 rather
 * than a double, and converting back throws.
 */
using System;
using System.Windows.Data;

namespace CalneVia.WPF.Converters
{
    public class WidthTo2XConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is double)
            {
                return ((double)value) * 2;
            }
            else { return 0; }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
