/*
 * Maps an enum value to display text for one-way bindings. The member's DescriptionAttribute text
 * is used as a localization key looked up through LanguageHelper, and members without that
 * attribute show their plain name.
 */
using System;
using System.Text;
using System.Globalization;
using System.Windows.Data;
using System.ComponentModel;
using System.Reflection;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.ModuleBase.Converters
{
    /// <summary>
    /// 枚举类描述转换器
    /// </summary>
    public class EnumToDescriptionConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Enum myEnum = value as Enum;

            // Stays empty when anything fails. A null or non-enum value makes myEnum null, and a
            // combined flags value or an undefined number has no matching field, so fi is null.
            // Either way the exception is swallowed and "" is returned.
            string description = "";

            try
            {
                FieldInfo fi = myEnum.GetType().GetField(myEnum.ToString());
                DescriptionAttribute[] attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attributes != null && attributes.Length > 0)
                {
                    // Only the first DescriptionAttribute counts, and its text is passed to
                    // GetString as a key rather than shown directly.
                    description = LanguageHelper.Instance.GetString(attributes[0].Description);
                }
                else
                {
                    description = myEnum.ToString();
                }
            }
            catch
            { }

            return description;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
