/*
 * Reads several reference channels in one call and returns a list of channel data, handing back an
 * analysis object through an out parameter.
 */
using System.Collections.Generic;

using Cal2.Device.Base.TemperatureMultipexSwitch;

namespace Cal2.Device.Interfaces.Temperatures
{
    /// <summary>
    /// 并行读取多个参考通道的数据
    /// </summary>
    public interface IParallelReadingMultiChannelData
    {
        List<DataAcquisitionChannelData> GetReferencesData(List<DataAcquisitionChannelInfoBase> channels, out DataAcquistionChannelDataAnalysis analysis);
    }
}
