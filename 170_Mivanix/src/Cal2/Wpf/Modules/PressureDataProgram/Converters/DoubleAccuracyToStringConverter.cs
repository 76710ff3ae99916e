/*
 * Formats a numeric accuracy for display: a whole number gets exactly one decimal place and any
 * other value keeps its default text; converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Cal2.Wpf.Modules.PressureDataProgram.Converters
{
    [ValueConversion(typeof(int), typeof(string))]
    public class DoubleAccuracyToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
                CultureInfo culture)
        {
            if (value == null)
                throw new ArgumentNullException("value can not be null");

            // A value whose text is empty becomes an empty string instead of being parsed.
            if (String.IsNullOrEmpty(value.ToString()))
            {
                return string.Empty;
            }
            else
            {
                var dblValue = System.Convert.ToDouble(value);
                // x % 1 is zero only for whole numbers: 3 gives "3.0" through "f1", while 1.5 % 1
                // = 0.5 gives "1.5".
                var isModZero = dblValue % 1 == 0;
                if (isModZero)
                    return dblValue.ToString("f1");
                else return dblValue.ToString();
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter,
                CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
