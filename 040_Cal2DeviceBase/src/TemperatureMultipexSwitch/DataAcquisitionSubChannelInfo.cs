/*
 * Represents a sub-channel under a DataAcquisitionChannelInfo and builds its label from the parent
 * channel and the parent's board. ToString returns Description, and BindingDescription falls back
 * to Description through the base class.
 */
using Cal2.Windows.Mvvm;

namespace Cal2.Device.Base.TemperatureMultipexSwitch
{
    public class DataAcquisitionSubChannelInfo : DataAcquisitionChannelInfoBase
    {
        public override string Description
        {
            get
            {
                if (this.ParentChannelInfo != null && this.ParentChannelInfo.BoardInfo != null)
                {
                    // A board numbered 0 reuses the parent's label, so parent channel 4 gives
                    // "REF4" whatever the sub-channel number is.
                    if (ParentChannelInfo.BoardInfo.BoardNumber == 0)
                    {
                        return string.Format("REF{0}", ParentChannelInfo.ChannelNumber);
                    }
                    else
                    {
                        // Sub-channel 1 or 2 gets a suffix: board 2, parent channel 5, sub-channel
                        // 2 gives "CH2-05B". Any other number pairs the board with the sub-channel
                        // number and drops the parent, so sub-channel 3 gives "CH2-3". A null
                        // BoardNumber is unequal to 0 and formats as empty, giving "CH-05A".
                        var subfix = "";
                        if (this.ChannelNumber == 1)
                            subfix = "A";
                        else if (this.ChannelNumber == 2)
                            subfix = "B";

                        if (!string.IsNullOrEmpty(subfix))
                            return string.Format("CH{0}-{1:D2}{2}", ParentChannelInfo.BoardInfo.BoardNumber, ParentChannelInfo.ChannelNumber, subfix);
                        else
                            return string.Format("CH{0}-{1}", ParentChannelInfo.BoardInfo.BoardNumber, this.ChannelNumber);
                    }
                }
                else
                {
                    // Without a parent or a parent board, the label is the bare sub-channel
                    // number, such as "3".
                    return this.ChannelNumber.ToString();
                }
            }
            set
            {
            }
        }

  

        DataAcquisitionChannelInfo _ParentChannelInfo;
        public DataAcquisitionChannelInfo ParentChannelInfo
        {
            get
            {
                return _ParentChannelInfo;
            }
            set
            {
                SetPropertyValue(ref _ParentChannelInfo, value, () => ParentChannelInfo);
            }
        }

        public DataAcquisitionSubChannelInfo()
        { }
        public DataAcquisitionSubChannelInfo(int channelNumber)
        { _channelNumber = channelNumber; }
        /// <summary>
        /// The boardInfo parameter is the parent channel. Like the number-only constructor, this
        /// writes _channelNumber directly instead of using the setter.
        /// </summary>
        public DataAcquisitionSubChannelInfo(DataAcquisitionChannelInfo boardInfo, int channelNumber)
        { ParentChannelInfo = boardInfo; _channelNumber = channelNumber; }

        public override string ToString()
        {
            return Description;
        }

    }
}
