/*
 * Holds one calibration device entry for binding: a display string for the device type, the
 * temperature device type itself, and the lab device, each set through the base class's
 * SetPropertyValue.
 */
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.DataProgramBase.DataStruct
{
    public class CalibrationDeviceInfo : SimpleViewModel
    {
        /// <summary>
        /// Backing field; the setter stores into it through SetPropertyValue together with the
        /// property expression.
        /// </summary>
        string _DeviceTypeStr;
        public string DeviceTypeStr
        {
            get
            {
                return _DeviceTypeStr;
            }
            set
            {
                SetPropertyValue(ref _DeviceTypeStr, value, () => this.DeviceTypeStr);
            }
        }
        TemperatureCalibrationDeviceType _DeviceType;
        public TemperatureCalibrationDeviceType DeviceType
        {
            get
            {
                return _DeviceType;
            }
            set
            {
                SetPropertyValue(ref _DeviceType, value, () => this.DeviceType);
            }
        }
        LabDevice _Device;
        public LabDevice Device
        {
            get
            {
                return _Device;
            }
            set
            {
                SetPropertyValue(ref _Device, value, () => this.Device);
            }
        }

        /// <summary>
        /// Read-only and derived from Device: an empty string when no device is assigned, otherwise
        /// that device's DeviceID.
        /// </summary>
        public string DeviceID
        {
            get { return Device != null ? Device.DeviceID : string.Empty; }
        }
    }
}
