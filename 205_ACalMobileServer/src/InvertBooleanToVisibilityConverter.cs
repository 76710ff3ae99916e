/*
 * Maps a bound bool to Visibility in inverted form, so an element shows only while the flag is
 * false, and maps Visibility back to a bool. Both directions treat unexpected input as false.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace ACalMobileServer
{
    /// <summary>
    /// 布尔类型到可见性类型的转换器。转换规则是将布尔值取反后转换为Visibility枚举值。
    /// 例如：true转换为Visibility.Collapsed，false转换为Visibility.Visible。
    /// </summary>
    [Localizability(LocalizationCategory.NeverLocalize)]
    public sealed class InvertBooleanToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// 将布尔值转换为可见性类型，true对应Collapsed(隐藏)，false对应Visible(可见)。
        /// </summary>
        /// <param name="value">要转换的布尔值</param>
        /// <param name="targetType">目标类型，应始终为Visibility枚举</param>
        /// <param name="parameter">转换参数，此转换器中未使用</param>
        /// <param name="culture">区域性信息，此转换器忽略区域性特定的转换</param>
        /// <returns>转换后的Visibility值</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Starting from false means null or a non-bool value is treated as false and so
            // produces Visible.
            bool convertValue = false;

            if (value is bool)
            {
                convertValue = (bool)value;
            }

            // Collapsed rather than Hidden, so a true value also removes the element from layout;
            // e.g. true gives Collapsed, false gives Visible.
            return convertValue ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// 将可见性值转换回布尔值。
        /// </summary>
        /// <param name="value">要转换的Visibility值</param>
        /// <param name="targetType">目标类型，应为bool</param>
        /// <param name="parameter">转换参数，此转换器中未使用</param>
        /// <param name="culture">区域性信息，此转换器忽略区域性特定的转换</param>
        /// <returns>转换后的布尔值</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Hidden and Collapsed both give false here; only Visible gives true.
            if (value is Visibility)
            {
                // 反向转换：只有当可见性为可见时返回true
                return (Visibility)value == Visibility.Visible;
            }
            // Null or any non-Visibility value also gives false.
            return false;
        }
    }
}
