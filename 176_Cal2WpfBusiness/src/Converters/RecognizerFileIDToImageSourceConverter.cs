/*
 * Works like the file-path converter, joining all values but the last into a folder and treating
 * the last as the file ID. It then returns the image from ImageOfReading.GetImage instead of a
 * path. Unset inputs give UnsetValue, and a null file ID gives null.
 */
using Cal2.Wpf.Business.Base.InstrumentRecognizer;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Cal2.Wpf.Business.Converters
{
    /// <summary>
    /// 图片识别记录ID转换器
    /// </summary>
     [ValueConversion(typeof(string), typeof(System.Windows.Media.Imaging.BitmapImage))]
    public class RecognizerFileIDToImageSourceConverter : IMultiValueConverter
    {
        public Object Convert(Object[] values, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            if (values.Any(x => x == DependencyProperty.UnsetValue))
            {
                return DependencyProperty.UnsetValue;
            }
            if (values == null || values.Length == 0 || values[values.Length - 1] == null)
                return null;
            string FinderPath=string.Empty;
            //取目录路径
            if (values[0] != null)
            {
                FinderPath = values[0].ToString();
            }
            // Example: ["root", "A", "id"] loads image "id" from folder root\A, while a null
            // middle value is skipped.
            if (values.Length > 2)
            {
                for (int i = 1; i < values.Length - 1; i++)
                {
                    if (values[i] != null)
                    {
                        FinderPath = Path.Combine(FinderPath,values[i].ToString());
                    }
                }
            }
            string media;
            // The media string returned by GetImage is not used here.
            return ImageOfReading.GetImage(FinderPath, values[values.Length - 1].ToString(), out media);
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
