/*
 * Resolves an image file path. All values except the last are joined into a folder, and the last
 * value is the file ID passed with that folder to ImageOfReading.GetImagePath. While any binding
 * is unset the result is UnsetValue, and a null file ID gives null.
 */
using System;
using System.Windows.Data;
using System.Linq;
using System.Windows;
using Cal2.Wpf.Business.Base.InstrumentRecognizer;
using System.IO;

namespace Cal2.Wpf.Business.Converters
{
    /// <summary>
    /// 图片识别记录ID转换器
    /// </summary>
     [ValueConversion(typeof(string), typeof(string))]
    public class RecognizerFileIDToFilePathConverter : IMultiValueConverter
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
            // Middle values are joined as subfolders, skipping nulls. Example: ["root", "A", null,
            // "B", "id"] gives the folder root\A\B and the file ID "id". With only two values the
            // folder is values[0] alone.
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
            return ImageOfReading.GetImagePath(FinderPath, values[values.Length - 1].ToString());
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
