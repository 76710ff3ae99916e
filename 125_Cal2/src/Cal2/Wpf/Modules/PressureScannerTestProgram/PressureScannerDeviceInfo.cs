using System.Windows.Media.Imaging;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.PressureScannerTestProgram
{
    /// <summary>
    /// The connected pressure scanner as the station shows it: the model's logo, the address it is
    /// reached at (IP address or serial port) and the instrument read from it.
    /// </summary>
    public class PressureScannerDeviceInfo : SimpleViewModel
    {
        private BitmapImage _Logo;
        private string _CommunicationMode;
        private Cal2.DomainModel.UUT _UUT;

        public BitmapImage Logo
        {
            get { return _Logo; }
            set { SetPropertyValue(ref _Logo, value, () => Logo); }
        }

        public string CommunicationMode
        {
            get { return _CommunicationMode; }
            set { SetPropertyValue(ref _CommunicationMode, value, () => CommunicationMode); }
        }

        public Cal2.DomainModel.UUT UUT
        {
            get { return _UUT; }
            set { SetPropertyValue(ref _UUT, value, () => UUT); }
        }
    }
}
