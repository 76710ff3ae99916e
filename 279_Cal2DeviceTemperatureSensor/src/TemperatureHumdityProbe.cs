using Cal2.Device.Base.Attributes;
using Cal2.Device.Interfaces.TempFieldTest;

namespace Cal2.Device.TemperatureSensor
{
    /// <summary>
    /// Combination of THP, HIH8000, JUMO dTrans04
    /// </summary>
    [ConfigurableDevice("6820")]
    public class TemperatureHumdityProbe : ITemperatureProbe, IHumidityProbe
    {
    }
}
