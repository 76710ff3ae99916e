/*
 * Turns a bound boolean into one of two display strings, which start as the localized yes/no texts
 * read from LanguageHelper and can be overridden through TrueTreatment and FalseTreatment. Because
 * the class is also a MarkupExtension, XAML can create it inline, and ProvideValue hands back a
 * separate instance that carries the texts currently set.
 */
using System;
using System.Windows.Data;
using System.Windows.Markup;
using System.Text;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.ModuleBase.Converters
{
    /// <summary>
    ///     Convert a boolean to a localized yes/no string.
    /// </summary>
    [ValueConversion(typeof(Boolean), typeof(String))]
    public class BooleanToYesNoConverter : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// True转换
        /// </summary>
        public string TrueTreatment { get; set; }

        /// <summary>
        /// False转换
        /// </summary>
        public string FalseTreatment { get; set; }

        public BooleanToYesNoConverter()
        {
            TrueTreatment = LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES");
            FalseTreatment = LanguageHelper.Instance.GetString("LANG_UICOMMAND_NO");
        }

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool valueToConvert = false;
            // A null value, or any value that is not a boolean, falls through as false and shows
            // FalseTreatment instead of throwing.
            if ((value != null) && (value is Boolean))
            {
                valueToConvert = (Boolean)value;
            }
            return valueToConvert ? TrueTreatment : FalseTreatment;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
                                  System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Each XAML use gets its own instance. The new instance's constructor first reads the
            // localized defaults, and the copied texts then replace them, so values set in markup
            // carry over.
            BooleanToYesNoConverter myCloneOfMe = new BooleanToYesNoConverter();
            myCloneOfMe.TrueTreatment = TrueTreatment;
            myCloneOfMe.FalseTreatment = FalseTreatment;
            return myCloneOfMe;
        }
    }

}
