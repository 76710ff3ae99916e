/*
 * Turns a boolean binding value into one of two texts, localized yes and no by default, and can be
 * written directly in XAML as a markup extension that gives each use its own copy carrying the
 * configured texts.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.CalCertificates.Converter
{
    [ValueConversion(typeof(bool), typeof(string))]
    public class BooleanToStringConverter : MarkupExtension, IValueConverter
    {
        #region Constructor

        /// <summary>
        /// The defaults are read once per instance, so any texts set in XAML afterwards replace
        /// them.
        /// </summary>
        public BooleanToStringConverter()
        {
            TrueTreatment = LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES");
            FalseTreatment = LanguageHelper.Instance.GetString("LANG_UICOMMAND_NO");
        }

        #endregion

        public string TrueTreatment { get; set; }

        public string FalseTreatment { get; set; }

        #region IValueConverter Implement

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool boxing = false;
            // Null or non-boolean values fall through to the false text.
            if (value != null && value is bool)
            {
                boxing = (bool)value;
            }
            return boxing ? TrueTreatment : FalseTreatment;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return new BooleanToStringConverter { TrueTreatment = TrueTreatment, FalseTreatment = FalseTreatment };
        }

        #endregion
    }
}
