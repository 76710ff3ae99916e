/*
 * Declares a memberless TC probe type implementing ITCProbe, tagged as a configurable device,
 * holding only an identifier constant.
 */
using Cal2.Device.Base.Attributes;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.TempFieldTest;

namespace Cal2.Device.TemperatureSensor
{
    /// <summary>
    /// TC probe: NIST 14.6.1
    /// </summary>
    [ConfigurableDevice("6800")]
    public class TCProbe : ITCProbe
    {
        /// <summary>
        /// As a const, this value is inlined into every assembly that reads it.
        /// </summary>
        public const string TCPROBE_ID = "743E8BE3262545B780B17E054A417358";
    }
}
