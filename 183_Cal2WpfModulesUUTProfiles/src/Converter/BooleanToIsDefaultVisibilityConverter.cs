/*
 * Converts a bool into display text for a one-way binding: true gives the localized yes string,
 * and false, null or any non-bool value gives an empty string.
 */
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Text;
using System.Windows.Data;

namespace Cal2.Wpf.Modules.UUTProfiles.Converter
{
    [ValueConversion(typeof(bool), typeof(string))]
    public class BooleanToIsDefaultVisibilityConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool result = false;
            if (value != null && value is bool)
            {
                result = (bool)value;
            }

            return result ? LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES") : "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Converting back is not supported, so any binding that uses this converter must be
            // one-way.
            throw new NotSupportedException();
        }
    }
}
