/*
 * Negates a bool for WPF bindings, the same way in both directions.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace ACalMobileServer
{
    public class InvertBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool)
            {
                bool valueBool = (bool)value;
                return !valueBool;
            }

            // Null or any non-bool input yields false, not a negation of some default.
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool)
            {
                bool valueBool = (bool)value;
                return !valueBool;
            }

            // The same rule applies on the way back: non-bool values become false.
            return false;
        }
    }
}
