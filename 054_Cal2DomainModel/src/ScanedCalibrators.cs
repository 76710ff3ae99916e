/*
 * Describes one calibrator found during a scan: its model, serial number, device version,
 * supported task types and its check and sequence state in a list, plus the device object used to
 * talk to it. The model is stored only as CalibratorModelID; CalibratorModel is parsed from that
 * ID on every read, and the ID setter raises change notifications for both. CreateCommInstance
 * turns the model's AssemblyEntry into a live ISolutionDevice and keeps it in CommInstance, so it
 * must succeed before CommInstance can be used.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.IO.Ports;
using System.Xml.Serialization;
using Cal2.Core.Interfaces;
using Cal2.Device.Base;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Windows.Mvvm;
using System.Collections.ObjectModel;
using Cal2.Wpf.ModuleBase;

namespace Cal2.DomainModel
{
    [Serializable]
    public class ScanedCalibrators : SimpleViewModel, ICheckedObject, ISequencedObject
    {
        #region Fields

        /// <summary>
        /// Excluded from binary serialization, so a deserialized entry has no device object until
        /// CreateCommInstance is called again.
        /// </summary>
        [NonSerialized]
        private ISolutionDevice _CommInstance = null;
        private CommunicationConfiguration _CommConfig;

        private string _DeviceFolderName;
        private string _SerialNumber;
        private string _DeviceVersion;
        private ObservableCollection<UUTType> _SupportedTaskTypes;

        private bool _TaskEnabled;

        #endregion

        #region Properties

        public ISolutionDevice CommInstance
        {
            get { return _CommInstance; }
            set { SetPropertyValue(ref _CommInstance, value, () => CommInstance); }
        }
        public CommunicationConfiguration CommConfig
        {
            get { return _CommConfig; }
            set { SetPropertyValue(ref _CommConfig, value, () => CommConfig); }
        }

        /// <summary>
        /// Starts at the Unknow model, for which CreateCommInstance returns false until a real
        /// model ID is set.
        /// </summary>
        private int _CalibratorModelID = CalibratorType.Unknow.ID;
        public int CalibratorModelID
        {
            get { return _CalibratorModelID; }
            set
            {
                if (
                    SetPropertyValue(ref _CalibratorModelID, value, () => CalibratorModelID)
                    )
                {
                    // CalibratorModel has no field of its own, so bound views must be told
                    // separately that it changed along with the ID.
                    RaisePropertyChanged(() => CalibratorModel);
                }
            }
        }

        /// <summary>
        /// Left out of XML so only the numeric ID is written; the model is rebuilt from it by
        /// CalibratorType.Parse.
        /// </summary>
        [XmlIgnore]
        public CalibratorType CalibratorModel
        {
            get
            {
                return CalibratorType.Parse(CalibratorModelID);
            }
            set
            {
                CalibratorModelID = value.ID;
            }
        }

        public string DeviceFolderName
        {
            get { return _DeviceFolderName; }
            set { SetPropertyValue(ref _DeviceFolderName, value, () => DeviceFolderName); }
        }

        public string SerialNumber
        {
            get { return _SerialNumber; }
            set { SetPropertyValue(ref _SerialNumber, value, () => SerialNumber); }
        }

        public string DeviceVersion
        {
            get { return _DeviceVersion; }
            set { SetPropertyValue(ref _DeviceVersion, value, () => DeviceVersion); }
        }

        public ObservableCollection<UUTType> SupportedTaskTypes
        {
            get { return _SupportedTaskTypes; }
            set { SetPropertyValue(ref _SupportedTaskTypes, value, () => SupportedTaskTypes); }
        }

        public bool TaskEnabled {
            get { return _TaskEnabled; }
            set { SetPropertyValue(ref _TaskEnabled, value, () => TaskEnabled); }
        }

        private bool _IsChecked;
         public bool IsChecked
        {
            get { return _IsChecked; }
            set { SetPropertyValue(ref _IsChecked, value, () => IsChecked); }
        }
         
         private int _SequenceNumber;
         public int SequenceNumber
         {
             get { return _SequenceNumber; }
             set { SetPropertyValue(ref _SequenceNumber, value, () => SequenceNumber); }
         }

        #endregion

        #region Methods

        /// <summary>
        /// Returns true if a device object already exists or one is created now. It returns false
        /// for the Unknow model, for an empty AssemblyEntry, when the created object is not an
        /// ISolutionDevice, or when loading or construction throws; that exception is logged and
        /// not rethrown.
        /// </summary>
        public bool CreateCommInstance()
        {
            if (CommInstance != null) return true;
            if (CalibratorModel == CalibratorType.Unknow || string.IsNullOrEmpty(CalibratorModel.AssemblyEntry)) return false;
            try
            {
                // The type is resolved from the AssemblyEntry string through
                // TypeLoader.GetTypeWithCache, and Activator.CreateInstance needs it to have a
                // public parameterless constructor.
                Type type = TypeLoader.GetTypeWithCache(CalibratorModel.AssemblyEntry);
                if (type != null)
                {
                    CommInstance = Activator.CreateInstance(type) as ISolutionDevice;
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
            return CommInstance != null;
        }

        #endregion
    }  
}
