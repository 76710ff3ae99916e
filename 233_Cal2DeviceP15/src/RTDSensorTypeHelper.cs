using System;
using Selbera.Comm.Devices.DPC2;

namespace Cal2.Device.P15
{
    /// <summary>
    /// Converts between the RTD sensor names of the software and the calibrator's RTD types, by
    /// name, as the TC types are parsed by name beside it.
    /// </summary>
    public static class RTDSensorTypeHelper
    {
        /// <summary>
        /// The calibrator's RTD type of the given sensor name; <see cref="RTDSensorType.Null"/> when
        /// the calibrator knows no type of that name (the caller then simulates plain resistance).
        /// </summary>
        public static RTDSensorType Converter(string sensorName)
        {
            RTDSensorType type;
            if (!string.IsNullOrEmpty(sensorName) && Enum.TryParse(sensorName, out type) && Enum.IsDefined(typeof(RTDSensorType), type))
            {
                return type;
            }
            return RTDSensorType.Null;
        }

        /// <summary>
        /// The sensor name of the calibrator's RTD type.
        /// </summary>
        public static string Converter(RTDSensorType type)
        {
            return type.ToString();
        }
    }
}
