/*
 * Resolves the image path for a calibration record. values[0] must be a CalibrationRecord and
 * values[1] the image file ID, taken through ToString. Unset inputs give UnsetValue. Fewer than
 * two values, any null value, or a first value that is not a record give an empty string.
 */
using Cal2.DomainModel.Calibration;
using Cal2.Wpf.Business.Base.InstrumentRecognizer;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Cal2.Wpf.Business.Converters
{
    /// <summary>
    /// 获取当前记录的图片文件路径
    /// </summary>
    [ValueConversion(typeof(string), typeof(string))]
    public class RecordAndImageFileIDToFilePathConverter : IMultiValueConverter
    {
        public Object Convert(Object[] values, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            if (values.Any(x => x == DependencyProperty.UnsetValue))
            {
                return DependencyProperty.UnsetValue;
            }
            CalibrationRecord record = default(CalibrationRecord);
            // Every value must be non-null, including any beyond the second, which are otherwise
            // ignored.
            if (values != null && values.Length > 1 && values.All(val => val != null) && (record = values[0] as CalibrationRecord) != null)
            {
                return ImageOfReading.GetImagePath(record, values[1].ToString());
            }
            return string.Empty;
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

    }
}
