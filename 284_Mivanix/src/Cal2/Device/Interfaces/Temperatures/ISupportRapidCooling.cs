/*
 * Toggles rapid cooling mode and exposes an EnbaleTemperature property as a Temperature value.
 */
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;

namespace Cal2.Device.Interfaces.Temperatures
{
    public interface ISupportRapidCooling
    {
        /// <summary>
        /// 设置是否是快速冷却模式
        /// </summary>
        bool SetRapidCoolingMode(bool isOpen);

        Temperature EnbaleTemperature { get; }
    }
}
