/*
 * Maps a collection of pressure ranges to a boxed bool for XAML. It returns true only for an
 * ObservableCollection<PressureRange> with more than one element, and false for null, any other
 * type, or zero or one ranges.
 */
using System;
using System.Windows.Data;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Common;
using Cal2.MetrologyBase;

namespace Cal2.Wpf.Modules.DigitalPressureGaugeTestProgram.Converters
{
    //若多量程，顯示量程
    public class ListCountToVisibilityConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null && value is ObservableCollection<PressureRange>)
            {
                ObservableCollection<PressureRange> list = value as ObservableCollection<PressureRange>;
                // For example, two ranges give true and a single range gives false.
                if (list.Count > 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
                return false;
        }
        /// <summary>
        /// Conversion is one-way; binding back to the source throws NotSupportedException.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
