/*
 * Declares an empty type implementing IBThermocouple, tagged as a configurable device.
 */
using Cal2.Device.Base.Attributes;
using Cal2.Device.Interfaces.Temperatures;

namespace Cal2.Device.TemperatureSensor
{
    [ConfigurableDevice("6580")]
    public class TypeBThermocoupleSensor : IBThermocouple
    {
    }
}
