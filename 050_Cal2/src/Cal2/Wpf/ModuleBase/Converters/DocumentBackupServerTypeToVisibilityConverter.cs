/*
 * Shows an element only when the bound backup server type's TypeID equals the integer given as the
 * converter parameter, and collapses it in every other case.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows;

namespace Cal2.Wpf.ModuleBase.Converters
{
    /// <summary>
    /// 文档服务器备份类型到可见性的转换器
    /// </summary>
    public class DocumentBackupServerTypeToVisibilityConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // A null parameter or a non-numeric parameter gives Collapsed. So does a null or
                // wrong-typed value, because the cast or the TypeID read throws and the catch
                // swallows it. For example, parameter "2" shows the element only for a type whose
                // TypeID is 2.
                if (parameter == null) return Visibility.Collapsed;

                Configuration.DocumentBackupServerType type = (Configuration.DocumentBackupServerType)value;

                int index = 0;
                if (!int.TryParse(parameter.ToString(), out index))
                {
                    return Visibility.Collapsed;
                }

                return type.TypeID == index ? Visibility.Visible : Visibility.Collapsed;
            }
            catch
            { }

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
