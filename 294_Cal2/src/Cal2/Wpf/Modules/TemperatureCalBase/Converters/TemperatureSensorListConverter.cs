/*
 * Narrows a LabDevice list to the references suited to the UUTType passed as converter parameter:
 * RTD references for thermostatic baths, TC references for calibration furnaces; an empty list,
 * missing type, other type or exception returns the input unchanged.
 */
using System;
using System.Linq;
using System.Windows.Data;
using Cal2.DomainModel.TestConfiguration;
using System.Collections.ObjectModel;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.TemperatureCalBase.Converters
{
	public class TemperatureSensorListConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			try
			{
				var list = value as ObservableCollection<LabDevice>;
				if (list == null || list.Count == 0)
					return value;
				var type = parameter as UUTType;
				if (type == null)
					return value;
				if (type.UUTTypeID == UUTTypeConstant.T_THERMOSTATIC_BATH)
					return new ObservableCollection<LabDevice>(list.Where(t=>t.IsRTDReference()));
				if (type.UUTTypeID == UUTTypeConstant.T_CALIBRATION_FURNACE)
					return new ObservableCollection<LabDevice>(list.Where(t => t.IsTCReference()));
				else
					return value;
			}
			catch
			{

			}
			return value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return null;
		}
	}
}
