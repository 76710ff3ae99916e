/*
 * Turns a solution run status into a WPF Visibility: the bound element is hidden while a run is
 * being set up, active or stopping, and shown otherwise. Conversion works one way only.
 */
using System;
using Cal2.Wpf.Modules.ThermohygrometerCalBase.Domain;
using System.Windows.Data;
using System.Windows;

namespace Cal2.Wpf.Modules.ThermohygrometerCalBase.Converters
{
    public class StatusToVisibilityConverter : IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value casts to null here and compares unequal to every listed status, so it
            // gives Visible.
            SolutionRunningStatusType status = (SolutionRunningStatusType)value;
            // The comparison uses the type's overloaded == on ID, so any instance with ID 20, 30,
            // 40, 50 or 60 hides the element. NotStarted, Stopped and Finished fall through to
            // Visible.
            if (status == SolutionRunningStatusType.Initializing ||
                status == SolutionRunningStatusType.Running ||
                status == SolutionRunningStatusType.Stabilizing ||
                status == SolutionRunningStatusType.CollectingData ||
                status == SolutionRunningStatusType.Stopping)
            {
                return Visibility.Collapsed;
            }else
                return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
