/*
 * Declares channel control for a multiplex switch: switching to a channel described by acquisition
 * info, stepping forward or back, reading the current channel, closing all channels, and setting
 * an integer test mode. Its DeviceInterface attribute makes it one of the entries
 * DeviceInterfaceHelper collects by reflection. The two argument strings begin with TEMPERATURE
 * and PROCESS. Unlike IMultiSource, IMultimeter and IFlowmeter, it does not extend
 * ISolutionDevice, so implementers get none of the device members from it.
 */
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Device.Interfaces.Base;

namespace Cal2.Device.Interfaces.Electrics
{
    /// <summary>
    /// 多通道切换主接口
    /// </summary>
    [DeviceInterface(2100,
        "IMultiplexChannelSwitch", "MultiplexChannelSwitch",
        "LANG_DEVICE_INTERFACES_MULTIPLEXCHANNELSWITCH",
        300,
        "Temperature Device Interfaces", "LANG_DEVICE_INTERFACES_GROUP_TEMPERATURES",
        "LANG_LABDEVICE_TECHNICALINDICATOR_MULTIPLEXCHANNELSWITCH_PARASITICPOTENTIAL",
        new string[]
        {
            "TEMPERATURE:2100,Multiplex Channel Switch,LANG_SOLUTIONDEVICE_ARGUMENT_MULTIPLEXCHANNELSWITCH",
            "PROCESS:2100,Multiplex Channel Switch,LANG_SOLUTIONDEVICE_ARGUMENT_MULTIPLEXCHANNELSWITCH"
        }
    )]
    public interface IMultiplexChannelSwitch
    {
        /// <summary>
        /// 通道切换控制
        /// </summary>
        /// <param name="channelInfo">通道参数</param>
        /// <returns></returns>
        bool SwitchChannel(DataAcquisitionChannelInfoBase channelInfo);

        /// <summary>
        /// 切到下一个通道
        /// </summary>
        /// <returns></returns>
        bool SwitchToNextChannel();

        /// <summary>
        /// 切换到上一个通道
        /// </summary>
        /// <returns></returns>
        bool SwitchToPreviousChannel();

        int GetCurrentChannel();
        void CloseAllChannels();
        bool SetTestMode(int mode);
    }
}
