/*
 * Loads the image for a calibration record, with values[0] a CalibrationRecord and values[1] the
 * file ID. Unset inputs give UnsetValue. Fewer than two values, any null value, or a first value
 * that is not a record give null instead of an image.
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
    [ValueConversion(typeof(string), typeof(System.Windows.Media.Imaging.BitmapImage))]
    public class RecordAndImageFileIDToImageSourceConverter : IMultiValueConverter
    {
        public Object Convert(Object[] values, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            if (values.Any(x => x == DependencyProperty.UnsetValue))
            {
                return DependencyProperty.UnsetValue;
            }
            CalibrationRecord record = default(CalibrationRecord);
            if (values != null && values.Length > 1 && values.All(val => val != null) && (record = values[0] as CalibrationRecord) != null)
            {
                string media;
                // The media out value from GetImage is discarded; only the image is returned.
                return ImageOfReading.GetImage(record, values[1].ToString(), out media);
            }
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
