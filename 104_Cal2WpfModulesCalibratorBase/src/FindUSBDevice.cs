/*
 * Holds one USB device candidate found during an automatic scan, with change notification on each
 * property. AutoScan creates it with the calibrator being configured in DeviceInfo and, in
 * CommConfig, a USB configuration holding four-digit hex VID and PID and the device location.
 * FindUsablePort reads both to open the device and writes the reported code into DeviceSN and the
 * reported type into Model, which AutoScan then uses to pick the matching device.
 */
using Cal2.DomainModel;
using Cal2.Windows.Mvvm;
using Cal2.Device.Communications;
using Cal2.Core.Interfaces;

namespace Cal2.Wpf.Modules.CalibratorBase
{
    public class FindUSBDevice : SimpleViewModel, ISequencedObject
    {
        private string _DeviceSN;
        private string _Model;
        private ScanedCalibrators _DeviceInfo;
        private CommunicationConfiguration _CommConfig;
        private int _SequenceNumber;
        public string DeviceSN
        {
            get
            {
                return _DeviceSN;
            }
            set
            {
                SetPropertyValue(ref _DeviceSN, value, "DeviceSN");
            }
        }

        public string Model
        {
            get
            {
                return _Model;
            }
            set
            {
                SetPropertyValue(ref _Model, value, () => Model);
            }
        }

        public ScanedCalibrators DeviceInfo
        {
            get
            {
                return _DeviceInfo;
            }
            set
            {
                SetPropertyValue(ref _DeviceInfo, value, "DeviceInfo");
            }
        }

        public CommunicationConfiguration CommConfig
        {
            get
            {
                return _CommConfig;
            }
            set
            {
                SetPropertyValue(ref _CommConfig, value, "CommConfig");
            }
        }

        public int SequenceNumber
        {
            get
            {
                return _SequenceNumber;
            }
            set
            {
                SetPropertyValue(ref _SequenceNumber, value, "SequenceNumber");
            }
        }
    }
}
