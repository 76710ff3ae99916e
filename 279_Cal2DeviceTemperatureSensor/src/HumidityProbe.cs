/*
 * Declares a memberless humidity probe type implementing IHumidityProbe, tagged as a configurable
 * device, holding only an identifier constant.
 */
using Cal2.Device.Base.Attributes;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.TempFieldTest;

namespace Cal2.Device.TemperatureSensor
{
    /// <summary>
    /// Humidity probe: NIST 13.3
    /// </summary>
    [ConfigurableDevice("6810")]
    public class HumidityProbe : IHumidityProbe
    {
        /// <summary>
        /// As a const, this value is inlined into every assembly that reads it.
        /// </summary>
        public const string HUMIDITYPROBE_ID = "CD5530E035D6464EB07084CB23A2DEBD";
    }
}
