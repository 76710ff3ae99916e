/*
 * Holds one snapshot of the dew-point instrument's state, filled from a single block read of its
 * registers. It carries the serial number, the dew point and current temperature in the
 * instrument's unit, the relative humidity and the operating mode.
 */
using Selbera.Domain.Thermology;

namespace Selbera.Comm.Devices.Michell
{
    public class DeviceCurrentStatusInfo
    {
        public uint InstrumentSerial
        {
            get;
            set;
        }

        public Temperature DewPointTemperature
        {
            get;
            set;
        }

        public Temperature CurrentTemperature
        {
            get;
            set;
        }

        /// <summary>
        /// 相对湿度
        /// </summary>
        public Humidity RelativeHumidity
        {
            get;
            set;
        }

        public OperatingMode CurrentOperatingMode
        {
            get;
            set;
        }
    }

    
}
