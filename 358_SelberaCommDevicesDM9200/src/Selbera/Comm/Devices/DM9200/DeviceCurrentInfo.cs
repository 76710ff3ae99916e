using Selbera.Domain.Thermology;

namespace Selbera.Comm.Devices.DM9200
{
    /// <summary>
    /// The current reading of the DM9200: temperature, relative humidity and dew point.
    /// </summary>
    public class DeviceCurrentInfo
    {
        /// <summary>
        /// Gets or sets the current (dry bulb) temperature.
        /// </summary>
        public Temperature CurrentTemperature { get; set; }

        /// <summary>
        /// Gets or sets the dew point temperature.
        /// </summary>
        public Temperature DewPointTemperature { get; set; }

        /// <summary>
        /// Gets or sets the relative humidity.
        /// </summary>
        public Humidity RelativeHumidity { get; set; }
    }
}
