/*
 * Describes one reference temperature sensor for the import assistant. It adds the sensor type, a
 * smart flag, the calibration date and the interval in days to the shared base fields.
 */
using Cal2.Wpf.ModuleBase.Localization;
using System;
using Selbera.Comm.Devices.ATC.Data;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.ATCTaskImportAssistant
{
    public class ATCRefTempSensor:ATCDataBase
    {
        private SensorType _Type;

        public SensorType Type
        {
            get { return _Type; }
            set { SetPropertyValue(ref _Type,value,()=>Type); }
        }

        private bool _IsSmart;

        public bool IsSmart
        {
            get { return _IsSmart; }
            set { SetPropertyValue(ref _IsSmart,value,()=>IsSmart); }
        }

        private DateTime _CalDate;

        public DateTime CalDate
        {
            get { return _CalDate; }
            set { SetPropertyValue(ref _CalDate,value,()=>CalDate); }
        }

        private int _CalIntervalDays;

        public int CalIntervalDays
        {
            get { return _CalIntervalDays; }
            set { SetPropertyValue(ref _CalIntervalDays,value,()=>CalIntervalDays); }
        }

        /// <summary>
        /// This text is rebuilt on every read from CalIntervalDays plus the localized days suffix,
        /// so 365 becomes "365" followed by that suffix. Setting CalIntervalDays passes only its
        /// own name to SetPropertyValue, not this property's name.
        /// </summary>
        public string CalIntervalString
        {
            get
            {
                return CalIntervalDays.ToString() + LanguageHelper.Instance.GetString("LANG_DOMAIN_CALINTERVALDATETYPE_DAYS");
            }
        }

        /// <summary>
        /// Leads with the sensor Type, then DeviceName and DeviceNo.
        /// </summary>
        public override string GetDeviceInfo()
        {
            return string.Format("{0} {1} {2}", Type, DeviceName, DeviceNo);
        }
    }
}
