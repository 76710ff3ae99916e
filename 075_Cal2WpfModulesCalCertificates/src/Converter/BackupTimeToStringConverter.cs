/*
 * Formats a nullable date for display in a binding, showing either the date only or the full date
 * and time depending on a global setting.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.Wpf.Modules.CalCertificates.Converter
{
    [ValueConversion(typeof(DateTime), typeof(string))]
    public class BackupTimeToStringConverter : IValueConverter
    {
        #region Implement of IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo info)
        {
            var dt = value as DateTime?;
            // Anything that is not a DateTime, including null, becomes an empty string; both
            // formats use the current thread culture rather than the info argument.
            if (dt == null)
                return string.Empty;
            return GlobalParam.Instance.IsBackupTimeOnlyDisplayDate ? dt.Value.ToShortDateString() : dt.Value.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo info)
        {
            return null;
        }

        #endregion
    }
}
