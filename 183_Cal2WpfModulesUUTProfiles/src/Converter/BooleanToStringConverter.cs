/*
 * Turns a bool into one of two configurable strings, which default to localized yes and no texts,
 * and can be written directly in XAML as a markup extension. ProvideValue gives each XAML use its
 * own converter instance carrying the texts set on the extension. Convert returns the false text
 * for null or non-bool values.
 */
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Cal2.Wpf.Modules.UUTProfiles.Converter
{
    [ValueConversion(typeof(bool), typeof(string))]
    public class BooleanToStringConverter : MarkupExtension, IValueConverter
    {
        public string TrueTreatment { get; set; }
        public string FalseTreatment { get; set; }

        public BooleanToStringConverter()
            : base()
        {
            TrueTreatment = LanguageHelper.Instance.GetString("LANG_UICOMMAND_YES");
            FalseTreatment = LanguageHelper.Instance.GetString("LANG_UICOMMAND_NO");
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only string targets are accepted, so binding this converter to any other target type
            // throws.
            if (targetType != typeof(string))
                throw new ArgumentException("BoolToStringConverter used inappropriately.");

            bool result = false;
            if (value != null && value is bool)
            {
                result = (bool)value;
            }

            return result ? TrueTreatment : FalseTreatment;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The new instance's constructor first sets the localized defaults, and the object
        /// initializer then replaces them with this extension's TrueTreatment and FalseTreatment,
        /// so texts set in XAML win over the defaults.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return new BooleanToStringConverter()
            {
                TrueTreatment = this.TrueTreatment,
                FalseTreatment = this.FalseTreatment
            };
        }

    }
}
