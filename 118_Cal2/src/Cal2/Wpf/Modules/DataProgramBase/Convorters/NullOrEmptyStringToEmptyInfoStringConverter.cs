/*
 * Shows a localized placeholder text in place of a null or empty string, and turns that
 * placeholder back into an empty string when converting back.
 */
using System;
using System.Text;
using System.Windows.Data;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.DataProgramBase.Convorters
{
    public class NullOrEmptyStringToEmptyInfoStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A non-string value makes the cast throw, and the catch returns the same placeholder
            // used for null or empty input.
            try
            {
                string s = (string)value;
                if (string.IsNullOrEmpty(s))
                    return LanguageHelper.Instance.GetString("LANG_DOMAIN_SWITCHSTATUS_UNKNOWN");
                return s;
            }
            catch
            {
                return LanguageHelper.Instance.GetString("LANG_DOMAIN_SWITCHSTATUS_UNKNOWN");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value makes s.Equals throw, so the catch turns null into an empty string too.
            // A non-string value ends the same way through the failed cast.
            try
            {
                string s = (string)value;
                if (s.Equals(LanguageHelper.Instance.GetString("LANG_DOMAIN_SWITCHSTATUS_UNKNOWN")))
                    return string.Empty;
                return s;
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
