/*
 * Decides whether an item starts expanded. Only a Pass status collapses it; null, any other status
 * and any value that is not a status all give true. ConvertBack returns Binding.DoNothing, so the
 * binding works one way only.
 */
using System;
using System.Windows.Data;
using Cal2.MetrologyBase;

namespace Cal2.Wpf.Modules.DataProgramBase.Convorters
{
	public class TestItemStatusToExpandedConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (value == null)
				return true;
			try
			{
				CalibrationRecordTestItemStatus status = (CalibrationRecordTestItemStatus)value;
				if (status == CalibrationRecordTestItemStatus.Pass)
					return false;
				else
					return true;
			}
			catch
			{
				return true;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return Binding.DoNothing;
		}
	}
}
