using System;
using Cal2.Windows.Mvvm;
using Cal2.Core.Interfaces;
using Cal2.Wpf.ModuleBase;
using Selbera.Comm.Devices;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.HPCTaskImportAssistant
{
    /// <summary>
    /// Base data, used for listing measuring instruments which has be scaned.
    /// </summary>
    public abstract class HPCDataBase : SimpleViewModel, ISequencedObject
    {
        #region  Fileds.
        /// <summary>
        /// the field of property SequenceNumber.
        /// </summary>
        private int _SequenceNumber;

        /// <summary>
        /// the field of property IsSelected.
        /// </summary>
        private bool _IsSelected;

        /// <summary>
        /// the field of property DeviceID.
        /// </summary>
        private string _DeviceID;

        /// <summary>
        /// the field of property DeviceName.
        /// </summary>
        private string _DeviceName;

        /// <summary>
        /// the field of property DeviceNo.
        /// </summary>
        private string _DeviceNo;

        #endregion //Fields

        #region  Property.
        /// <summary>
        /// number
        /// </summary>
        public int SequenceNumber
        {
            // Sequence number shown in ordered listings of scanned instruments.
            get
            {
                return _SequenceNumber;
            }
            set
            {
                SetPropertyValue(ref _SequenceNumber, value, () => SequenceNumber);
            }
        }
        /// <summary>
        /// true or false
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _IsSelected;
            }
            set
            {
                SetPropertyValue(ref _IsSelected, value, () => IsSelected);
            }
        }
        /// <summary>
        /// string
        /// </summary>
        public string DeviceID
        {
            get
            {
                return _DeviceID;
            }
            set
            {
                SetPropertyValue(ref _DeviceID, value, () => DeviceID);
            }
        }
        /// <summary>
        /// string
        /// </summary>
        public string DeviceName
        {
            get
            {
                return _DeviceName;
            }
            set
            {
                SetPropertyValue(ref _DeviceName, value, () => DeviceName);
            }
        }
        /// <summary>
        /// string
        /// </summary>
        public string DeviceNo
        {
            get
            {
                return _DeviceNo;
            }
            set
            {
                SetPropertyValue(ref _DeviceNo, value, () => DeviceNo);
            }
        }
        #endregion //Properties

#region Methods

        #region  GetInfo

        /// <summary>
        /// General name and serial number for display.
        /// </summary>
        /// <returns>the string.</returns>
        public abstract string GetDeviceInfo();

        /// <summary>
        /// Get  the ACal GUID of the specific device.
        /// </summary>
        /// <returns>The full name in string format.</returns>
        public static string GetACalGUID(Guid guid)
        {
            // Uses Guid.ToString's default format, hyphenated with no braces, before normalising.
            return HPCDataBase.GetACalGUID(guid.ToString());
        }

        /// <summary>
        /// Get  the ACal GUID of the specific device.
        /// </summary>
        /// <returns>The full name in string format.</returns>
        public static string GetACalGUID(string guid)
        {
            // Null or empty input returns an empty string instead of throwing.
            if (string.IsNullOrEmpty(guid)) return string.Empty;
            // Dashes are removed and letters upper-cased, so "1a2b-3c" becomes "1A2B3C".
            return guid.Replace("-", "").ToUpper();
        }
        #endregion GetInfo
#endregion //Methods
    }


    /// <summary>
    /// HpcDevice
    /// </summary>
    public class HPCDevice : SimpleViewModel
    {
        /// <summary>
        /// HPC device type.
        /// </summary>
        public string DeviceName { get; set; }
        /// <summary>
        /// HPC device Version.
        /// </summary>
        public string DeviceVersion { get; set; }
        /// <summary>
        /// HPC device SerialNumber.
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// HPC device instance.
        /// </summary>
        private HPC _HPCBaseInstance;

        /// <summary>
        /// HPC device instance.
        /// </summary>
        public HPC HPCBaseInstance
        {
            // Plain property without change notification, unlike IsSelected.
            get { return _HPCBaseInstance; }
            set { _HPCBaseInstance = value; }
        }
        /// <summary>
        /// if select ,then true; else false.
        /// </summary>
        public bool IsSelected
        {
            // Bound for the selection highlight; DeviceScanViewModel keeps at most one device
            // true.
            get
            {
                return _IsSelected;
            }
            set
            {
                SetPropertyValue(ref _IsSelected, value, () => IsSelected);
            }
        }
        private bool _IsSelected = false;
    }
}
