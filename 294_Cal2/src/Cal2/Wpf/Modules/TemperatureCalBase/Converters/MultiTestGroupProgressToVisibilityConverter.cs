/*
 * Decides the visibility of one of four panels named by the converter parameter (OneWay1, OneWay2,
 * Symmetric1, Symmetric2) from a division method, a numeric index and an optional bool; an index
 * below 2 belongs to the first panel of a pair and 2 or more to the second.
 */
using System;
using System.Windows.Data;
using System.Windows;
using Cal2.DomainModel.Calibration.CalibrationPoint;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Converters
{
	public class MultiTestGroupProgressToVisibilityConverter : IMultiValueConverter
	{
		#region IMultiValueConverter Members

		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (values.Length < 2)
				return Visibility.Collapsed;
			int index = 0;
			if (values[0] is CalibrationPointDivisionMethod && int.TryParse(values[1].ToString(),out index))
			{
				CalibrationPointDivisionMethod method = (CalibrationPointDivisionMethod)values[0];
				// A true third value overrides the method, so Symmetric panels are used even for
				// OneWay; for example index 3 with parameter Symmetric2 gives Visible, while
				// OneWay2 gives Collapsed.
				if (values.Length == 3 && values[2] is bool && (bool)values[2])
				{
					if (parameter.ToString() == "Symmetric1" && index < 2)
						return Visibility.Visible;
					else if (parameter.ToString() == "Symmetric2" && index >= 2)
						return Visibility.Visible;
					else
						return Visibility.Collapsed;
				}
					
				if (index < 2)
				{
					if (method == CalibrationPointDivisionMethod.OneWay && parameter.ToString()=="OneWay1")
						return Visibility.Visible;
					else if (method == CalibrationPointDivisionMethod.Symmetric && parameter.ToString() == "Symmetric1")
						return Visibility.Visible;
					else
						return Visibility.Collapsed;
				}
				else
				{
					if (method == CalibrationPointDivisionMethod.OneWay && parameter.ToString() == "OneWay2")
						return Visibility.Visible;
					else if (method == CalibrationPointDivisionMethod.Symmetric && parameter.ToString() == "Symmetric2")
						return Visibility.Visible;
					else
						return Visibility.Collapsed;
				}
			}
			// Reached when the first value is not the enum or the second does not parse as an int.
			return Visibility.Collapsed;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		#endregion
	}
}
