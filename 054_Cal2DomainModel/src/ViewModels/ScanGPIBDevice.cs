/*
 * Holds one instrument row for the GPIB scan dialog: the address it was listed at, and the
 * manufacturer, model, serial number and firmware version taken from its identification reply. It
 * also carries a SequenceNumber for ISequencedObject, and every setter goes through
 * SetPropertyValue.
 */
using Cal2.Core.Interfaces;
using Cal2.Windows.Mvvm;


namespace Cal2.DomainModel.ViewModels
{
    public class ScanGPIBDevice : SimpleViewModel, ISequencedObject
    {
        /// <summary>
        /// DeviceSN and SequenceNumber pass their property names as strings rather than lambdas, so
        /// renaming either property also means updating that string.
        /// </summary>
        private string _DeviceSN;
        public string DeviceSN
        {
            get { return _DeviceSN; }
            set { SetPropertyValue(ref _DeviceSN, value, "DeviceSN"); }
        }

        private string _Model;
        public string Model
        {
            get { return _Model; }
            set { SetPropertyValue(ref _Model, value, () => this.Model); }
        }
        private string _Manufacturer;
        public string Manufacturer
        {
            get { return _Manufacturer; }
            set { SetPropertyValue(ref _Manufacturer, value, () => this.Manufacturer); }
        }
        private string _FirmwareVersion;
        public string FirmwareVersion
        {
            get { return _FirmwareVersion; }
            set { SetPropertyValue(ref _FirmwareVersion, value, () => this.FirmwareVersion); }
        }
        private string _GPIBAddress;
        public string GPIBAddress
        {
            get { return _GPIBAddress; }
            set { SetPropertyValue(ref _GPIBAddress, value, () => this.GPIBAddress); }
        }
        private int _SequenceNumber;
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set { SetPropertyValue(ref _SequenceNumber, value, "SequenceNumber"); }
        }     
        
    }
}
