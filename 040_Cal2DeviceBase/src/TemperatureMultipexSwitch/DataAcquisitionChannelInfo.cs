/*
 * Represents one channel of a data-acquisition board and turns its board link and number into
 * display labels. Description and BindingDescription are computed on every read from BoardInfo and
 * ChannelNumber, and Description also reads SubChannelInfoList. Their setters discard input, so a
 * label changes only when those sources change. ToString returns Description, so anything that
 * formats the object shows the same label.
 */
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Selbera.Comm.Data.Common;
using System.Collections.ObjectModel;

namespace Cal2.Device.Base.TemperatureMultipexSwitch
{
    public class DataAcquisitionChannelInfo : DataAcquisitionChannelInfoBase
    {
        /// <summary>
        /// The IsDAQ970() test runs before the board-zero test. A board of that type numbered 0
        /// therefore gets "CH0-5" rather than "REF5", and its channel numbers are not padded.
        /// </summary>
        public override string Description
        {
            get
            {
                // The parameterless and channel-number constructors leave BoardInfo null; that
                // gives the no-board label.
                if (BoardInfo != null && BoardInfo.BoardNumber != null)
                    if (BoardInfo.BoardType.IsDAQ970())
                        return string.Format("CH{0}-{1}", BoardInfo.BoardNumber, ChannelNumber);
                    else if (BoardInfo.BoardNumber == 0)
                        return string.Format("REF{0}", ChannelNumber);
                    else
                    {
                        // Reached for a numbered board whose type is not IsDAQ970(): board 2,
                        // channel 5 gives "CH2-05". D2 pads to two digits but never truncates, so
                        // channel 123 stays "123".
                        string result = string.Format("CH{0}-{1:D2}", BoardInfo.BoardNumber, ChannelNumber);
                        // Any sub-channel turns the label into "CH2-05A", which matches the first
                        // sub-channel's own label built in DataAcquisitionSubChannelInfo.
                        if (this.SubChannelInfoList != null && this.SubChannelInfoList.Count > 0)
                        {
                            result = result + "A";
                        }
                        return result;
                    }
                else
                    return string.Format("CH-{0:D2}", ChannelNumber);
            }
            set
            {
            }
        }


        public override string BindingDescription
        {
            get
            {
                // Unlike Description, this skips the IsDAQ970() case and the "A" suffix, and puts
                // spaces round the dash. Board 2, channel 5 gives "CH2 - 05"; no board gives "CH -
                // 05".
                var result = string.Empty;
                if (BoardInfo != null && BoardInfo.BoardNumber != null)
                    if (BoardInfo.BoardNumber == 0)
                        result = string.Format("REF{0}", ChannelNumber);
                    else
                        result = string.Format("CH{0} - {1:D2}", BoardInfo.BoardNumber, ChannelNumber);
                else
                    result = string.Format("CH - {0:D2}", ChannelNumber);
                return result;
            }
            set
            {
            }
        }


        bool _IsSharedChannel = false;
        public bool IsSharedChannel
        {
            get
            {
                return _IsSharedChannel;
            }
            set
            {
                SetPropertyValue(ref _IsSharedChannel, value, () => IsSharedChannel);
            }
        }

        bool _IsStandardSensorChannel = false;
        public bool IsStandardSensorChannel
        {
            get
            {
                return _IsStandardSensorChannel;
            }
            set
            {
                SetPropertyValue(ref _IsStandardSensorChannel, value, () => IsStandardSensorChannel);
            }
        }

        DataAcquisitionBoardInfo _BoardInfo;
        public DataAcquisitionBoardInfo BoardInfo
        {
            get
            {
                return _BoardInfo;
            }
            set
            {
                SetPropertyValue(ref _BoardInfo, value, () => BoardInfo);
            }
        }

        /// <summary>
        /// Starts empty. Description still guards against null because the setter accepts it.
        /// </summary>
        ObservableCollection<DataAcquisitionSubChannelInfo> _SubChannelInfoList = new ObservableCollection<DataAcquisitionSubChannelInfo>();
        public ObservableCollection<DataAcquisitionSubChannelInfo> SubChannelInfoList
        {
            get
            {
                return _SubChannelInfoList;
            }
            set
            {
                SetPropertyValue(ref _SubChannelInfoList, value, () => SubChannelInfoList);
            }
        }

        public DataAcquisitionChannelInfo()
        { }
        /// <summary>
        /// Both numbered constructors write the field directly instead of using the ChannelNumber
        /// setter, so construction bypasses SetPropertyValue for the number. The board constructor
        /// still sets BoardInfo through its property.
        /// </summary>
        public DataAcquisitionChannelInfo(int channelNumber)
        { _channelNumber = channelNumber; }
        public DataAcquisitionChannelInfo(DataAcquisitionBoardInfo boardInfo, int channelNumber)
        { BoardInfo = boardInfo; _channelNumber = channelNumber; }

        public override string ToString()
        {
            return Description;
        }

    }
}
