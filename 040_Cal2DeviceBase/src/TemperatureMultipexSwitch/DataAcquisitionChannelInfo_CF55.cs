/*
 * A channel variant whose label is the board serial number followed by InterGroupNumber: serial
 * "A1" with group 3 gives "A13", and a null serial gives just "3". BindingDescription repeats the
 * same text.
 */
using Cal2.Windows.Mvvm;

namespace Cal2.Device.Base.TemperatureMultipexSwitch
{
    public class DataAcquisitionChannelInfo_CF55 : DataAcquisitionChannelInfo
    {
        public override string Description
        {
            get
            {
                return BoardInfo.SerialNumber + InterGroupNumber.ToString();
            }
            set
            {
            }
        }


        public override string BindingDescription
        {
            get
            {
                return Description;
            }
            set
            { }
        }

        /// <summary>
        /// The private setter means only the two-number constructor sets it. The board constructor
        /// leaves it at 0, so that label ends in "0".
        /// </summary>
        public int InterGroupNumber
        {
            get;
            private set;
        }

        public DataAcquisitionChannelInfo_CF55()
        { }

        public DataAcquisitionChannelInfo_CF55(int interGroupNumber, int channelNumber)
            : base(channelNumber)
        {
            this.InterGroupNumber = interGroupNumber;
        }

        public DataAcquisitionChannelInfo_CF55(DataAcquisitionBoardInfo boardInfo, int channelNumber)
            : base(boardInfo, channelNumber)
        { }
    }
}
