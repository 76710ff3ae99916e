using Selbera.ACal.Dto.Instruments.Thermohygrometers.Data;

namespace Selbera.ACal.Dto.Profiles.Thermohygrometers
{
    /// <summary>
    /// One set point of a thermohygrometer test item: a temperature and a humidity, each with its
    /// unit.
    /// </summary>
    public class ThermohygrometerTestPoint
    {
        public ThermohygrometerCalibrationPointType Type { get; set; }

        public double TemperatureSetPoint { get; set; }

        public Unit TemperatureUnit { get; set; }

        /// <summary>
        /// NaN when the point has no humidity.
        /// </summary>
        public double HumiditySetPoint { get; set; }

        public Unit HumidityUnit { get; set; }
    }
}
