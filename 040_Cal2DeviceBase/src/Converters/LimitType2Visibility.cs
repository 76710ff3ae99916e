/*
 * Turns a TemperatureReferenceFeature value into a WPF Visibility for bindings. Both converters
 * first parse value.ToString() back into the enum, so they accept the enum itself, its name or its
 * number. If parsing fails, they return Collapsed. The first shows an element only when the value
 * is exactly ExternalReferenceTemperatureSensor; the second matches the value against a keyword
 * passed as the converter parameter. Neither converts back, so bindings using them must be
 * one-way.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Cal2.Device.Base.Converters
{
    /// <summary>
    /// 基准温度计外部参考温度传感器特性转换为Visibility类型转换器。
    /// </summary>
    public class TemperatureReferenceFeatureToExtVisibility : IValueConverter
    {
        /// <summary>
        /// 转换为UI控件可调用的属性。
        /// </summary>
        /// <param name="value">基准温度计特性</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns>可见性</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            TemperatureReferenceFeature manufactures = TemperatureReferenceFeature.None;
            // A null value throws from ToString before TryParse runs; a string that is neither a
            // member name nor a number ends here with Collapsed.
            if (!Enum.TryParse(value.ToString(), out manufactures))
                return Visibility.Collapsed;

            // This is equality, not HasFlag, so a value that also carries any other flag does not
            // match and gives Collapsed.
            if (manufactures == TemperatureReferenceFeature.ExternalReferenceTemperatureSensor)
            {
                return Visibility.Visible;
            }
            else
            {
                return Visibility.Collapsed; 
            }

        }

        /// <summary>
        /// 转换为属性
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    ///基准温度计温度条件转换为可见性
    /// </summary>
    public class TemperatureReferenceFeatureToVisibility : IValueConverter
    {
        /// <summary>
        /// 转换为UI控件可调用的属性。 温度规格
        /// </summary>
        /// <param name="value">基准温度计特性</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns>可见性</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            TemperatureReferenceFeature feature = TemperatureReferenceFeature.None;
            if (!Enum.TryParse(value.ToString(), out feature))
                return Visibility.Collapsed;

            // The parameter is lower-cased before comparing, so "Auto" and "AUTO" both work, and a
            // null parameter throws. Checks run in order and the first hit wins: a value with the
            // GeneralTemperatureSensor flag and parameter "general" gives Visible, while the same
            // value with "gauge" gives Collapsed unless TemperatureGauge is also set.
            if (feature.HasFlag(TemperatureReferenceFeature.ExternalReferenceTemperatureSensor) && parameter.ToString().ToLower().Equals("auto"))
            {
                return Visibility.Visible;
            }
            else if (feature.HasFlag(TemperatureReferenceFeature.GeneralTemperatureSensor) && parameter.ToString().ToLower().Equals("general"))
            {
                return Visibility.Visible;
            }
            else if (feature.HasFlag(TemperatureReferenceFeature.TemperatureGauge) && parameter.ToString().ToLower().Equals("gauge"))
            {
                return Visibility.Visible;
            }
            else if ((feature == TemperatureReferenceFeature.None) && parameter.ToString().ToLower().Equals("none"))
            {
                // None is tested with equality because HasFlag with a zero flag is true for every
                // value; this way "none" shows the element only when no feature is set.
                return Visibility.Visible;
            }
            else
                return Visibility.Collapsed;

        }

        /// <summary>
        /// 转换为属性
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
