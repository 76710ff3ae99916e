/*
 * Describes a parasitic-potential data acquisition board as a box name plus an ordered list of
 * channel names, with ChannelCount taken from that list at construction. The static builders
 * produce lists of these boards from three sources. The first is parallel name and count lists,
 * which get generated CHn names. The second is existing DataAcquisitionBoardInfo objects, whose
 * channel descriptions are copied. The third is a system device ID, which picks a preset layout.
 * Each builder creates a new list and returns it empty rather than null when nothing applies.
 * Property changes are notified through SetPropertyValue from the SimpleViewModel base.
 */
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.MetrologyBase.Temperatures;
using System.Collections.Generic;
using System.ComponentModel;
using System;
using System.Collections.ObjectModel;

namespace Cal2.DomainModel.Calibration.Profiles.Temperature
{
    /// <summary>
    /// 寄生电势数据采集板
    /// </summary>
    [Serializable]
    public class ParasiticPotentialDataAcquisitionBoardInfo : Windows.Mvvm.SimpleViewModel
    {
        private string _BoxName;
        private int _ChannelCount;
        /// <summary>
        /// Starts as an empty list, but the constructor replaces it with the caller's list.
        /// </summary>
        private List<string> _ChannelsName = new List<string>();

        /// <summary>
        /// 构造机箱信息
        /// </summary>
        /// <param name="boxName">机箱名</param>
        /// <param name="channelsName">通道名集合</param>
        public ParasiticPotentialDataAcquisitionBoardInfo(string boxName, List<string> channelsName)
        {
            this.BoxName = boxName;
            this.ChannelsName = channelsName;
            // ChannelCount is a snapshot taken here. Later changes to ChannelsName or to its
            // contents do not update it.
            this.ChannelCount = channelsName.Count;
        }
        
        /// <summary>
        /// 机箱名
        /// </summary>
        public string BoxName
        {
            get
            {
                return this._BoxName;
            }
            set
            {
                this.SetPropertyValue(ref this._BoxName, value, () => this.BoxName);
            }
        }

        /// <summary>
        /// 通道数
        /// </summary>
        public int ChannelCount
        {
            get
            {
                return this._ChannelCount;
            }
            set
            {
                this.SetPropertyValue(ref this._ChannelCount, value, () => this.ChannelCount);
            }
        }


        /// <summary>
        /// 通道名集合
        /// </summary>
        public List<string> ChannelsName
        {
            get
            {
                return this._ChannelsName;
            }
            set
            {
                this.SetPropertyValue(ref this._ChannelsName, value, () => this.ChannelsName);
            }
        }

        /// <summary>
        /// 获取默认的机箱信息
        /// </summary>
        /// <param name="name">机箱名</param>
        /// <param name="channelCount">通道数</param>
        /// <returns>机箱信息</returns>
        public static ParasiticPotentialDataAcquisitionBoardInfo GetDefaultBoxsInfo(string name, int channelCount)
        {
            List<string> channelsName = new List<string>();

            // Names are 1-based: channelCount 3 gives CH1, CH2, CH3. A count of zero or less gives
            // a board with no channels.
            for (int i = 0; i < channelCount; i++)
                channelsName.Add(string.Format("CH{0}", i + 1));

            return new ParasiticPotentialDataAcquisitionBoardInfo(name, channelsName);
        }

        /// <summary>
        /// 获取默认数据采集板信息集合
        /// </summary>
        /// <param name="nameList">机箱名集合</param>
        /// <param name="countList">通道数集合</param>
        /// <returns>机箱信息集合</returns>
        public static List<ParasiticPotentialDataAcquisitionBoardInfo> GetDefaultBoxsInfoList(List<string> nameList, List<int> countList)
        {
            List<ParasiticPotentialDataAcquisitionBoardInfo> defaultList = new List<ParasiticPotentialDataAcquisitionBoardInfo>();
            //长度不相等时,返回一个空的集合
            if (!nameList.Count.Equals(countList.Count))
                return defaultList;
            int count = nameList.Count;
            //生成默认的数据采集板集合
            for (int i = 0; i < count; i++)
            {
                // Names and counts pair up by index. For example, ["A","B"] with [4,2] gives board
                // A with CH1 to CH4 and board B with CH1 to CH2.
                ParasiticPotentialDataAcquisitionBoardInfo boardInfo = GetDefaultBoxsInfo(nameList[i], countList[i]);
                defaultList.Add(boardInfo);
            }
            return defaultList;
        }

        /// <summary>
        /// 根据机箱信息集合得到对应数据采集板信息集合
        /// </summary>
        /// <param name="boardList">机箱信息集合</param>
        /// <returns>数据采集板信息集合</returns>
        public static List<ParasiticPotentialDataAcquisitionBoardInfo> GetDefaultBoxsInfoList(List<DataAcquisitionBoardInfo> boardList)
        {
            List<ParasiticPotentialDataAcquisitionBoardInfo> defaultList = new List<ParasiticPotentialDataAcquisitionBoardInfo>();
            ParasiticPotentialDataAcquisitionBoardInfo boardInfo = null;
            // One board is produced per input board, in input order, named after that board's
            // Describtion.
            foreach (var item in boardList)
            {
                List<string> channelsName = new List<string>();
                string boxName = item.Describtion;
                ObservableCollection<DataAcquisitionChannelInfo> channelList = item.Channels;
                foreach (var channelInfo in channelList)
                {
                    //如果当前通道是组合通道，则用子通道名称来生成数据采集板
                    if (channelInfo.SubChannelInfoList != null && channelInfo.SubChannelInfoList.Count > 0)
                    {
                        foreach (var subChannel in channelInfo.SubChannelInfoList)
                        {
                            channelsName.Add(subChannel.Description);
                        }
                        // The continue skips the parent channel's own Description, so a combined
                        // channel adds only its sub-channel names. For example, a channel with two
                        // sub-channels adds two names, and ChannelCount counts both.
                        continue;
                    }
                    // Plain channels, and combined ones whose SubChannelInfoList is null or empty,
                    // add their own Description.
                    channelsName.Add(channelInfo.Description);
                }
                boardInfo = new ParasiticPotentialDataAcquisitionBoardInfo(boxName, channelsName);
                defaultList.Add(boardInfo);
            }
            return defaultList;
        }

        /// <summary>
        /// 根据机箱信息集合得到对应数据采集板信息集合
        /// </summary>
        /// <param name="boardList">机箱信息集合</param>
        /// <returns>数据采集板信息集合</returns>
        public static List<ParasiticPotentialDataAcquisitionBoardInfo> GetDefaultBoxsInfoList(List<DataAcquisitionBoardInfo> boardList, Wpf.ModuleBase.UUTType uutType)
        {
            List<ParasiticPotentialDataAcquisitionBoardInfo> defaultList = new List<ParasiticPotentialDataAcquisitionBoardInfo>();
            ParasiticPotentialDataAcquisitionBoardInfo boardInfo = null;
            // The type returned by GetUUTTypeBySubUUTTypeID for the given UUTTypeID decides,
            // through IsTC, whether combined channels are expanded.
            Wpf.ModuleBase.UUTType type = Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTTypeBySubUUTTypeID(uutType.UUTTypeID);
            foreach (var item in boardList)
            {
                List<string> channelsName = new List<string>();
                string boxName = item.Describtion;
                ObservableCollection<DataAcquisitionChannelInfo> channelList = item.Channels;
                foreach (var channelInfo in channelList)
                {
                    //如果当前通道是组合通道，则用子通道名称来生成数据采集板
                    if (channelInfo.SubChannelInfoList != null && channelInfo.SubChannelInfoList.Count > 0 && type.IsTC())
                    {
                        foreach (var subChannel in channelInfo.SubChannelInfoList)
                        {
                            channelsName.Add(subChannel.Description);
                        }
                        // Sub-channels are expanded only when that type reports IsTC. Otherwise a
                        // combined channel falls through and adds just its own Description, one
                        // name per channel.
                        continue;
                    }
                    channelsName.Add(channelInfo.Description);
                }
                boardInfo = new ParasiticPotentialDataAcquisitionBoardInfo(boxName, channelsName);
                defaultList.Add(boardInfo);
            }
            return defaultList;
        }

        /// <summary>
        /// 根据系统设备ID获取默认数据采集板信息集合
        /// </summary>
        /// <param name="systemDeviceID">系统设备ID</param>      
        /// <returns>数据采集板信息集合</returns>
        public static List<ParasiticPotentialDataAcquisitionBoardInfo> GetDefaultBoxsInfoList(string systemDeviceID, bool isTC)
        {
            // Each recognised ID adds exactly one board. An unrecognised ID matches no case, so an
            // empty list is returned. isTC changes only the third layout.
            List<ParasiticPotentialDataAcquisitionBoardInfo> defaultList = new List<ParasiticPotentialDataAcquisitionBoardInfo>();
            ParasiticPotentialDataAcquisitionBoardInfo boardInfo = null;
            List<string> channelsName = new List<string>();

            switch (systemDeviceID)
            {
                case "1CFB5BC805FB4192897BEE2864FDACBA"://标准铂电阻（寄生电势测试）
                    for (int j = 1; j <= 12; j++)
                    {
                        // D2 pads the number to two digits, giving CH-01 through CH-12.
                        channelsName.Add(string.Format("CH-{0}", j.ToString("D2")));
                    }
                    DataAcquisitionBoardType boardType = DataAcquisitionBoardType.Standalone;
                    // The board is named after the Name of the Standalone board type.
                    boardInfo = new ParasiticPotentialDataAcquisitionBoardInfo(boardType.Name, channelsName);
                    defaultList.Add(boardInfo);
                    break;
                case "70C6CAAE7A23451489605F335057402B"://标准热电偶（寄生电势测试）
                    // Builds 40 channels, CH-01 to CH-40, again on a board named after Standalone.
                    for (int j = 1; j <= 40; j++)
                    {
                        channelsName.Add(string.Format("CH-{0}", j.ToString("D2")));
                    }
                    boardType = DataAcquisitionBoardType.Standalone;
                    boardInfo = new ParasiticPotentialDataAcquisitionBoardInfo(boardType.Name, channelsName);
                    defaultList.Add(boardInfo);
                    break;
                case "FFDAC4C03CE74375B3AFA4D270EFECCC"://Standard Temperature Meter
                    for (int j = 1; j <= 10; j++)
                    {
                        // isTC doubles the channels: each of the 10 positions gets an A and a B
                        // name, such as CH-01A and CH-01B, for 20 channels. Without it the names
                        // run from CH-01 to CH-10.
                        if (isTC)
                        {
                            channelsName.Add(string.Format("CH-{0}A", j.ToString("D2")));
                            channelsName.Add(string.Format("CH-{0}B", j.ToString("D2")));
                        }
                        else
                        {
                            channelsName.Add(string.Format("CH-{0}", j.ToString("D2")));
                        }
                    }
                    // This layout is named after the PrimaryBox board type rather than Standalone.
                    boardType = DataAcquisitionBoardType.PrimaryBox;
                    boardInfo = new ParasiticPotentialDataAcquisitionBoardInfo(boardType.Name, channelsName);
                    defaultList.Add(boardInfo);
                    break;
            }
            return defaultList;
        }
    }
}
