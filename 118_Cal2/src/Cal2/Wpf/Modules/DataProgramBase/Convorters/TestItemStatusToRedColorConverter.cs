/*
 * Maps a test item status to a color name: UnPass gives "Red", and everything else, including null
 * or a non-status value, gives "Black". ConvertBack reverses this loosely. "Red" gives UnPass and
 * any other text gives Pass, while a null value throws inside the try and yields InCalibration.
 */
using System;
using System.Windows.Data;
using Cal2.MetrologyBase;

namespace Cal2.Wpf.Modules.DataProgramBase.Convorters
{
	public class TestItemStatusToRedColorConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (value == null)
				return "Black";
			try
			{
				CalibrationRecordTestItemStatus status = (CalibrationRecordTestItemStatus)value;
				if (status == CalibrationRecordTestItemStatus.UnPass)
					return "Red";
				else
					return "Black";
			}
			catch
			{
				return "Black";
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			try
			{
				string color = value.ToString();
				if (color == "Red")
					return CalibrationRecordTestItemStatus.UnPass;
				else
					return CalibrationRecordTestItemStatus.Pass;
			}
			catch
			{
				return CalibrationRecordTestItemStatus.InCalibration;
			}
		}
	}
}
