/*
 * Maps a boolean to one of two integers passed in the binding parameter as "trueValue|failValue"
 * text, and maps an integer back to whether it equals the true value.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Cal2.DomainModel.TestConfiguration.Converters
{
    [ValueConversion(typeof(bool), typeof(int))]
    public class BooleanToTwoIntegerConverter : IValueConverter
    {
        public BooleanToTwoIntegerConverter()
        {
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int trueValue = 0;
            int failValue = 0;
            bool isTrue = false;
            string[] parameters = parameter.ToString().Split('|');
            try
            {
                int.TryParse(parameters[0], out trueValue);
                // With no '|' in the parameter this index is out of range, and the catch leaves
                // failValue at 0. A part that fails to parse also gives 0, so parameter "5" yields
                // 5 for true and 0 for false.
                int.TryParse(parameters[1], out failValue);
            }
            catch (Exception)
            {

            }

            // A null or non-boolean value counts as false and returns the fail value.
            if (value != null && value is bool)
            {
                isTrue = (bool)value;
            }

            return isTrue ? trueValue : failValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int trueValue = 0;
            int failValue = 0;
            bool isTrue = false;
            string[] parameters = parameter.ToString().Split('|');
            int.TryParse(parameters[0], out trueValue);
            if (value != null && value is int)
            {
                // Only an exact match with the first parameter part gives true. With "5|2", the
                // value 2 converts back to false.
                isTrue = ((int)value == trueValue);
            }
            return isTrue;
        }
    }
}
