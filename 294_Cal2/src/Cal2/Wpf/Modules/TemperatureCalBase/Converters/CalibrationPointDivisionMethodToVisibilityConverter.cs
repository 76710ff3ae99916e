/*
 * Shows an element only when the bound CalibrationPointDivisionMethod matches the method named by
 * the converter parameter, OneWay or Symmetric; back conversion always yields null.
 */
using System;
using System.Windows.Data;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using System.Windows;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Converters
{
	public class CalibrationPointDivisionMethodToVisibilityConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			try
			{
				CalibrationPointDivisionMethod display = (CalibrationPointDivisionMethod)value;
				if (display == CalibrationPointDivisionMethod.OneWay && parameter.ToString() == "OneWay")
					return Visibility.Visible;
				if (display == CalibrationPointDivisionMethod.Symmetric && parameter.ToString() == "Symmetric")
					return Visibility.Visible;
				return Visibility.Collapsed;
			}
			catch
			{
				// Reached when the value is not the enum, such as null, or when ToString is called
				// on a null parameter; an element marked OneWay then stays visible as the
				// fallback.
				if (parameter != null && parameter.ToString() == "OneWay")
					return Visibility.Visible;
				return Visibility.Collapsed;
			}

		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return null;
		}
	}
}
