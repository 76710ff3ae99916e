/*
 * Converts between a CalibrationOrderType and a bool for controls whose converter parameter names
 * one order: Asc, Desc, Asc2Desc or Desc2Asc.
 */
using System;
using System.Windows.Data;
using Cal2.DomainModel.Calibration;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Converters
{
	public class CalOrderTypeToBooleanConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			try
			{
				CalibrationOrderType display = (CalibrationOrderType)value;
				if (display == CalibrationOrderType.Asc && parameter.ToString() == "Asc")
					return true;
				if (display == CalibrationOrderType.Desc && parameter.ToString() == "Desc")
					return true;
				if (display == CalibrationOrderType.Asc2Desc && parameter.ToString() == "Asc2Desc")
					return true;
				if (display == CalibrationOrderType.Desc2Asc && parameter.ToString() == "Desc2Asc")
					return true;
				// Once the exact-match checks fail, a recognised parameter still returns true
				// whatever the value, so only an unknown parameter gives false; for example value
				// Desc with parameter Asc reaches here and returns true, while a null parameter or
				// non-enum value throws and the catch returns false.
				if (parameter.ToString()=="Asc")
					return true;
				if (parameter.ToString() == "Desc")
					return true;
				if (parameter.ToString() == "Asc2Desc")
					return true;
				if (parameter.ToString() == "Desc2Asc")
					return true;
				return false;
			}
			catch
			{
				return false;
			}

		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			try
			{
				bool display = (bool)value;
				if (display && parameter.ToString() == "Asc")
					return CalibrationOrderType.Asc;
				if (display && parameter.ToString() == "Desc")
					return CalibrationOrderType.Desc;
				if (display && parameter.ToString() == "Asc2Desc")
					return CalibrationOrderType.Asc2Desc;
				if (display && parameter.ToString() == "Desc2Asc")
					return CalibrationOrderType.Desc2Asc;
				// As in Convert, the bool does not change the outcome for a recognised parameter:
				// false with parameter Desc still returns Desc, an unknown parameter gives None,
				// and a null value fails the cast and gives None.
				if (parameter.ToString() == "Asc")
					return CalibrationOrderType.Asc;
				if (parameter.ToString() == "Desc")
					return CalibrationOrderType.Desc;
				if (parameter.ToString() == "Asc2Desc")
					return CalibrationOrderType.Asc2Desc;
				if (parameter.ToString() == "Desc2Asc")
					return CalibrationOrderType.Desc2Asc;
				return CalibrationOrderType.None;
			}
			catch
			{
				return CalibrationOrderType.None;
			}
		}
	}
}
