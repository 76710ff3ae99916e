/*
 * Formats a bound nullable DateTime for display: when
 * GlobalParam.Instance.IsBackupTimeOnlyDisplayDate is set it shows only the short date, otherwise
 * the full date and time. ConvertBack always returns null.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Cal2.DomainModel.TestConfiguration;

namespace Cal2.Wpf.Modules.DataCenter
{
    [ValueConversion(typeof(DateTime), typeof(string))]
    public class BackupTimeToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo info)
        {
            // A null value or any value that is not a DateTime yields no value here, so it
            // displays as an empty string.
            var date = value as DateTime?;
            if (date.HasValue)
            {
                return GlobalParam.Instance.IsBackupTimeOnlyDisplayDate ? date.Value.ToShortDateString() : date.Value.ToString();
            }
            else
            {
                return string.Empty;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo info)
        {
            return null;
        }
    }
}
