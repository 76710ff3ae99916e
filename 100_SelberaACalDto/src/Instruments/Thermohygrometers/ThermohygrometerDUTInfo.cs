/*
 * Holds the fields shared by thermohygrometer records, kept per channel, so temperature and
 * humidity each have their own measure range, accuracy and digits value.
 */
using Selbera.ACal.Dto.Data;

namespace Selbera.ACal.Dto.Instruments.Thermohygrometers
{
    /// <summary>
    /// 温湿度仪表信息
    /// </summary>
    public abstract class ThermohygrometerDUTInfo : Instrument
    {
        public PhysicalQuantityRange TemperatureMeasureRange { get; set; }

        public PhysicalQuantityRange HumidityMeasureRange { get; set; }

        public Accuracy TemperatureAccuracy { get; set; }

        public Accuracy HumidityAccuracy { get; set; }

        public double TempertureDataDigits { get; set; }

        public double HumidityDataDigits { get; set; }
    }
}
