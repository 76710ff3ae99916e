/*
 * Maps a StandardDeviationCalculateType property onto a set of radio buttons, where each button
 * carries an integer parameter naming its type. Convert reports true for the button whose parsed
 * parameter equals the bound value and false for the rest. ConvertBack returns the parsed type
 * only for a button that became checked. A null parameter, or a value that is not the expected
 * type, yields Binding.DoNothing in both directions.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Cal2.DomainModel.Uncertainty;

namespace Cal2.Wpf.Modules.UncertaintyCenter.Converters
{
    /// <summary>
    /// Convert StandardDeviationCalculateType to Boolean
    /// </summary>
    public class StandardDeviationCalculateTypeToBooleanForRadioButtonConverter : IValueConverter
    {
        /// <summary>
        /// Convert
        /// </summary>
        /// <param name="value">Value</param>
        /// <param name="targetType">TargetType</param>
        /// <param name="parameter">Parameter</param>
        /// <param name="culture">Culture</param>
        /// <returns>Object</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            StandardDeviationCalculateType type = value as StandardDeviationCalculateType;

            if (type == null)
                return Binding.DoNothing;

            if (parameter == null)
                return Binding.DoNothing;

            // int.Parse requires the parameter to be an integer string, such as "1" turning into
            // StandardDeviationCalculateType.Parse(1); anything else throws instead of returning
            // DoNothing.
            StandardDeviationCalculateType test = StandardDeviationCalculateType.Parse(int.Parse(parameter.ToString()));

            object result = Binding.DoNothing;

            // Equality goes through object.Equals, so two distinct instances match only if
            // StandardDeviationCalculateType's Equals treats them as equal.
            if (Equals(type, test))
            {
                result = true;
            }
            else
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// ConvertBack
        /// </summary>
        /// <param name="value">Value</param>
        /// <param name="targetType">TargetType</param>
        /// <param name="parameter">Parameter</param>
        /// <param name="culture">Culture</param>
        /// <returns>Object</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || !(value is bool))
                return Binding.DoNothing;

            if (parameter == null)
                return Binding.DoNothing;

            bool IsChanged = (bool)value;

            object result = Binding.DoNothing;

            // A false value comes from the button that was just unchecked; returning DoNothing for
            // it keeps that button from overwriting the value pushed by the newly checked one.
            if (IsChanged)
            {
                result = StandardDeviationCalculateType.Parse(int.Parse(parameter.ToString()));
            }
            else
            {
                result = Binding.DoNothing;
            }

            return result;
        }
    }
}
