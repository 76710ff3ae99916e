/*
 * Turns an integer into a Visibility by testing whether it is strictly greater than a threshold
 * given as the converter parameter. TrueTreatment and FalseTreatment default to Visible and
 * Collapsed and can be reassigned.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Cal2.Wpf.Modules.PressureTestConfiguration.Converters
{
    [ValueConversion(typeof (int), typeof (Visibility))]
    public class GreatThanIntegerToVisibilityConverter : IValueConverter
    {
        public Visibility TrueTreatment { get; set; }
        public Visibility FalseTreatment { get; set; }

        public GreatThanIntegerToVisibilityConverter()
        {
            TrueTreatment = Visibility.Visible;
            FalseTreatment = Visibility.Collapsed;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool result = false;
            int standard;
            // Any input that fails these checks gives FalseTreatment. Examples are a non-int
            // value, a null parameter, or a parameter that does not parse as an integer.
            if (value != null && value is int && parameter != null && int.TryParse(parameter.ToString(), out standard))
            {
                // With value 3 and parameter "2", the result is Visible. With value 2 and
                // parameter "2", the comparison fails and the result is Collapsed.
                result = (int) value > standard;
            }
            return result ? TrueTreatment : FalseTreatment;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns 1 for Visible and 0 for anything else. The original integer cannot be
            // recovered.
            return value is Visibility && (Visibility)value == Visibility.Visible ? 1 : 0;
        }
    }
}
