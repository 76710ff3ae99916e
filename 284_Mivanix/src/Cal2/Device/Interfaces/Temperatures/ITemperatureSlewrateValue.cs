/*
 * The slew rate is a Temperature value that can be set alone or with a target, read back, and
 * checked against a TemperatureRange.
 */
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;

namespace Cal2.Device.Interfaces.Temperatures
{
    /// <summary>
    /// 温度的变化速度只能以具体速度值设定
    /// </summary>
    public interface ITemperatureSlewrateValue
    {
        bool SetSlewrateValue(Temperature slew);
        bool SetTargetTemperature(Temperature t, Temperature slew);
        Temperature GetSlewrateValue();
        TemperatureRange GetSlewrateValueRange();
    }
}
