/*
 * Turns a pass/fail boolean into a localized status label for display. Only true gets the PASS
 * text, and everything else gets the UNPASS text. ConvertBack ignores its input and returns true.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Data;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Device.Base;

namespace Cal2.DomainModel.TestConfiguration.Converters
{
    public class BooleanToQualifiedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNPASS");
            try
            {
                if ((bool)value)
                    return LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
                return LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNPASS");
            }
            catch
            {
                // A value that is not a boolean makes the cast above throw and ends up here, so it
                // is also shown as UNPASS.
                return LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNPASS");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
