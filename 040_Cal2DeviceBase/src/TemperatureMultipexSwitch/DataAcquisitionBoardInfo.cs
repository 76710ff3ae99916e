/*
 * Holds the descriptive data of one acquisition board and the channels on it, as a bindable model
 * whose setters all go through SetPropertyValue. DataAcquisitionChannelInfo keeps a BoardInfo
 * reference back to an instance of this class and builds its labels from BoardNumber and
 * BoardType. Changing either of those two properties therefore changes the label of every channel
 * that points at the board.
 */
using Cal2.Windows.Mvvm;
using System.Collections.ObjectModel;

namespace Cal2.Device.Base.TemperatureMultipexSwitch
{
    public class DataAcquisitionBoardInfo : SimpleViewModel
    {

        string _Describtion;
        public string Describtion
        {
            get
            {
                return _Describtion;
            }
            set
            {
                SetPropertyValue(ref _Describtion, value, () => Describtion);
            }
        }
     
      


        /// <summary>
        /// Nullable. A null board number makes channel labels fall back to the board-less form such
        /// as "CH-05". Board 0 gives "REF" labels unless the board type reports IsDAQ970().
        /// </summary>
        int? _BoardNumber;
        public int? BoardNumber
        {
            get
            {
                return _BoardNumber;
            }
            set
            {
                SetPropertyValue(ref _BoardNumber, value, () => BoardNumber);
            }
        }

        string _SerialNumber;
        public string SerialNumber
        {
            get
            {
                return _SerialNumber;
            }
            set
            {
                SetPropertyValue(ref _SerialNumber, value, () => SerialNumber);
            }
        }

        string _FirewareVersion;
        public string FirewareVersion
        {
            get
            {
                return _FirewareVersion;
            }
            set
            {
                SetPropertyValue(ref _FirewareVersion, value, () => FirewareVersion);
            }
        }

        string _SoftVersion;
        public string SoftVersion
        {
            get
            {
                return _SoftVersion;
            }
            set
            {
                SetPropertyValue(ref _SoftVersion, value, () => SoftVersion);
            }
        }

        DataAcquisitionBoardType _BoardType;
        public DataAcquisitionBoardType BoardType
        {
            get
            {
                return _BoardType;
            }
            set
            {
                SetPropertyValue(ref _BoardType, value, () => BoardType);
            }
        }



        /// <summary>
        /// Starts as an empty collection so callers can add channels at once. The setter can still
        /// replace it with any value, null included.
        /// </summary>
        ObservableCollection<DataAcquisitionChannelInfo> _Channels = new ObservableCollection<DataAcquisitionChannelInfo>();
        public ObservableCollection<DataAcquisitionChannelInfo> Channels
        {
            get { return _Channels; }
            set
            {
                // Passes the property name as a string literal rather than a lambda, so renaming
                // Channels means updating this literal too.
                SetPropertyValue(ref _Channels, value, "Channels");
            }
        }

        public DataAcquisitionBoardInfo()
        { }

        /// <summary>
        /// Assigns through the properties, so each value passes through SetPropertyValue.
        /// Describtion, FirewareVersion and SoftVersion stay null, and Channels stays empty.
        /// </summary>
        public DataAcquisitionBoardInfo(int? boardNumber, string serialNumber, DataAcquisitionBoardType boardType)
        {
            this.BoardNumber = boardNumber;
            this.SerialNumber = serialNumber;
            this.BoardType = boardType;
        }
    }
}
