/*
 * Declares a memberless RTD probe type implementing IRTDProbe, tagged as a configurable device,
 * holding only an identifier constant.
 */
using Cal2.Device.Interfaces.TempFieldTest;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Interfaces.Base;

namespace Cal2.Device.TemperatureSensor
{
    /// <summary>
    /// RTD probe: NIST 14.6.2
    /// </summary>
    [ConfigurableDevice("6800")]
    public class RTDProbe : IRTDProbe
    {
        /// <summary>
        /// As a const, this value is inlined into every assembly that reads it.
        /// </summary>
        public const string RTDPROBE_ID = "E3F65B387F9C4BB18B5846A3870D5193";
    }
}
