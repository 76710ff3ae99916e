/*
 * Sets and reads the slew rate as a plain double, with no range query, unlike
 * ITemperatureSlewrateValue.
 */
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;

namespace Cal2.Device.Interfaces.Temperatures
{
    /// <summary>
    /// PWM方式控制温度变化速度
    /// </summary>
    public interface ITemperatureSlewratePWM
    {
        bool SetSlewratePWM(double pwm);
        double GetSlewratePWM();
    }
}
