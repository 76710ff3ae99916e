/*
 * Describes one thermohygrometer calibration task as a serializable, bindable object. It holds the
 * task identity and name, device type and configuration, dates, creator and verifier, status and
 * business type, the list of devices under test and one calibration profile. The constructor
 * creates an empty device list and a new profile, while DUTRecords starts null. Fields marked
 * NonSerialized (IsCopy, TaskNameSerialNumber, CalConfiguration and DUTRecords) are not written
 * out, so after deserialization they hold default values and must be set again;
 * CalConfigurationID, by contrast, is serialized.
 */
using Cal2.DomainModel.TestConfiguration;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel.Calibration.Profiles.Thermohygrometer;

namespace Cal2.DomainModel.Calibration
{
    /// <summary>
    /// ThermohygrometerCalTask
    /// </summary>
    [Serializable]
    public class ThermohygrometerCalTask : SimpleViewModel
    {
        /// <summary>
        /// Backed by a NonSerialized field, so a deserialized task reports false here even if the
        /// saved one was a copy.
        /// </summary>
        public bool IsCopy
        {
            get
            {
                return _IsCopy;
            }
            set
            {
                SetPropertyValue(ref _IsCopy, value, () => IsCopy);
            }
        }

        [NonSerialized]
        private bool _IsCopy = false;
        public ThermohygrometerCalTask()
        {
            // Collection and profile exist from construction, so a new task never exposes null for
            // them; DUTRecords is not created here.
            UUTList = new ObservableCollection<ThermohygrometerDUTInfo>();
            CalProfile = new ThermohygrometerCalibrationProfile();
        }

        #region Fields

        private string _TaskID;

        private string _TaskName;

        /// <summary>
        /// Excluded from serialization, so a loaded task has no serial number object until one is
        /// assigned.
        /// </summary>
        [NonSerialized]
        private SerialNumber _TaskNameSerialNumber;

        private UUTType _UUTType;
        private String _CalConfigurationID;

        /// <summary>
        /// Gets or sets Cal configuration.
        /// </summary>
        [NonSerialized]
        private UUTConfiguration _CalConfiguration;

        private DateTime _CreateDate;

        private DateTime _UpdateDate;

        private string _Creator;

        private DateTime? _ScheduleCalDate;

        private DateTime? _CalDate;

        private string _Verifier;

        /// <summary>
        /// A new task starts as None until a status is assigned.
        /// </summary>
        private TemperatureCalTaskStatus _Status = TemperatureCalTaskStatus.None;

        private ObservableCollection<ThermohygrometerDUTInfo> _UUTList;
        /// <summary>
        /// Not serialized and with no initializer, so the dictionary is null both on a new task and
        /// after deserialization until assigned.
        /// </summary>
        [NonSerialized]
        private Dictionary<string, CalibrationRecord> _DUTRecords;
        private ThermohygrometerCalibrationProfile _CalProfile;
        /// <summary>
        /// Starts as Unknow until a business type is set.
        /// </summary>
        private BusinessType _BusinessType = BusinessType.Unknow;
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets task id.
        /// </summary>
        public string TaskID
        {
            get { return _TaskID; }
            set { SetPropertyValue(ref _TaskID, value, () => TaskID); }
        }

        /// <summary>
        /// Gets or sets task name.
        /// </summary>
        public string TaskName
        {
            get { return _TaskName; }
            set { SetPropertyValue(ref _TaskName, value, () => TaskName); }
        }

        /// <summary>
        /// Plain getter and setter that bypass SetPropertyValue, so assigning raises no change
        /// notification.
        /// </summary>
        public SerialNumber TaskNameSerialNumber
        {
            get
            {
                return _TaskNameSerialNumber;
            }
            set
            {
                _TaskNameSerialNumber = value;
            }
        }
        /// <summary>
        /// Gets or sets UUTType
        /// </summary>
        public UUTType UUTType
        {
            get { return _UUTType; }
            set { SetPropertyValue(ref _UUTType, value, () => UUTType); }
        }

        /// <summary>
        /// Gets or sets configuration id.
        /// </summary>
        public String CalConfigurationID
        {
            get { return _CalConfigurationID; }
            set { SetPropertyValue(ref _CalConfigurationID, value, () => CalConfigurationID); }
        }


        /// <summary>
        /// Gets or sets Cal configuration.
        /// </summary>
        public UUTConfiguration CalConfiguration
        {
            // Not serialized: only CalConfigurationID survives a save, so this is null after load
            // until the configuration is set again.
            get { return _CalConfiguration; }
            set { SetPropertyValue(ref _CalConfiguration, value, () => CalConfiguration); }
        }


        /// <summary>
        /// Gets or sets CreateDate.
        /// </summary>
        public DateTime CreateDate
        {
            get { return _CreateDate; }
            set { SetPropertyValue(ref _CreateDate, value, () => CreateDate); }
        }

        /// <summary>
        /// Gets or sets UpdateDate.
        /// </summary>
        public DateTime UpdateDate
        {
            get { return _UpdateDate; }
            set { SetPropertyValue(ref _UpdateDate, value, () => UpdateDate); }
        }

        /// <summary>
        /// Gets or sets Creator.
        /// </summary>
        public string Creator
        {
            get { return _Creator; }
            set { SetPropertyValue(ref _Creator, value, () => Creator); }
        }

        /// <summary>
        /// Gets or sets schedule calibration date.
        /// </summary>
        public DateTime? ScheduleCalDate
        {
            get { return _ScheduleCalDate; }
            set { SetPropertyValue(ref _ScheduleCalDate, value, () => ScheduleCalDate); }
        }

        /// <summary>
        /// Gets or sets Real calibration date.
        /// </summary>
        public DateTime? CalDate
        {
            get { return _CalDate; }
            set { SetPropertyValue(ref _CalDate, value, () => CalDate); }
        }

        /// <summary>
        /// Gets or sets Verifier.
        /// </summary>
        public string Verifier
        {
            get { return _Verifier; }
            set { SetPropertyValue(ref _Verifier, value, () => Verifier); }
        }

        /// <summary>
        /// Gets or sets Status.
        /// </summary>
        public TemperatureCalTaskStatus Status
        {
            get { return _Status; }
            set { SetPropertyValue(ref _Status, value, () => Status); }
        }

        public BusinessType BusinessType
        {
            get { return _BusinessType; }
            set { SetPropertyValue(ref _BusinessType, value, () => BusinessType); }
        }

        /// <summary>
        /// Gets or sets UUTList.
        /// </summary>
        public ObservableCollection<ThermohygrometerDUTInfo> UUTList
        {
            get { return _UUTList; }
            // Replacing the whole collection notifies bindings; adds and removes inside it are
            // reported by the ObservableCollection itself.
            set { SetPropertyValue(ref _UUTList, value, () => UUTList); }
        }

        /// <summary>
        /// Gets or sets the calibration records of the DUTs.
        /// </summary>
        public Dictionary<string, CalibrationRecord> DUTRecords
        {
            get { return _DUTRecords; }
            // Plain setter with no change notification, unlike the other task properties.
            set { _DUTRecords = value; }
        }

        public ThermohygrometerCalibrationProfile CalProfile
        {
            get { return _CalProfile; }
            set { SetPropertyValue(ref _CalProfile, value, () => CalProfile); }
        }

        #endregion
    }
}
