/*
 * Holds one scanned calibrator for a task list: its communication object and settings, identity
 * strings, supported task types and flags. Each property raises change notification through
 * SetPropertyValue, with its name given as a literal string. It also carries a checked state and a
 * sequence number through ICheckedObject and ISequencedObject; nothing here links these values to
 * each other.
 */
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using System.Collections.ObjectModel;
using Cal2.Core.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Communications;
namespace Cal2.Wpf.Modules.DataCenter.ViewModels.TaskManagement
{
    public class ScanedCalibrators : SimpleViewModel, ICheckedObject, ISequencedObject
    {
        //comm instance
        private ISolutionDevice _CommInstance;
        public ISolutionDevice CommInstance
        {
            get { return _CommInstance; }
            set { SetPropertyValue(ref _CommInstance, value, "CommInstance"); }
        }

        //comm configuration
        private CommunicationConfiguration _CommConfig;
        public CommunicationConfiguration CommConfig
        {
            get { return _CommConfig; }
            set { SetPropertyValue(ref _CommConfig, value, "CommConfig"); }
        }

        //device name
        private string _DeviceName;
        public string DeviceName
        {
            get { return _DeviceName; }
            set { SetPropertyValue(ref _DeviceName, value, "DeviceName"); }
        }

        //serial number
        private string _SerialNumber;
        public string SerialNumber
        {
            get { return _SerialNumber; }
            set { SetPropertyValue(ref _SerialNumber, value, "SerialNumber"); }
        }

        //version number
        private string _DeviceVersion;
        public string DeviceVersion
        {
            get { return _DeviceVersion; }
            set { SetPropertyValue(ref _DeviceVersion, value, "DeviceVersion"); }
        }


        //task type
        private ObservableCollection<UUTType> _SupportedTaskTypes;
        /// <summary>
        /// Assigning a new collection notifies through SetPropertyValue; adding or removing items
        /// notifies only through the ObservableCollection's own collection events.
        /// </summary>
        public ObservableCollection<UUTType> SupportedTaskTypes
        {
            get { return _SupportedTaskTypes; }
            set { SetPropertyValue(ref _SupportedTaskTypes, value, "SupportedTaskTypes"); }
        }

        private bool _TaskEnabled;
        /// <summary>
        /// Stored as given; nothing in this class derives it from SupportedTaskTypes or the device
        /// fields.
        /// </summary>
        public bool TaskEnabled
        {
            get { return _TaskEnabled; }
            set { SetPropertyValue(ref _TaskEnabled, value, "TaskEnabled"); }
        }

        #region ICheckedObject 成员

        private bool _IsChecked;
        public bool IsChecked
        {
            get { return _IsChecked; }
            set { SetPropertyValue(ref _IsChecked, value, "IsChecked"); }
        }

        #endregion

        #region ISequencedObject 成员

        private int _SequenceNumber;
        /// <summary>
        /// Set by the caller; no range or uniqueness is checked here, so duplicate numbers across
        /// items are accepted.
        /// </summary>
        public int SequenceNumber
        {
            get { return _SequenceNumber; }
            set { SetPropertyValue(ref _SequenceNumber, value, "SequenceNumber"); }
        }

        #endregion

    }
}
