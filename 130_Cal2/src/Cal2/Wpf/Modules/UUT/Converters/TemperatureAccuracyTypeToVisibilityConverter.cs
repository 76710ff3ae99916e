/*
 * Turns a temperature accuracy type into Visible or Collapsed for WPF bindings. Each panel passes
 * its own name as the converter parameter, so it shows only when the bound type matches that name.
 * Conversion runs one way, and any input that does not match collapses.
 */
using System;
using System.Windows.Data;
using System.Windows;
using Cal2.DomainModel.Temperatures;

namespace Cal2.Wpf.Modules.UUT.Converters
{
    /// <summary>
    /// 校准参数准确度类型 到 可见性的 转换；
    /// </summary>
    public class TemperatureAccuracyTypeToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            TemperatureAccuracyType type;
            // The cast unboxes the bound value. A null or a boxed value of another type throws,
            // and the catch maps it to Unknow, so the method returns Collapsed instead of failing
            // the binding.
            try
            {
                type = (TemperatureAccuracyType)value;
            }
            catch
            {
                type = TemperatureAccuracyType.Unknow;
            }
            // An unknown type, or a missing or empty parameter, skips every match and falls
            // through to Collapsed.
            if( !type.IsUnknown() && parameter != null && !String.IsNullOrEmpty( parameter.ToString()) ){
                // Parameter matching is exact and case-sensitive. For example, FullSpan with
                // "fullspan" gives Visible, while FullSpan with "FullSpan" or with "level" gives
                // Collapsed.
                if (type == TemperatureAccuracyType.ACalLevel && parameter.ToString().Equals("level"))
                {
                    return Visibility.Visible;
                }
                else if( type == TemperatureAccuracyType.FullSpan && parameter.ToString().Equals("fullspan")){
                    return Visibility.Visible;
                }
                else if (type == TemperatureAccuracyType.FixedValue && parameter.ToString().Equals("fixedValue"))
                {
                    return Visibility.Visible;
                }
                else if (type == TemperatureAccuracyType.Deadband && parameter.ToString().Equals("deadband"))
                {
                    return Visibility.Visible;
                }
                else if (type == TemperatureAccuracyType.Range && parameter.ToString().Equals("range"))
                {
                    return Visibility.Visible;
                }
                else if (type == TemperatureAccuracyType.Custom && parameter.ToString().Equals("custom"))
                {
                    return Visibility.Visible;
                }
                else if (type == TemperatureAccuracyType.RegularLevel && parameter.ToString().Equals("regular"))
                {
                    return Visibility.Visible;
                }
            }
            // Reached by any enum member not listed above, or by a type paired with another
            // member's parameter name.
            return Visibility.Collapsed;
        }

        /// <summary>
        /// Converting back is not supported, so bindings that use this converter must be one-way.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
