/*
 * Converts between a bound text value and a localized unknown-status placeholder. Null or empty
 * text is shown as the placeholder, and writing the placeholder back yields an empty string. Any
 * other text passes through unchanged in both directions.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.DataCenter.Convorters
{
    /// <summary>
    /// 空字符串转换为未知信息字符串的转换器。
    /// </summary>
    class NullOrEmptyStringToEmptyInfoStringConverter
        : IValueConverter
    {
        /// <summary>
        /// 转换方法。
        /// </summary>
        /// <param name="value">值。</param>
        /// <param name="targetType">类型。</param>
        /// <param name="parameter">参数。</param>
        /// <param name="culture">区域。</param>
        /// <returns>转化后的结果。</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // A non-string value makes this cast throw, and the catch turns that into the
                // placeholder. A null value casts without error and is caught by the empty check.
                String i_Name = (String)value;

                if (string.IsNullOrEmpty(i_Name))
                {
                    return LanguageHelper.Instance.GetString("LANG_DOMAIN_SWITCHSTATUS_UNKNOWN");
                }
                else
                {
                    return i_Name;
                }
            }
            catch
            {
                // Any cast failure still gives the user the placeholder rather than an empty
                // display.
                return LanguageHelper.Instance.GetString("LANG_DOMAIN_SWITCHSTATUS_UNKNOWN");
            }
        }

        /// <summary>
        /// 转换回方法。
        /// </summary>
        /// <param name="value">值。</param>
        /// <param name="targetType">类型。</param>
        /// <param name="parameter">参数。</param>
        /// <param name="culture">区域。</param>
        /// <returns>转换后的数值。</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                String tempvalue = (String)value;
                // Only text exactly equal to the placeholder for the current language maps back to
                // empty. Null skips the comparison and is returned as null.
                if (tempvalue != null && tempvalue.Equals(LanguageHelper.Instance.GetString("LANG_DOMAIN_SWITCHSTATUS_UNKNOWN")))
                {
                    return string.Empty;
                }
                else
                {
                    return tempvalue;
                }
            }
            catch
            {
                // A non-string value lands here and is written back as an empty string.
                return string.Empty;
            }
        }
    }
}
