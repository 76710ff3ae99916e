/*
 * Runs smart connection for a module chosen by byte index. The calls open and close it, pass a
 * task-info string for channel matching, read data from the connecting channels, and look up the
 * channel names that were detected.
 */
using System.Collections.Generic;

using Cal2.Device.Base;
using Cal2.Device.Base.TemperatureMultipexSwitch;

namespace Cal2.Device.Interfaces.Temperatures
{
    public interface ISmartConnection
    {
        bool OpenSmartConnection(byte moduleIndex);

        bool CloseSmartConnection();

        bool SetSmartConnectionMatchChannelTaskInfo(string taskInfo);

        List<DataAcquisitionChannelData> GetConnectingChannelData();

        /// <summary>
        /// 获取某个智能传感器检测到的通道名称
        /// </summary>
        string GetChannelName(DataAcquisitionChannelInfoBase channelInfo);
        


    }
}
