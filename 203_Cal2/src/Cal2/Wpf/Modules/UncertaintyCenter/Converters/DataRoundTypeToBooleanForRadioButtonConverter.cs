/*
 * Binds a group of radio buttons to one DataRoundType value. Each button passes an integer as its
 * converter parameter. Convert checks the button whose parameter parses to the bound value, and
 * ConvertBack writes that parsed value back when a button is checked. Both directions return
 * Binding.DoNothing for a null parameter or input of the wrong type, which leaves the other side
 * of the binding unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Cal2.DomainModel.Uncertainty.Components;

namespace Cal2.Wpf.Modules.UncertaintyCenter.Converters
{
    /// <summary>
    /// Convert DataRoundType to Boolean
    /// </summary>
    public class DataRoundTypeToBooleanForRadioButtonConverter : IValueConverter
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
            DataRoundType type = value as DataRoundType;

            if (type == null)
                return Binding.DoNothing;

            if (parameter == null)
                return Binding.DoNothing;

            // The parameter must be an integer string, since int.Parse throws otherwise; for
            // example, ConverterParameter=2 is compared with DataRoundType.Parse(2).
            DataRoundType test = DataRoundType.Parse(int.Parse(parameter.ToString()));

            object result = Binding.DoNothing;

            // The static object.Equals returns true for the same reference and otherwise defers to
            // DataRoundType's own Equals, so the match depends on how that type compares values.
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
            
            // An unchecked button returns Binding.DoNothing, so when checking one button unchecks
            // another, only the checked button's value reaches the source.
            if (IsChanged)
            {
                result = DataRoundType.Parse(int.Parse(parameter.ToString()));
            }
            else
            {
                result = Binding.DoNothing;
            }

            return result;
        }
    }
}
