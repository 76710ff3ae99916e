/*
 * Converts a bool to one of two integers given by the binding parameter in the form
 * trueValue|falseValue. Converting back compares an integer with the first of those numbers.
 */
using System;
using System.Windows.Data;

namespace Cal2.Wpf.Modules.DataProgramBase.Convorters
{
    /// <summary>
    /// According to the value to convert
    /// Usage:
    ///     <Total ConvertedValue=all bool value convert to integer value, separator="|">
    ///     <Suppose: true = 2, false = 1 : use separator |>
    ///   Total ConvertedValue=all bool value convert to integer value, separator="|"
    /// </summary>
    [ValueConversion(typeof(bool), typeof(int))]
    public class BooleanToTwoIntegerConverter : IValueConverter
    {
        public BooleanToTwoIntegerConverter()
        { }

        #region IValueConverter Members
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int TrueInteger = 0;
            int FalseInteger = 0;
            bool input = false;
            // The parameter is split on '|', so "2|1" gives TrueInteger 2 and FalseInteger 1, and
            // a part that fails to parse leaves its value at 0.
            string[] parameters = parameter.ToString().Split(new char[] { '|' });
            // If the parameter has no second part, such as "5", reading parameters[1] throws and
            // the exception is swallowed, so true maps to 5 and false to 0.
            try
            {
                int.TryParse(parameters[0], out TrueInteger);
                int.TryParse(parameters[1], out FalseInteger);
            }
            catch (Exception)
            {
            }
            // A null or non-bool value counts as false and yields FalseInteger.
            if (value != null && value is bool)
            {
                input = (bool)value;
            }
            return input ? TrueInteger : FalseInteger;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int TrueInteger = 0;
            bool result = false;
            string[] parameters = (parameter.ToString()).Split(new char[] { '|' });
            int.TryParse(parameters[0], out TrueInteger);
            // Only an int equal to the first parameter number gives true. With "2|1", the value 2
            // gives true, while 1, 7 or a non-int give false.
            if (value != null && value is int)
            {
                result = (int)value == TrueInteger;
            }
            return result;
        }
        #endregion
    }
}
