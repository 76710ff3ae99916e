/*
 * Converts a SensorType into display text for WPF bindings, in one direction only; ConvertBack
 * throws NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Selbera.Comm.Devices.ATC.Data;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.ATCTaskImportAssistant
{
    public class SensorTypeConverter:IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-SensorType value throws at this cast. Thermistor and TypeK get fixed
            // labels, and any other member shows its enum name.
            var sensorType = (SensorType)value;
            if (sensorType == SensorType.Thermistor)
                return "SPRT";
            if (sensorType == SensorType.TypeK)
                return "CVD";
            return sensorType.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
