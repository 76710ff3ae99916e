/*
 * Describes which acquisition channels a temperature solution uses: the acquisition device's
 * system ID, a power-supply code, the selected channel profiles and a map for recognizer channels.
 * The constructor leaves both collections empty. Serialize turns the object into Base64 text
 * through binary serialization. ToString builds a readable summary of the selection and marks
 * which channels are tied to reference or cold-end instruments.
 */
using System;
using System.Collections.Generic;
using Cal2.Device.Base;
using Cal2.Util;
using System.IO;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Wpf.ModuleBase;

namespace Cal2.DomainModel.TestConfiguration
{
    /// <summary>
    /// 温度方案的温度通道选择设置
    /// </summary>
    [Serializable]
    public class TemperatureSolutionChannelProfile
    {
        /// <summary>
        /// 获取多路温度采集控制设备的系统编号
        /// </summary>
        public string DataAcquisitionDeviceSystemID { get; set; }
          /// <summary>
        /// 获取或设置建议使用的采集控制设备的几种UUT供电来源
        /// 0 表示内供电，1表示外供电
        /// </summary>
        public byte PowerSupply { get; set; }
        /// <summary>
        /// 获取或设置所有用户选择的所有通道配置，不包含识别器通道，识别器通道由RecognizerChannelProfiles标记识别
        /// </summary>
        public List<DataAcquisitionChannelProfile> AllChannels { get; set; }
       
        /// <summary>
        /// 获取或设置识别器设备的所连接的电缆信号类型码与选择通道的关系
        /// </summary>
        public Dictionary<string,string> RecognizerChannelProfiles { get; set; }

        /// <summary>
        /// Empty collections rather than null let callers add channels right away. ToString still
        /// checks AllChannels for null because the setter can replace it.
        /// </summary>
        public TemperatureSolutionChannelProfile()
        {
           AllChannels = new List<DataAcquisitionChannelProfile>();
           RecognizerChannelProfiles = new Dictionary<string, string>();
        }

        /// <summary>
        /// Same scheme as SolutionUncertaintyProfile.Serialize: "" for a missing or empty stream,
        /// otherwise Base64 of its buffer.
        /// </summary>
        public string Serialize()
        {
            using (MemoryStream storeStream = SerializerFactory.BinarySerialize(this))
            {
                if (storeStream == null || storeStream.Length == 0) return "";
                else return Convert.ToBase64String(storeStream.GetBuffer());
            }
        }

        /// <summary>
        /// Makes two passes over AllChannels. The first lists every channel after 已选通道 (selected
        /// channels), each followed by three spaces. The second adds 标准通道 (reference) or 冷端通道
        /// (cold-end) entries. Example: board 1 channel 2 tied to a reference, then channel 5 with
        /// no board, gives "已选通道:1-2   5   \n标准通道:1-2     ". A null or empty list gives "".
        /// </summary>
        public override string ToString()
        {
            string getValue = string.Empty;
            if (AllChannels != null && AllChannels.Count > 0)
            {
                getValue += "已选通道:";
                foreach (DataAcquisitionChannelProfile item in AllChannels)
                {
                    // A channel without a board number is shown by its channel number alone.
                    if (item.BoardNumber.HasValue)
                    {
                        getValue += string.Format("{0}-{1}   ", item.BoardNumber, item.ChannelNumber);
                    }
                    else
                    {
                        getValue += string.Format("{0}   ", item.ChannelNumber);
                    }
                }
                getValue += "\n";
                foreach (DataAcquisitionChannelProfile item in AllChannels)
                {
                    // A channel's own associated instrument takes precedence, and sub-channels are
                    // examined only when the channel has none. An associated instrument of any
                    // other type adds nothing.
                    if (item.AssociateInstrument != null)
                    {
                        if (item.AssociateInstrument is DataAcquisitionChannelAssociatedReference)
                        {
                            if (item.BoardNumber.HasValue)
                            {
                                getValue += string.Format("标准通道:{0}-{1}     ", item.BoardNumber, item.ChannelNumber);
                            }
                            else
                            {
                                getValue += string.Format("标准通道:{0}     ", item.ChannelNumber);
                            }
                        }
                        else if (item.AssociateInstrument is DataAcquisitionChannelAssociatedCoolEnd)
                        {
                            if (item.BoardNumber.HasValue)
                            {
                                getValue += string.Format("冷端通道:{0}-{1}     ", item.BoardNumber, item.ChannelNumber);
                            }
                            else
                            {
                                getValue += string.Format("冷端通道:{0}     ", item.ChannelNumber);
                            }
                        }
                    }
                    else if (item.SubChannelProfile != null && item.SubChannelProfile.Count > 0)
                    {
                        // Sub-channel entries always use the board-channel-sub form. With no board
                        // number the board slot formats as empty, as in "-3-1".
                        foreach (DataAcquisitionSubChannelProfile subItem in item.SubChannelProfile)
                        {
                            if (subItem.AssociateInstrument != null)
                            {
                                if (subItem.AssociateInstrument is DataAcquisitionChannelAssociatedReference)
                                {
                                    getValue += string.Format("标准通道:{0}-{1}-{2}    ", item.BoardNumber, item.ChannelNumber, subItem.ChannelNumber);
                                }
                                else if (subItem.AssociateInstrument is DataAcquisitionChannelAssociatedCoolEnd)
                                {
                                    getValue += string.Format("冷端通道:{0}-{1}-{2}    ", item.BoardNumber, item.ChannelNumber, subItem.ChannelNumber);
                                }
                            }
                        }
                    }
                }
            }

            return getValue;
        }
    }
}
