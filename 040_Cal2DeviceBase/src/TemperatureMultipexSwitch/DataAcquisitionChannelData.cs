/*
 * Holds the state of one data acquisition channel: its channel info object, a channel name, the
 * channel temperature, the reading, a CJC temperature, Ra and Rb, and an exception flag. Every
 * setter stores through SetPropertyValue from SimpleViewModel. The others pass the property name
 * as a string, while IsExistException passes a lambda naming the property. No member derives one
 * value from another; callers fill each property, and GetChannelDataString only formats
 * ChannelData.
 */
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Windows.Mvvm;


namespace Cal2.Device.Base.TemperatureMultipexSwitch
{
    public class DataAcquisitionChannelData : SimpleViewModel
    {
        /// <summary>
        /// Every reference-typed member starts null; GetChannelDataString is the only member that
        /// checks for that.
        /// </summary>
        DataAcquisitionChannelInfoBase _ChannelInfo;
        /// <summary>
        /// contains all channel info data such status,type etc.
        /// </summary>
        public DataAcquisitionChannelInfoBase ChannelInfo
        {
            get { return _ChannelInfo; }
            set { SetPropertyValue(ref _ChannelInfo, value, "ChannelInfo"); }
        }
        string _TAUChannelName;
        public string TAUChannelName
        {
            get { return _TAUChannelName; }
            set { SetPropertyValue(ref _TAUChannelName, value, "TAUChannelName"); }
        }

        Temperature _ChannelTemperature;
        public Temperature ChannelTemperature
        {
            get { return _ChannelTemperature; }
            set { SetPropertyValue(ref _ChannelTemperature, value, "ChannelTemperature"); }
        }

        /// <summary>
        /// Temperature ,Time and other
        /// </summary>
        PhysicalQuantity _ChannelData;
        /// <summary>
        /// ChannelData and ChannelTemperature are separate fields, so setting one does not update
        /// the other.
        /// </summary>
        public PhysicalQuantity ChannelData
        {
            get { return _ChannelData; }
            set { SetPropertyValue(ref _ChannelData, value, "ChannelData"); }
        }

        Temperature _CJCTemperature;

        public Temperature CJCTemperature
        {
            get { return _CJCTemperature; }
            set { SetPropertyValue(ref _CJCTemperature, value, "CJCTemperature"); }
        }


        PhysicalQuantity _Ra;
        /// <summary>
        /// AMON Ra
        /// </summary>
        public PhysicalQuantity Ra
        {
            get { return _Ra; }
            set { SetPropertyValue(ref _Ra, value, "Ra"); }
        }
        PhysicalQuantity _Rb;
        /// <summary>
        /// AMon Rb
        /// </summary>
        public PhysicalQuantity Rb
        {
            get { return _Rb; }
            set { SetPropertyValue(ref _Rb, value, "Rb"); }
        }

        bool _IsExistExpection;
        public bool IsExistException
        {
            get { return _IsExistExpection; }
            set { SetPropertyValue(ref _IsExistExpection, value, (() => IsExistException)); }
        }

        /// <summary>
        /// The channel's reading as text for display; empty while nothing has been read.
        /// </summary>
        public string GetChannelDataString()
        {
            return ChannelData == null ? string.Empty : ChannelData.ToString();
        }
    }

}
