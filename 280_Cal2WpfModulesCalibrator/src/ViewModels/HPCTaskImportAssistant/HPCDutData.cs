using System;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.HPCTaskImportAssistant
{
    /// <summary>
    /// HPCDevice，used for listing measuring instruments which has be scaned.
    /// </summary>
    public class HPCDutData : HPCDataBase 
    {
        #region  Fileds.
        /// <summary>
        /// The device type.
        /// </summary>
        private UUTType _DeviceType;

        /// <summary>
        /// The instrument category.
        /// </summary>
        private Selbera.Comm.Devices.HPCTask.InstrumentCategory _Category;

        /// <summary>
        /// The creation date.
        /// </summary>
        private DateTime _CreateDate;
 
        /// <summary>
        /// The update date.
        /// </summary>
        private DateTime _UpdateDate;

        /// <summary>
        /// The digital instrument data.
        /// </summary>
        private Selbera.Comm.Devices.HPCTask.DIInstrument _DIInstrument;

        /// <summary>
        /// The serial number.
        /// </summary>
        private string _SN;
        #endregion //Fields

        #region  Properties.
        /// <summary>
        /// The device type.
        /// </summary>
        public UUTType DeviceType
        {
            // Formatted into GetDeviceInfo, so its ToString appears in the displayed text.
            get
            {
                return _DeviceType;
            }
            set
            {
                SetPropertyValue(ref _DeviceType, value, () => DeviceType);
            }
        }
        /// <summary>
        /// The instrument category.
        /// </summary>
        public Selbera.Comm.Devices.HPCTask.InstrumentCategory Category
        {
            get
            {
                return _Category;
            }
            set
            {
                SetPropertyValue(ref _Category, value, () => Category);
            }
        }
        /// <summary>
        /// The creation date.
        /// </summary>
        public DateTime CreateDate
        {
            get
            {
                return _CreateDate;
            }
            set
            {
                SetPropertyValue(ref _CreateDate, value, () => CreateDate);
            }
        }

        /// <summary>
        /// The update date.
        /// </summary>
        public DateTime UpdateDate
        {
            get
            {
                return _UpdateDate;
            }
            set
            {
                SetPropertyValue(ref _UpdateDate, value, () => UpdateDate);
            }
        }
        /// <summary>
        /// The digital instrument data.
        /// </summary>
        public Selbera.Comm.Devices.HPCTask.DIInstrument DIInstrument
        {
            get
            {
                return _DIInstrument;
            }
            set
            {
                SetPropertyValue(ref _DIInstrument, value, () => DIInstrument);
            }
        }
        /// <summary>
        /// The serial number.
        /// </summary>
        public string SN
        {
            get
            {
                return _SN;
            }
            set
            {
                SetPropertyValue(ref _SN, value, () => SN);
            }
        }
        #endregion //Properties

#region  Methods
        #region  GetInfo
        /// <summary>
        /// Device type, name and number for display.
        /// </summary>
        /// <returns>The string.</returns>
        public override string GetDeviceInfo()
        {
            // Fields are joined by single spaces; a null name or number leaves an empty gap, e.g.
            // "Type  N01".
            return string.Format("{0} {1} {2}", DeviceType, DeviceName, DeviceNo);
        }
        #endregion //GetInfo
#endregion //Methods
    }
}
