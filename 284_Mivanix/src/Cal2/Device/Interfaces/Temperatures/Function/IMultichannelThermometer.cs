/*
 * Reads values per channel number from a multichannel thermometer, either as a temperature or as
 * the raw physical quantity behind it.
 */
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;

namespace Cal2.Device.Interfaces.Temperatures.Function
{
    public interface IMultichannelThermometer
    {
        Temperature GetTemperature(int channel);

        /// <summary>
        /// 除了温度之外的通道可能有其他测量值：电压（热电偶），电阻（热电阻），频率（频率热温度计）
        /// </summary>
        PhysicalQuantity GetPhysicalQuantity(int channel);
    }
}
