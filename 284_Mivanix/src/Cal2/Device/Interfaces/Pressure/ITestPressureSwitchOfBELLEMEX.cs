/*
 * Declares pressure-switch testing over the PJB board. One call configures the channels from
 * SwitchConfig entries. The other scans them against the reference pressure passed in, and since
 * it returns nothing, any results must travel through the caller's SwitchValue list.
 */
using System.Collections.Generic;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;

namespace Cal2.Device.Interfaces.Pressure
{
    public interface ITestPressureSwitchOfBELLEMEX
    {
        /// <summary>
        /// 设置PJB板的相关参数
        /// </summary>
        bool SetSwitchMode(List<SwitchConfig> channelConfigs);

        /// <summary>
        /// 使用PJB板来对每路通道的值进行扫描
        /// </summary>
        /// <param name="switchValues">表示不同通道的原始句柄值</param>
        /// <param name="realReferencePressure">标准压力</param>
        void GetSwitchValue(List<SwitchValue> switchValues, Cal2.MetrologyBase.Pressure realReferencePressure);
    }
}
