/*
 * Declares an SPRT type implementing IPlatinumThermalResistance, tagged as a configurable device.
 */
using Cal2.Device.Base.Attributes;
using Cal2.Device.Interfaces.Temperatures;

namespace Cal2.Device.TemperatureSensor
{
    [ConfigurableDevice("6580")]
    public class SPRT : IPlatinumThermalResistance
    {
        public string GraudationTypeID
        {
            // No ID is stored, so every read gives an empty string.
            get { return ""; }
        }
    }
}
