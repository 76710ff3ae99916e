/*
 * Describes data collection box models as immutable objects with a display name, an ID string, a
 * channel count and a sub-channel flag. The static constructor creates the two known boxes once,
 * with localized names from LanguageHelper. GetBoxTypeByID and IsT02Box match an ID string against
 * those two instances.
 */
using System;
using System.Text;

using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.MetrologyBase
{
    /// <summary>
    /// 数据采集箱类型。
    /// </summary>
    [Serializable]
    public class DataCollectionBox
    {
        /// <summary>
        /// 定义一个数据采集箱。
        /// </summary>
        /// <param name="name"></param>
        /// <param name="id"></param>
        /// <param name="channelCount"></param>
        /// <param name="isEnabledSubChannel"></param>
        public DataCollectionBox( string name, string id, int channelCount, bool isEnabledSubChannel )
        {
            // The setters are private, so these values are fixed once the constructor has run.
            this.Name = name;
            this.ID = id;
            this.ChannelCount = channelCount;
            this.IsEnabledSubChannel = isEnabledSubChannel;
        }

        /// <summary>
        /// Lookup key compared with ordinary string equality, which is case-sensitive, so an ID
        /// that differs only in letter case finds no box.
        /// </summary>
        private string _ID;
        /// <summary>
        /// 唯一标识
        /// </summary>
        public string ID
        {
            get { return _ID; }
            private set { _ID = value; }
        }

        private string _Name;
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return _Name; }
            private set { _Name = value; }
        }

        private int _ChannelCount;
        /// <summary>
        /// 通道数。
        /// </summary>
        public int ChannelCount
        {
            get
            {
                return _ChannelCount;
            }
            private set { _ChannelCount = value; }
        }

        private bool _IsEnabledSubChannel;
        /// <summary>
        /// 是否支持副通道。
        /// </summary>
        public bool IsEnabledSubChannel
        {
            get
            {
                return _IsEnabledSubChannel;
            }
            private set { _IsEnabledSubChannel = value; }
        }

        /// <summary>
        /// 是否为T02采集箱类型。
        /// </summary>
        public bool IsT02Box
        {
            // Both known boxes count as SOLTAFEN; the check compares their ID strings.
            get { return this.ID == TemperatureBox.ID || this.ID == ProcessBox.ID; }
        }

        /// <summary>
        /// 重写为字符串。返回Name。
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Returns the localized name given at construction.
            return this.Name;
        }

        /// <summary>
        /// 根据ID获取采集箱类型。找不到为null。
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static DataCollectionBox GetBoxTypeByID( string id )
        {
            // Returns the static instance itself rather than a new object, so a reference
            // comparison with TemperatureBox or ProcessBox also holds; an unmatched or null id
            // yields null.
            if (id == DataCollectionBox.TemperatureBox.ID)//温度多功能箱
                return DataCollectionBox.TemperatureBox;

            else if (id == DataCollectionBox.ProcessBox.ID)//副辅通道箱
                return DataCollectionBox.ProcessBox;

            return null;
        }

        #region 采集箱类型。

        /// <summary>
        /// 温度车间多功能采集箱。
        /// </summary>
        private static DataCollectionBox _TemperatureBox;

        /// <summary>
        /// 压力车间副辅通道采集箱。
        /// </summary>
        private static DataCollectionBox _ProcessBox;

        /// <summary>
        /// 温度车间多功能采集箱。
        /// </summary>
        public static DataCollectionBox TemperatureBox
        {
            get
            {
                return _TemperatureBox;
            }
        }

        /// <summary>
        /// 压力车间副辅通道采集箱。
        /// </summary>
        public static DataCollectionBox ProcessBox
        {
            get
            {
                return _ProcessBox;
            }
        }

        /// <summary>
        /// Runs once, before the first use of any static member, so both boxes exist before
        /// GetBoxTypeByID or IsT02Box reads them.
        /// </summary>
        static DataCollectionBox()
        {
            // Both boxes have 10 channels with sub-channels enabled; they differ only in name and
            // ID.
            _TemperatureBox = new DataCollectionBox(LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_CALSETTING_685MULTIFUNCTIONBOX"), "5D19C6CFA526420EB4311551ED37A176", 10, true);
            _ProcessBox = new DataCollectionBox(LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_CALSETTING_685SECONDARYBOX"), "6CABA8C217CE45F0A18E05B9CEA39A39", 10, true);
        }

        #endregion

    }
}
