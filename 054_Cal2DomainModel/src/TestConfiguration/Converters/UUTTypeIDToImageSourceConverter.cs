/*
 * Resolves a unit-type identifier to an image in the Cal2 assembly's Images folder named after
 * that identifier, falling back to the instrument image. The single-value Convert returns the path
 * as a string. The multi-value Convert returns an ImageSource and prefers an image already
 * supplied as the second binding value. Neither converter supports converting back.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

using Cal2.DomainModel.Common;

namespace Cal2.DomainModel.TestConfiguration.Converters
{
	[ValueConversion(typeof(int), typeof(string))]
	public class UUTTypeIDToImageSourceConverter : IValueConverter, IMultiValueConverter
	{

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			string url = "/Cal2;component/Images/{0}.png";
			// Null, empty text and "0" all fall back to the instrument image; a value of 12 yields
			// "/Cal2;component/Images/12.png".
			if ((null != value) && (value.ToString() != string.Empty) && !value.ToString().Equals("0"))
			{
				return string.Format(url, value.ToString());
			}
			else
			{
				return string.Format(url, "instrument");
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// The first value may be a string, a boxed int, null or still unresolved.
			string typeId = ((null == values[0]) || (values[0] == DependencyProperty.UnsetValue)) ? null : values[0].ToString();

			ImageSource defaultImage = null;

			// A second binding value that is an ImageSource wins over the identifier. A null or
			// unset value falls through to building the image from the path.
			if ((null != values) && (values.Length >= 2))
			{
				defaultImage = values[1] as ImageSource;
				if (null != defaultImage)
				{
					return defaultImage;
				}
			}

			string url = "/Cal2;component/Images/{0}.png";
			if ((null != typeId) && (typeId.ToString() != string.Empty) && !typeId.ToString().Equals("0"))
			{
				url = string.Format(url, typeId.ToString());
				defaultImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(url, UriKind.Relative));
				return defaultImage;
			}
			else
			{
				url = string.Format(url, "instrument");
				defaultImage = new System.Windows.Media.Imaging.BitmapImage(new Uri(url, UriKind.Relative));
				return defaultImage;
			}
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
