/*
 * Declares scanning of one standard channel against several dut channels on a temperature switch.
 * It provides a validity check on the pairing, a flag for whether scanning is enabled, a start
 * call for the standard channel, and a read that returns MultiSwitchCalibrationData.
 */
using System.Collections.Generic;

using Cal2.Device.Base;
using Cal2.Device.Base.TemperatureMultipexSwitch;

namespace Cal2.Device.Interfaces.Temperatures
{
    public interface IEffectiveReadingTemperatureSwitchValue
    {
        /// <summary>
        /// 判断并行扫描的配置通道是否合法
        /// 比如A13 CH1 与A13CH2，这两个是可以并行扫描的 
        /// 而A13的CH1与A14的CH1， 是不可以并行扫描的
        /// </summary>
        bool IsEffectiveSwitchChannelConfig(DataAcquisitionChannelInfoBase stdChannel, List<DataAcquisitionChannelInfoBase> dutChannels);
        

        bool EnabledScanSwitchChannel { get; }

        /// <summary>
        /// Takes the concrete DataAcquisitionChannelInfo, whereas the validity check accepts the
        /// base type.
        /// </summary>
        bool StartScanSwitchChannel(DataAcquisitionChannelInfo stdChannel);


        /// <summary>
        /// 获取生道通道扫描的数据
        /// </summary>
        MultiSwitchCalibrationData GetChannelSwitchData(DataAcquisitionChannelInfo stdChannel, List<DataAcquisitionChannelInfoBase> dutChannels);
    }
}
