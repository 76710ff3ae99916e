/*
 * The percent slew rate can be set alone or together with a target temperature in one call, and it
 * reads back as a double.
 */
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;

namespace Cal2.Device.Interfaces.Temperatures
{
    /// <summary>
    /// 温度变化速度只能以Percent方式进行设定
    /// </summary>
    public interface ITemperatureSlewratePercent
    {
        bool SetSlewratePercent(double percent);
        bool SetTargetTemperature(Temperature t, double percent);
        double GetSlewratePercent();
    }
}
