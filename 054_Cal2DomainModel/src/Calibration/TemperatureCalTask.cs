/*
 * Holds a temperature calibration work order, and a space temperature field task, as bindable
 * objects that can be serialized. TemperatureCalTask carries the order's identity, dates, people
 * and status, its UUT list, profile and settings, and a per-solution store of channel profiles. It
 * works out the device output unit lazily from the UUT type, the first UUT or the first reference
 * sensor, and finds channel profiles in three steps: the order's own entry, a similar entry, then
 * the profile's default. TemperatureCalTaskStatus is a value type keyed by a byte, with localized
 * names, and both task classes use it as Status. Fields marked [NonSerialized] are not written out
 * with the rest of the order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TCalSettings;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Temperature;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Device.Base;
using Cal2.Util;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Cal2.DomainModel.Calibration.Profiles.SpaceTemperatureField;

namespace Cal2.DomainModel.Calibration
{
    /// <summary>
    /// A calibration work order for temperature devices. Most setters go through SetPropertyValue,
    /// but a few properties skip it and assign their field directly.
    /// </summary>
    [Serializable]
    public class TemperatureCalTask : SimpleViewModel
    {
        public TemperatureCalTask()
        {
            // UUTList and CalProfile start out non-null, so the furnace branch of OutputSingalUnit
            // and the default lookup in GetChannelProfile have objects to read. CalSetting,
            // CalStrategySettings and ChannelProfileDicts start as null.
            UUTList = new ObservableCollection<TemperatureUUTInfo>();
            CalProfile = new TemperatureCalibrationProfile();
        }

        [NonSerialized] private bool _IsCopy = false;
        public bool IsCopy
        {
            get { return _IsCopy; }
            set
            {
                SetPropertyValue(ref _IsCopy, value, () => this.IsCopy);
            }
        }

        private string _TaskID;
        public string TaskID
        {
            get { return _TaskID; }
            set { SetPropertyValue(ref _TaskID, value, "TaskID"); }
        }

        private string _TaskName;
        public string TaskName
        {
            get { return _TaskName; }
            set { SetPropertyValue(ref _TaskName, value, "TaskName"); }
        }

        /// <summary>
        /// Not persisted. Its setter assigns directly, without SetPropertyValue or
        /// RaisePropertyChanged.
        /// </summary>
        [NonSerialized] private SerialNumber _TaskNameSerialNumber;
        public SerialNumber TaskNameSerialNumber
        {
            get { return _TaskNameSerialNumber; }
            set { _TaskNameSerialNumber = value; }
        }

        private UUTType _UUTType;
        public UUTType UUTType
        {
            get { return _UUTType; }
            set { SetPropertyValue(ref _UUTType, value, "UUTType"); }
        }

        private string _CalConfigurationID;
        public string CalConfigurationID
        {
            get { return _CalConfigurationID; }
            set { SetPropertyValue(ref _CalConfigurationID, value, "CalConfigurationID"); }
        }

        /// <summary>
        /// Only CalConfigurationID is persisted. After deserialization this object is null until it
        /// is assigned again, and IsNeedSetDataAcquisitionInterval returns false until then.
        /// </summary>
        [NonSerialized] private UUTConfiguration _CalConfiguration;
        public UUTConfiguration CalConfiguration
        {
            get { return _CalConfiguration; }
            set
            {
                if (SetPropertyValue(ref _CalConfiguration, value, "CalConfiguration"))
                {
                }
            }
        }

        private DateTime _CreateDate;
        public DateTime CreateDate
        {
            get { return _CreateDate; }
            set { SetPropertyValue(ref _CreateDate, value, "CreateDate"); }
        }

        private DateTime _UpdateDate;
        public DateTime UpdateDate
        {
            get { return _UpdateDate; }
            set { SetPropertyValue(ref _UpdateDate, value, "UpdateDate"); }
        }

        private string _Creator;
        public string Creator
        {
            get { return _Creator; }
            set { SetPropertyValue(ref _Creator, value, "Creator"); }
        }

        private DateTime? _ScheduleCalDate;
        public DateTime? ScheduleCalDate
        {
            get { return _ScheduleCalDate; }
            set { SetPropertyValue(ref _ScheduleCalDate, value, "ScheduleCalDate"); }
        }

        private DateTime? _CalDate;
        public DateTime? CalDate
        {
            get { return _CalDate; }
            set { SetPropertyValue(ref _CalDate, value, "CalDate"); }
        }

        private string _Verifier;
        public string Verifier
        {
            get { return _Verifier; }
            set { SetPropertyValue(ref _Verifier, value, "Verifier"); }
        }

        /// <summary>
        /// Starts as None, which has ID 0. Statuses compare by ID alone, so any status with ID 0
        /// equals this default.
        /// </summary>
        private TemperatureCalTaskStatus _Status = TemperatureCalTaskStatus.None;
        public TemperatureCalTaskStatus Status
        {
            get { return _Status; }
            set { SetPropertyValue(ref _Status, value, "Status"); }
        }

        private BusinessType _BusinessType = BusinessType.Unknow;
        public BusinessType BusinessType
        {
            get { return _BusinessType; }
            set { SetPropertyValue(ref _BusinessType, value, "BusinessType"); }
        }

        /// <summary>
        /// Not persisted, unlike the other text fields of the order.
        /// </summary>
        [NonSerialized] private string _Remark;
        public string Remark
        {
            get { return _Remark; }
            set { SetPropertyValue(ref _Remark, value, "Remark"); }
        }

        private TemperatureCalibrationProfile _CalProfile;
        public TemperatureCalibrationProfile CalProfile
        {
            get { return _CalProfile; }
            set { SetPropertyValue(ref _CalProfile, value, "CalProfile"); }
        }

        private bool _IsAsLeftCalibration;
        public bool IsAsLeftCalibration
        {
            get { return _IsAsLeftCalibration; }
            set { SetPropertyValue(ref _IsAsLeftCalibration, value, "IsAsLeftCalibration"); }
        }
        private bool _IsSecondGroupCalibration = false;
        public bool IsSecondGroupCalibration
        {
            get { return _IsSecondGroupCalibration; }
            set
            {
                SetPropertyValue(ref _IsSecondGroupCalibration, value, "IsSecondGroupCalibration");
            }
        }
        private TemperatureCalStrategySettings _CalStrategySettings;
        public TemperatureCalStrategySettings CalStrategySettings
        {
            get { return _CalStrategySettings; }
            set { SetPropertyValue(ref _CalStrategySettings, value, "CalStrategySettings"); }
        }

        private TemperatureCalibrationSettings _CalSetting;
        public TemperatureCalibrationSettings CalSetting
        {
            get { return _CalSetting; }
            set { SetPropertyValue(ref _CalSetting, value, "CalSetting"); }
        }

        private ObservableCollection<TemperatureUUTInfo> _UUTList;
        public ObservableCollection<TemperatureUUTInfo> UUTList
        {
            get { return _UUTList; }
            set { SetPropertyValue(ref _UUTList, value, "UUTList"); }
        }

        // Starts as the empty unit, whose Display the getter reads to work the unit out
        // (Selbera.Domain.Unit is a class here).
        private Unit _OutputSingalUnit = new Unit();
        /// <summary>
        /// Lazily resolved. A cached unit whose Display is non-empty and not unknown is returned as
        /// it is. Otherwise the unit is chosen by UUTType, stored back into the field and returned.
        /// A resolved unit is written out with the task, so it survives serialization. A unit that
        /// stays unresolved is worked out again on every read.
        /// </summary>
        public Unit OutputSingalUnit
        {
            get
            {
                if (string.IsNullOrEmpty(_OutputSingalUnit.Display)
                     || _OutputSingalUnit.Display == Unit.unknown.Display)
                {
                    // UUTType must be set before this getter runs with an unresolved unit, because
                    // UUTTypeID is read without a null check. For a transmitter, only the first
                    // UUT counts. If that UUT is not a TemperatureTransmitterInfo, the unit stays
                    // unresolved.
                    if (UUTType.UUTTypeID == UUTTypeConstant.T_TRANSMITTER
                        && UUTList != null && UUTList.Count > 0 && UUTList[0] != null)
                    {
                        var uut = UUTList[0] as TemperatureTransmitterInfo;
                        if (uut != null)
                        {
                            _OutputSingalUnit = Unit.Parse(uut.OutputSignal.Unit);//已经不需要判断空或者未知，外部设置会保证这部分Unit被正确设置
                        }
                    }
                    else if (UUTType.UUTTypeID == UUTTypeConstant.T_THERMOSTATIC_BATH)
                    {
                        _OutputSingalUnit = ResistanceUnit.Ohm;
                    }
                    else if (UUTType.UUTTypeID == UUTTypeConstant.T_CALIBRATION_FURNACE)
                    {
                        // For a furnace, the unit comes from the first reference sensor. With no
                        // reference sensors, the cached unit is left unchanged, and the next read
                        // tries again.
                        var ci = CalProfile.ReferenceSensors.FirstOrDefault();
                        if (ci != null) _OutputSingalUnit = ci.ElectricUnit;
                    }
                    else
                    {
                        // Every other UUT type, including the multiplex channel switch, gets its
                        // unit from TemperatureTestData.
                        _OutputSingalUnit = TemperatureTestData.GetDefaultDUTOutputSingalUnit(this.UUTType, this.CalProfile);//返回要求单位
                    }

                    // When the result equals ResistanceUnit.Ohm, its Display is set to "Ω" after
                    // resolution, so the symbol is the text that gets displayed.
                    if (_OutputSingalUnit == ResistanceUnit.Ohm) _OutputSingalUnit.Display = "Ω";
                }
                return _OutputSingalUnit;
            }
            // Assigning a unit whose Display is non-empty and not unknown pins it, and the getter
            // then skips derivation until RaiseOutputSingalUnitPropertyChanged resets the field.
            set { SetPropertyValue(ref _OutputSingalUnit, value, "OutputSingalUnit"); }
        }

        /// <summary>
        /// Not persisted, and assigned without SetPropertyValue. A deserialized task has this as
        /// null until someone sets it.
        /// </summary>
        [NonSerialized]
        private Dictionary<string, CalibrationRecord> _DUTRecords;
        public Dictionary<string, CalibrationRecord> DUTRecords
        {
            get { return _DUTRecords; }
            set { _DUTRecords = value; }
        }


        private Dictionary<string, string> _TemperatureCompensatingCablesDic;
        /// <summary>
        /// 分度类型,分度号对应的补偿导线类型
        /// </summary>
        public Dictionary<string, string> TemperatureCompensatingCablesDic
        {
            get { return _TemperatureCompensatingCablesDic; }
            set
            {
                SetPropertyValue(ref _TemperatureCompensatingCablesDic, value, () => this.TemperatureCompensatingCablesDic);
            }
        }

        /// <summary>
        /// 获取或设置作为被测设备的实验室设备信息
        /// </summary>
        public LabDevice LabDeviceDUTInfo
        {
            // Returns a value only when the first UUT entry is a TemperatureLabDeviceDUTInfo. A
            // null or empty list gives null, and so does a first entry of any other UUT kind.
            get
            {
                if (this.UUTList == null || UUTList.Count == 0) return null;
                if (!(this.UUTList[0] is TemperatureLabDeviceDUTInfo))
                    return null;
                return (this.UUTList[0] as TemperatureLabDeviceDUTInfo).DUTInfo;
            }
            // Replaces the whole UUTList rather than editing it. Null gives an empty list. A
            // device gives a one-entry list whose UUTID is taken from DeviceID, and any entries
            // already in the list are dropped.
            set
            {
                if (value == null)
                {
                    UUTList = new ObservableCollection<TemperatureUUTInfo>();
                }
                else
                {
                    UUTList = new ObservableCollection<TemperatureUUTInfo>()
                    {
                        new TemperatureLabDeviceDUTInfo()
                        {
                            UUTID = value.DeviceID,
                            DUTInfo = value
                        }
                    };
                }
                // The property has no backing field, so it raises its own change notice. The
                // UUTList assignment above goes through UUTList's setter.
                RaisePropertyChanged(() => this.LabDeviceDUTInfo);
            }
        }

        /// <summary>
        /// 获取定校类型需要的实验室设备
        /// </summary>
        public List<DeviceType> GetLabDeviceType(UUTType uutType)
        {
            // Maps the UUT type that is passed in, not the task's own UUTType, to the lab device
            // types it needs. The multiplex switch maps to two types. Any other type returns null
            // rather than an empty list, so callers must check for null.
            if (uutType.UUTTypeID == UUTTypeConstant.T_THERMOSTATIC_BATH)
                return new List<DeviceType>() { DeviceType.ThermostaticBath };
            else if (uutType.UUTTypeID == UUTTypeConstant.T_CALIBRATION_FURNACE)
                return new List<DeviceType>() { DeviceType.CalibrationFurnace };
            else if (uutType.UUTTypeID == UUTTypeConstant.T_MULTIPLEX_CHANNEL_SWITCH)
                return new List<DeviceType>() { DeviceType.MultiplexChannelSwitch, DeviceType.MultiChannelTemperatureCollector };
            else
                return null;
        }

        /// <summary>
        /// 通知被测设备输出单位已经被修改了。
        /// </summary>
        public void RaiseOutputSingalUnitPropertyChanged()
        {
            //先置空，再触发属性改变，这样靠反射获取OutputSingalUnit属性时，会执行get代码块，取得Unit
            this._OutputSingalUnit = Unit.unknown;
            // The next read of OutputSingalUnit sees the unknown unit and works the unit out again
            // from the current UUTType, UUTList and CalProfile.
            RaisePropertyChanged(() => OutputSingalUnit);
        }

        /// <summary>
        /// Channel profiles keyed by solution ID. This dictionary is persisted with the order and
        /// filled by SetChannelProfile.
        /// </summary>
        private Dictionary<string, TemperatureSolutionChannelProfile> _ChannelProfileDicts;
        public Dictionary<string, TemperatureSolutionChannelProfile> ChannelProfileDicts
        {
            get { return _ChannelProfileDicts; }
            set
            {
                SetPropertyValue(ref _ChannelProfileDicts, value, () => ChannelProfileDicts);
            }
        }

        /// <summary>
        /// 通过此方法获取选择的方案对应的通道配置信息。
        /// 工单中没有该方案的配置时，返回第一个具有相同数据采集设备的通道配置的副本；
        /// 仍没有时，从温度校准方案中取默认配置，都没有则返回null。
        /// </summary>
        public TemperatureSolutionChannelProfile GetChannelProfile(string solutionID, string dataAcquisitionDeviceSystemID)
        {
            // Resolves the profile in three steps, and each step runs only if the one before left
            // profile null. Example: with entry "A" holding a profile for device "D1",
            // GetChannelProfile("B", "D1") returns a clone of A's profile. GetChannelProfile("B",
            // "D2") falls through to the defaults in CalProfile.
            TemperatureSolutionChannelProfile profile = null;
            try
            {
                if (ChannelProfileDicts != null)
                {
                    // A key that is present but holds null leaves profile null. The similar-device
                    // search is then skipped, and the CalProfile fallback runs.
                    if (ChannelProfileDicts.ContainsKey(solutionID))
                    {
                        profile = ChannelProfileDicts[solutionID];
                    }
                    else
                    {
                        // The first entry in dictionary enumeration order whose
                        // DataAcquisitionDeviceSystemID matches is used, even if several entries
                        // match.
                        foreach (var kvp in ChannelProfileDicts)
                        {
                            if (kvp.Value.DataAcquisitionDeviceSystemID == dataAcquisitionDeviceSystemID)
                            {
                                // The stored profile goes through
                                // CloneHelper.CloneSerialiableObject rather than being returned as
                                // the dictionary's own reference.
                                profile = CloneHelper.CloneSerialiableObject<TemperatureSolutionChannelProfile>(kvp.Value);
                                break;
                            }
                        }
                    }
                }
                // Searches all enabled test items and all of their points. There is no break, so
                // the last point whose subscribed solution has a matching SolutionID wins.
                // Example: if two points subscribe to solution "S", the second point's
                // DefaultChannelProfile is returned.
                if (profile == null)
                {
                    //如果工单与方案都没有对应通道配置则先从温度校准方案中取默认配置
                    if (CalProfile != null && CalProfile.TestItems != null)
                    {
                        foreach (var item in CalProfile.TestItems)
                        {
                            if (item.IsEnable)
                            {
                                foreach (var pt in item.Points)
                                {
                                    if (pt != null && pt.SubscribedTestSolution != null && pt.SubscribedTestSolution.SolutionID == solutionID)
                                    {
                                        profile = pt.SubscribedTestSolution.DefaultChannelProfile;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and not rethrown. The caller gets whatever profile had
                // been found before the failure, which may be null.
                Cal2Logger.Instance.Exception(ex);
            }
            return profile;
        }

        /// <summary>
        /// 保存通道配置到工单中
        /// </summary>
        public void SetChannelProfile(string solutionID, TemperatureSolutionChannelProfile profile)
        {
            // The dictionary is created through the property setter, so this first creation goes
            // through SetPropertyValue. Later key updates change the dictionary in place and do
            // not.
            if (ChannelProfileDicts == null) ChannelProfileDicts = new Dictionary<string, TemperatureSolutionChannelProfile>();
            // Overwrites an existing entry or adds a new one, so each solution ID holds at most
            // one profile. A null solutionID makes Dictionary throw ArgumentNullException, which
            // is not caught here.
            if (ChannelProfileDicts.ContainsKey(solutionID))
                ChannelProfileDicts[solutionID] = profile;
            else
                ChannelProfileDicts.Add(solutionID, profile);
        }

        /// <summary>
        /// Not persisted. The initializer gives a new task an empty list, but a deserialized task
        /// can hold null here.
        /// </summary>
        [NonSerialized]
        private List<ChannelConfigInfo> _ChannelConfigInfo = new List<ChannelConfigInfo>();
        public List<ChannelConfigInfo> ChannelConfigInfo
        {
            get { return _ChannelConfigInfo; }
            set { SetPropertyValue(ref _ChannelConfigInfo, value, "ChannelConfigInfo"); }
        }

        private string _WorkMedium;
        public string WorkMedium
        {
            get { return _WorkMedium; }
            set
            {
                SetPropertyValue(ref _WorkMedium, value, () => WorkMedium);
            }
        }
        private string _TopHorizontalPlantDepth;
        public string TopHorizontalPlantDepth
        {
            get { return _TopHorizontalPlantDepth; }
            set
            {
                SetPropertyValue(ref _TopHorizontalPlantDepth, value, () => TopHorizontalPlantDepth);
            }
        }
        private string _BottomHorizontalPlantDepth;
        public string BottomHorizontalPlantDepth
        {
            get { return _BottomHorizontalPlantDepth; }
            set
            {
                SetPropertyValue(ref _BottomHorizontalPlantDepth, value, () => BottomHorizontalPlantDepth);
            }
        }
        /// <summary>
        /// 是否校验Hart温度变送器
        /// </summary>
        public bool IsCalibrationHARTTransmitter()
        {
            // Returns false unless the task's UUTType is the temperature transmitter type.
            // Otherwise it returns true when any UUT in the list is a TemperatureTransmitterInfo
            // whose sub-type ID equals 22001020. UUTs of other kinds never match.
            if (this.UUTType == null
                || this.UUTType.UUTTypeID != UUTTypeConstant.T_TRANSMITTER)
                return false;
            if (UUTList != null)
            {
                return UUTList.Any(uut =>
                {
                    var t = uut as TemperatureTransmitterInfo;
                    if (t != null)
                        return t.SubUUTType.UUTTypeID == 22001020;
                    return false;
                });
            }
            return false;
        }

        /// <summary>
        /// 为Hart温度变送器设置过程变量
        /// </summary>
        public void SetHARTTransmitterProcessValue()
        {
            // Copies CalSetting.SelectedHART into each transmitter whose sub-type ID is 22001020,
            // the same literal IsCalibrationHARTTransmitter checks. CalSetting must be non-null
            // whenever at least one UUT matches.
            if (UUTList == null) return;
            foreach (var uut in UUTList)
            {
                var t = uut as TemperatureTransmitterInfo;
                if (t != null && t.SubUUTType.UUTTypeID == 22001020)
                    t.HARTProcessItem = this.CalSetting.SelectedHART;
            }
        }


        /// <summary>
        /// 是否需要设置数据采集时间。
        /// </summary>
        public bool IsNeedSetDataAcquisitionInterval()
        {
            // Depends only on whether CalConfiguration is assigned. Because that field is not
            // persisted, this returns false on a freshly deserialized task.
            if (CalConfiguration != null)
                return true;
            return false;
        }
    }
    /// <summary>
    /// A small value type used like an enumeration. Each instance pairs a byte ID with a localized
    /// display name. Equality, hashing and Parse all use the ID alone.
    /// </summary>
    [Serializable]
    public struct TemperatureCalTaskStatus
    {
        private byte _ID;
        public byte ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        private string _TypeName;
        public string TypeName
        {
            get { return _TypeName; }
            set { _TypeName = value; }
        }
        /// <summary>
        /// These static instances are filled once by the static constructor, before the type is
        /// first used.
        /// </summary>
        private static TemperatureCalTaskStatus _None;
        public static TemperatureCalTaskStatus None
        {
            get { return TemperatureCalTaskStatus._None; }
        }
        private static TemperatureCalTaskStatus _UnFinished;
        public static TemperatureCalTaskStatus UnFinished
        {
            get { return TemperatureCalTaskStatus._UnFinished; }
        }
        private static TemperatureCalTaskStatus _Pending;
        public static TemperatureCalTaskStatus Pending
        {
            get { return TemperatureCalTaskStatus._Pending; }
        }
        private static TemperatureCalTaskStatus _Calibrating;
        public static TemperatureCalTaskStatus Calibrating
        {
            get { return TemperatureCalTaskStatus._Calibrating; }
        }
        private static TemperatureCalTaskStatus _Finished;
        public static TemperatureCalTaskStatus Finished
        {
            get { return TemperatureCalTaskStatus._Finished; }
        }
        private static TemperatureCalTaskStatus _All;
        public static TemperatureCalTaskStatus All
        {
            get { return TemperatureCalTaskStatus._All; }
        }

        /// <summary>
        /// Display names are fetched from LanguageHelper only once, when the type is first used.
        /// Changing the language afterwards does not change TypeName. IDs are 0, 5, 10, 20, 30 and
        /// 40.
        /// </summary>
        static TemperatureCalTaskStatus()
        {
            // None and UnFinished get their text from the same language key, but they have
            // different IDs, so they compare unequal.
            _None = new TemperatureCalTaskStatus(0, LanguageHelper.Instance.GetString("LANG_TEMPERATURE_CALTASK_STATUS_UNFINISHED"));
            _UnFinished = new TemperatureCalTaskStatus(5, LanguageHelper.Instance.GetString("LANG_TEMPERATURE_CALTASK_STATUS_UNFINISHED"));
            _Pending = new TemperatureCalTaskStatus(10, LanguageHelper.Instance.GetString("LANG_TEMPERATURE_CALTASK_STATUS_PENDING"));
            _Calibrating = new TemperatureCalTaskStatus(20, LanguageHelper.Instance.GetString("LANG_TEMPERATURE_CALTASK_STATUS_CALIBRATING"));
            _Finished = new TemperatureCalTaskStatus(30, LanguageHelper.Instance.GetString("LANG_TEMPERATURE_CALTASK_STATUS_FINISHED"));
            _All = new TemperatureCalTaskStatus(40, LanguageHelper.Instance.GetString("LANG_TEMPERATURE_CALTASK_STATUS_ALL"));
        }

        private TemperatureCalTaskStatus(byte id, string typeName)
        {
            this._ID = id;
            this._TypeName = typeName;
        }

        /// <summary>
        /// Builds a new list on each call, with five entries. None is not included.
        /// </summary>
        public static List<TemperatureCalTaskStatus> GetAllStatus()
        {
            return new List<TemperatureCalTaskStatus>() { UnFinished, Pending, Calibrating, Finished, All };
        }

        public override string ToString()
        {
            return this.TypeName;
        }

        /// <summary>
        /// Only ID is compared. Two statuses with the same ID but different TypeName are equal.
        /// </summary>
        public static bool operator ==(TemperatureCalTaskStatus p1, TemperatureCalTaskStatus p2)
        {
            return p1.ID == p2.ID;
        }

        public static bool operator !=(TemperatureCalTaskStatus p1, TemperatureCalTaskStatus p2)
        {
            return p1.ID != p2.ID;
        }

        /// <summary>
        /// Looks up the ID among GetAllStatus. Parse(20) returns Calibrating. Parse(0), or an
        /// unknown ID such as 7, returns the default struct: ID 0 and a null TypeName, which ==
        /// None.
        /// </summary>
        public static TemperatureCalTaskStatus Parse(byte id)
        {
            List<TemperatureCalTaskStatus> list = GetAllStatus();
            return list.FirstOrDefault(t => t.ID == id);
        }

        /// <summary>
        /// The unboxing cast throws for null or for any object that is not a
        /// TemperatureCalTaskStatus. The catch turns that into false.
        /// </summary>
        public override bool Equals(object obj)
        {
            try
            {
                TemperatureCalTaskStatus temp = (TemperatureCalTaskStatus)obj;
                return this.ID == temp.ID;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Uses the ID as the hash, which fits Equals: equal statuses always have the same ID.
        /// </summary>
        public override int GetHashCode()
        {
            return this.ID;
        }
    }


    /// <summary>
    /// The task for a space temperature field. It has the same header fields and status type as
    /// TemperatureCalTask, but a single DUTInfo in place of a UUT list, plus a collection of
    /// process records.
    /// </summary>
    [Serializable]
    public class TempFieldCalTask : SimpleViewModel
    {
        public TempFieldCalTask()
        {
            // Only CalProfile is created here. ProcessRecordInfo and DUTInfo start as null until
            // they are assigned.
            CalProfile = new TempFieldCalibrationProfile();
        }

        [NonSerialized]
        private bool _IsCopy = false;
        public bool IsCopy
        {
            get { return _IsCopy; }
            set
            {
                SetPropertyValue(ref _IsCopy, value, () => this.IsCopy);
            }
        }

        private string _TaskID;
        public string TaskID
        {
            get { return _TaskID; }
            set { SetPropertyValue(ref _TaskID, value, "TaskID"); }
        }

        private string _TaskName;
        public string TaskName
        {
            get { return _TaskName; }
            set { SetPropertyValue(ref _TaskName, value, "TaskName"); }
        }

        [NonSerialized]
        private SerialNumber _TaskNameSerialNumber;
        public SerialNumber TaskNameSerialNumber
        {
            get { return _TaskNameSerialNumber; }
            set { _TaskNameSerialNumber = value; }
        }


        private UUTType _UUTType;
        public UUTType UUTType
        {
            get { return _UUTType; }
            set { SetPropertyValue(ref _UUTType, value, "UUTType"); }
        }

        private string _CalConfigurationID;
        public string CalConfigurationID
        {
            get { return _CalConfigurationID; }
            set { SetPropertyValue(ref _CalConfigurationID, value, "CalConfigurationID"); }
        }

        /// <summary>
        /// Only CalConfigurationID is persisted. This object has to be assigned again after
        /// deserialization.
        /// </summary>
        [NonSerialized]
        private UUTConfiguration _CalConfiguration;
        public UUTConfiguration CalConfiguration
        {
            get { return _CalConfiguration; }
            set
            {
                if (SetPropertyValue(ref _CalConfiguration, value, "CalConfiguration"))
                {
                }
            }
        }

        private DateTime _CreateDate;
        public DateTime CreateDate
        {
            get { return _CreateDate; }
            set { SetPropertyValue(ref _CreateDate, value, "CreateDate"); }
        }

        private DateTime _UpdateDate;
        public DateTime UpdateDate
        {
            get { return _UpdateDate; }
            set { SetPropertyValue(ref _UpdateDate, value, "UpdateDate"); }
        }

        private string _Creator;
        public string Creator
        {
            get { return _Creator; }
            set { SetPropertyValue(ref _Creator, value, "Creator"); }
        }

        private DateTime? _ScheduleCalDate;
        public DateTime? ScheduleCalDate
        {
            get { return _ScheduleCalDate; }
            set { SetPropertyValue(ref _ScheduleCalDate, value, "ScheduleCalDate"); }
        }

        private DateTime? _CalDate;
        public DateTime? CalDate
        {
            get { return _CalDate; }
            set { SetPropertyValue(ref _CalDate, value, "CalDate"); }
        }

        private string _Verifier;
        public string Verifier
        {
            get { return _Verifier; }
            set { SetPropertyValue(ref _Verifier, value, "Verifier"); }
        }

        private TemperatureCalTaskStatus _Status = TemperatureCalTaskStatus.None;
        public TemperatureCalTaskStatus Status
        {
            get { return _Status; }
            set { SetPropertyValue(ref _Status, value, "Status"); }
        }

        private BusinessType _BusinessType = BusinessType.Unknow;
        public BusinessType BusinessType
        {
            get { return _BusinessType; }
            set { SetPropertyValue(ref _BusinessType, value, "BusinessType"); }
        }

        /// <summary>
        /// Persisted with the task, and starts as null. Code that adds records has to assign a
        /// collection first.
        /// </summary>
        private ObservableCollection<CalibrateProcessInfo> _ProcessRecordInfo;
        public ObservableCollection<CalibrateProcessInfo> ProcessRecordInfo
        {
            get { return _ProcessRecordInfo; }
            set { SetPropertyValue(ref _ProcessRecordInfo, value, "ProcessRecordInfo"); }
        }

        private SpaceTemperatureFieldUUTInfo _DUTInfo;
        public SpaceTemperatureFieldUUTInfo DUTInfo
        {
            get { return _DUTInfo; }
            set { SetPropertyValue(ref _DUTInfo, value, "DUTInfo"); }
        }

        /// <summary>
        /// Not persisted, and assigned directly without SetPropertyValue.
        /// </summary>
        [NonSerialized] private Dictionary<string, CalibrationRecord> _DUTRecords;
        public Dictionary<string, CalibrationRecord> DUTRecords
        {
            get { return _DUTRecords; }
            set { _DUTRecords = value; }
        }

        private TempFieldCalibrationProfile _CalProfile;
        public TempFieldCalibrationProfile CalProfile
        {
            get { return _CalProfile; }
            set { SetPropertyValue(ref _CalProfile, value, "CalProfile"); }
        }
    }
}
