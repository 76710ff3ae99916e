/*
 * Backs a dialog where the user picks what to import: calibration tasks or DUT records, any of 19
 * device kinds, optional create and update date ranges, a latest-count limit, a name prefix and a
 * save-alongside option. The constructor takes the query mode from its argument and then restores
 * the other choices from an INI file. OK writes the choices back and checks that each enabled date
 * range is filled and that at least one kind is ticked, and only then calls
 * RaiseCloseRequest(true). Select-all, invert and per-tile click commands change the kind flags
 * through their setters, so bound views see each change.
 */
using System;
using System.IO;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCEXTaskImportAssistant
{
    /// <summary>
    /// Holds the dialog state as change-notifying properties. Every setter goes through
    /// SetPropertyValue, so assigning a property, not its field, is what refreshes the bindings.
    /// The QueryTask and QueryDUT setters keep the two modes exclusive. Persistence uses the
    /// "Config" section of ImportDPCEXTaskAssistFile, except IsShowMoreConditions, which lives in
    /// ImportDPC2TaskAssistFile.
    /// </summary>
    public class TaskKindSelectViewModel : ViewModel
    {
        #region ====== Binding Properties ============
        #region 生成 / 更新 时间 及次数
        /// <summary>
        ///     开启  生成/更新时间
        /// </summary>
        private bool _IsEnableUpdateTime = false;

        /// <summary>
        /// Enables the creation-time range filter. When false, the constructor skips reading
        /// CreateStartTimes/CreateEndTimes and OK skips both writing and validating them.
        /// </summary>
        private bool _IsEnableCreateTime = false;

        /// <summary>
        ///     开启 最近数
        /// </summary>
        private bool _IsEnableLatestCount = false;

        /// <summary>
        ///    最近数
        /// </summary>
        private int _LatestCounts = 0;
        #endregion

        #region 需求：弹出一个窗体，输入字符前缀，导入的时候，只要以这个字符开头的产品仍档即可。
        /// <summary>
        /// This default survives only when the INI file is absent or loading throws before the
        /// Prefix line. If the file exists and loading gets that far, the stored value replaces it
        /// with no empty check.
        /// </summary>
        private string _Prefix = "32X_";

        public string Prefix
        {
            get { return _Prefix; }
            set { SetPropertyValue(ref _Prefix, value, "Prefix"); }
        }
        #endregion

        #region ======================== 增加一个选项功能：保存仪表档时，顺带保存校准任务
        /// <summary>
        /// Unlike Prefix, this flag is only overwritten on load when the stored text is non-empty,
        /// so an empty value leaves it false.
        /// </summary>
        private bool _SaveDUTWhileSaveRecord = false;

        public bool SaveDUTWhileSaveRecord
        {
            get { return _SaveDUTWhileSaveRecord; }
            set { SetPropertyValue(ref _SaveDUTWhileSaveRecord, value, () => SaveDUTWhileSaveRecord); }
        }

        #endregion

        

        /// <summary>
        /// The date-range values are plain strings. This class never parses them as dates; OK only
        /// rejects a null or empty start or end when the matching range is enabled.
        /// </summary>
        public string UpdateStartTimes
        {
            get { return _UpdateStartTimes; }
            set { SetPropertyValue(ref _UpdateStartTimes, value, "UpdateStartTimes"); }
        }
        public string UpdateEndTimes
        {
            get { return _UpdateEndTimes; }
            set { SetPropertyValue(ref _UpdateEndTimes, value, "UpdateEndTimes"); }
        }

        public string CreateStartTimes
        {
            get { return _CreateStartTimes; }
            set { SetPropertyValue(ref _CreateStartTimes, value, "CreateStartTimes"); }
        }
        public string CreateEndTimes
        {
            get { return _CreateEndTimes; }
            set { SetPropertyValue(ref _CreateEndTimes, value, "CreateEndTimes"); }
        }

        public bool IsEnableUpdateTime
        {
            get { return _IsEnableUpdateTime; }
            set { SetPropertyValue(ref _IsEnableUpdateTime, value, "IsEnableUpdateTime"); }
        }

        public bool IsEnableCreateTime
        {
            get { return _IsEnableCreateTime; }
            set { SetPropertyValue(ref _IsEnableCreateTime, value, "IsEnableCreateTime"); }
        }

        public bool IsEnableLatestCount
        {
            get { return _IsEnableLatestCount; }
            set { SetPropertyValue(ref _IsEnableLatestCount, value, "IsEnableLatestCount"); }
        }

        /// <summary>
        /// 查询 最近数
        /// </summary>
        public int LatestCounts
        {
            get { return _LatestCounts; }
            set { SetPropertyValue(ref _LatestCounts, value, "LatestCounts"); }
        }

        /// <summary>
        /// 查询Task校准任务
        /// </summary>
        public bool QueryTask
        {
            get { return _QueryTask; }
            set
            {
                // SetPropertyValue returns whether anything changed. Only a real change to true
                // clears QueryDUT. Clearing QueryDUT to false runs its setter with value false,
                // which does not touch QueryTask again, so the two setters cannot recurse
                // endlessly.
                if (SetPropertyValue(ref _QueryTask, value, () => QueryTask))
                {
                    if (value) QueryDUT = false;
                }
            }
        }
        private string _UpdateStartTimes;
        private string _UpdateEndTimes;
        private string _CreateStartTimes;
        private string _CreateEndTimes;
        private bool _QueryTask;



        /// <summary>
        /// 查询DUT档案
        /// </summary>
        public bool QueryDUT
        {
            get { return _QueryDUT; }
            set
            {
                // Mirrors the QueryTask setter. Setting this to true clears QueryTask, so the two
                // modes are never left both true through these setters. Setting either one to
                // false leaves the other unchanged, so both can still end up false.
                if (SetPropertyValue(ref _QueryDUT, value, () => QueryDUT))
                {
                    if (value) QueryTask = false;
                }
            }
        }
        private bool _QueryDUT;

        /// <summary>
        /// DeviceNo and DeviceName are held in memory only. Neither the constructor nor OK reads or
        /// writes them in the INI file, so their values live only as long as this instance.
        /// </summary>
        public string DeviceNo
        {
            get { return _DeviceNo; }
            set { SetPropertyValue(ref _DeviceNo, value, () => DeviceNo); }
        }
        private string _DeviceNo;

        public string DeviceName
        {
            get { return _DeviceName; }
            set { SetPropertyValue(ref _DeviceName, value, () => DeviceName); }
        }
        private string _DeviceName;

        /// <summary>
        /// Computed once in the constructor by comparing ACalProductInfo.Company with
        /// CompanyName.ConST. It is never persisted or recomputed afterwards.
        /// </summary>
        public bool IsConSTSoft
        {
            get { return _IsConSTSoft; }
            set { SetPropertyValue(ref _IsConSTSoft, value, () => IsConSTSoft); }
        }
        private bool _IsConSTSoft;

        /// <summary>
        /// Persisted in ImportDPC2TaskAssistFile rather than the file used for every other setting.
        /// A change to either file path therefore affects these settings separately.
        /// </summary>
        public bool IsShowMoreConditions
        {
            get { return _IsShowMoreConditions; }
            set { SetPropertyValue(ref _IsShowMoreConditions, value, () => IsShowMoreConditions); }
        }
        private bool _IsShowMoreConditions;
        #endregion

        #region ====== Binding Properties ============
        /// <summary>
        /// 指针表
        /// </summary>
        public bool IsSelectedDial
        {
            get { return _IsSelectedDial; }
            set { SetPropertyValue(ref _IsSelectedDial, value, () => IsSelectedDial); }
        }
        private bool _IsSelectedDial;
        /// <summary>
        /// 数字表
        /// </summary>
        public bool IsSelectedDigital
        {
            get { return _IsSelectedDigital; }
            set { SetPropertyValue(ref _IsSelectedDigital, value, () => IsSelectedDigital); }
        }
        private bool _IsSelectedDigital;
        /// <summary>
        /// 变送器
        /// </summary>
        public bool IsSelectedTransmitter
        {
            get { return _IsSelectedTransmitter; }
            set { SetPropertyValue(ref _IsSelectedTransmitter, value, () => IsSelectedTransmitter); }
        }
        private bool _IsSelectedTransmitter;
        /// <summary>
        /// 开关
        /// </summary>
        public bool IsSelectedSwitch
        {
            get { return _IsSelectedSwitch; }
            set { SetPropertyValue(ref _IsSelectedSwitch, value, () => IsSelectedSwitch); }
        }
        private bool _IsSelectedSwitch;
        /// <summary>
        /// IP转换器
        /// </summary>
        public bool IsSelectedIPConverter
        {
            get { return _IsSelectedIPConverter; }
            set { SetPropertyValue(ref _IsSelectedIPConverter, value, () => IsSelectedIPConverter); }
        }
        private bool _IsSelectedIPConverter;

        /// <summary>
        /// 传感器
        /// </summary>
        public bool IsSelectedSensor
        {
            get { return _IsSelectedSensor; }
            set { SetPropertyValue(ref _IsSelectedSensor, value, () => IsSelectedSensor); }
        }
        private bool _IsSelectedSensor=false;

        /// <summary>
        /// 温度显示器
        /// </summary>
        public bool IsSelectedTemperatureIndicator
        {
            get { return _IsSelectedTemperatureIndicator; }
            set { SetPropertyValue(ref _IsSelectedTemperatureIndicator, value, () => IsSelectedTemperatureIndicator); }
        }
        private bool _IsSelectedTemperatureIndicator;
        /// <summary>
        /// 温度变送器
        /// </summary>
        public bool IsSelectedTemperatureTransmitters
        {
            get { return _IsSelectedTemperatureTransmitters; }
            set { SetPropertyValue(ref _IsSelectedTemperatureTransmitters, value, () => IsSelectedTemperatureTransmitters); }
        }
        private bool _IsSelectedTemperatureTransmitters;

        /// <summary>
        /// 带传感器（TMT187）
        /// </summary>
        public bool IsSelectedTempTransmittersWithSensor
        {
            get { return _IsSelectedTempTransmittersWithSensor; }
            set { SetPropertyValue(ref _IsSelectedTempTransmittersWithSensor, value, () => IsSelectedTempTransmittersWithSensor); }
        }
        private bool _IsSelectedTempTransmittersWithSensor;

        /// <summary>
        /// 温度开关
        /// </summary>
        public bool IsSelectedTemperatureSwitches
        {
            get { return _IsSelectedTemperatureSwitches; }
            set { SetPropertyValue(ref _IsSelectedTemperatureSwitches, value, () => IsSelectedTemperatureSwitches); }
        }
        private bool _IsSelectedTemperatureSwitches;

        /// <summary>
        /// T温度开关
        /// </summary>
        public bool IsSelectedTTemperatureSwitches
        {
            get { return _IsSelectedTTemperatureSwitches; }
            set { SetPropertyValue(ref _IsSelectedTTemperatureSwitches, value, () => IsSelectedTTemperatureSwitches); }
        }
        private bool _IsSelectedTTemperatureSwitches;

        /// <summary>
        /// 回路显示器
        /// </summary>
        public bool IsSelectedLoopIndicators
        {
            get { return _IsSelectedLoopIndicators; }
            set { SetPropertyValue(ref _IsSelectedLoopIndicators, value, () => IsSelectedLoopIndicators); }
        }
        private bool _IsSelectedLoopIndicators;
        /// <summary>
        /// 信号隔离器
        /// </summary>
        public bool IsSelectedSignalIsolator
        {
            get { return _IsSelectedSignalIsolator; }
            set { SetPropertyValue(ref _IsSelectedSignalIsolator, value, () => IsSelectedSignalIsolator); }
        }
        private bool _IsSelectedSignalIsolator;
        /// <summary>
        /// 传送器
        /// </summary>
        public bool IsSelectedSensorsTransmitters
        {
            get { return _IsSelectedSensorsTransmitters; }
            set { SetPropertyValue(ref _IsSelectedSensorsTransmitters, value, () => IsSelectedSensorsTransmitters); }
        }
        private bool _IsSelectedSensorsTransmitters;
        /// <summary>
        /// 限位开关和警报
        /// </summary>
        public bool IsSelectedLimitSwitchesAlarms
        {
            get { return _IsSelectedLimitSwitchesAlarms; }
            set { SetPropertyValue(ref _IsSelectedLimitSwitchesAlarms, value, () => IsSelectedLimitSwitchesAlarms); }
        }
        private bool _IsSelectedLimitSwitchesAlarms;
        /// <summary>
        /// 差压流量计
        /// </summary>
        public bool IsSelectedDeltaPressureFlowmeters
        {
            get { return _IsSelectedDeltaPressureFlowmeters; }
            set { SetPropertyValue(ref _IsSelectedDeltaPressureFlowmeters, value, () => IsSelectedDeltaPressureFlowmeters); }
        }
        private bool _IsSelectedDeltaPressureFlowmeters;

        /// <summary>
        /// 即时流量计
        /// </summary>
        public bool IsSelectedInstantaneousFlowmeters
        {
            get { return _IsSelectedInstantaneousFlowmeters; }
            set { SetPropertyValue(ref _IsSelectedInstantaneousFlowmeters, value, () => IsSelectedInstantaneousFlowmeters); }
        }
        private bool _IsSelectedInstantaneousFlowmeters;

        /// <summary>
        /// 流量积算器
        /// </summary>
        public bool IsSelectedFlowVolumeTotalizers
        {
            get { return _IsSelectedFlowVolumeTotalizers; }
            set { SetPropertyValue(ref _IsSelectedFlowVolumeTotalizers, value, () => IsSelectedFlowVolumeTotalizers); }
        }
        private bool _IsSelectedFlowVolumeTotalizers;

        /// <summary>
        /// 转速表/涡街流量计/磁式流量计/量筒/称量
        /// </summary>
        public bool IsSelectedTachometersVortexMeters
        {
            get { return _IsSelectedTachometersVortexMeters; }
            set { SetPropertyValue(ref _IsSelectedTachometersVortexMeters, value, () => IsSelectedTachometersVortexMeters); }
        }
        private bool _IsSelectedTachometersVortexMeters;

        #endregion

        /// <summary>
        /// The query mode comes from the argument and is never restored from the INI file, even
        /// though OK writes QueryTask and QueryDUT there. After the mode, the constructor creates
        /// the commands, sets IsConSTSoft, and then loads the saved selections.
        /// </summary>
        public TaskKindSelectViewModel(bool isQueryDUT)
        {
            // Setting QueryDUT first and QueryTask second leaves exactly one mode true. For
            // isQueryDUT = false, QueryDUT stays false and then QueryTask = true clears QueryDUT
            // again. For true, QueryDUT = true clears QueryTask, and the second line assigns false
            // again.
            QueryDUT = isQueryDUT;
            QueryTask = !isQueryDUT;
            AllCheckedCommand = new DelegateCommand(AllChecked);
            InverseAllCommand = new DelegateCommand(InverseAll);
            OKCommand = new DelegateCommand(OK);
            ExitCommand = new DelegateCommand(Exit);
            MouseClickCommand = new DelegateCommand<string>(MouseClick);
            IsConSTSoft = ACalProductInfo.Company == CompanyName.ConST;
            // Loading runs in one try block. If any bool.Parse or int.Parse throws, for example on
            // empty or non-boolean text, the exception is logged and every later assignment is
            // skipped. Properties assigned before the failure keep their loaded values, and the
            // rest keep their defaults.
            try
            {
                // Only the main file's existence is checked. When it is missing, nothing is read
                // at all, including IsShowMoreConditions from the other file. Every flag then
                // stays false, the date strings stay null and Prefix keeps its default.
                if (File.Exists(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile))
                {
                    // bool.Parse accepts "True" or "False" in any letter case, with surrounding
                    // whitespace allowed. This is the same text that bool.ToString() writes in OK,
                    // so values this class saved round-trip.
                    IsSelectedDial =
                        bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "IsSelectedDial"));
                    IsSelectedDigital =
                        bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "IsSelectedDigital"));
                    IsSelectedTransmitter =
                        bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "IsSelectedTransmitter"));
                    IsSelectedSwitch =
                        bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "IsSelectedSwitch"));
                    IsSelectedIPConverter =
                        bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "IsSelectedIPConverter"));
                    IsSelectedSensor =
                        bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "IsSelectedSensor"));
                    IsSelectedTemperatureIndicator =
                        bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "IsSelectedTemperatureIndicator"));
                    IsSelectedTemperatureTransmitters =
                        bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "IsSelectedTemperatureTransmitters"));
                    IsSelectedTempTransmittersWithSensor =
                        bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "IsSelectedTempTransmittersWithSensor"));
                    IsSelectedTemperatureSwitches =
                        bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "IsSelectedTemperatureSwitches"));
                    IsSelectedTTemperatureSwitches =
                        bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "IsSelectedTTemperatureSwitches"));
                    IsSelectedLimitSwitchesAlarms =
                        bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "IsSelectedLimitSwitchesAlarms"));
                    IsSelectedLoopIndicators =
                        bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "IsSelectedLoopIndicators"));
                    IsSelectedSensorsTransmitters =
                        bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "IsSelectedSensorsTransmitters"));
                    // The INI key is "IsSelectedSignalIsolatorConverters", not the property name.
                    // OK writes the same key, so both places must be changed together or saved
                    // selections stop loading.
                    IsSelectedSignalIsolator =
                        bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "IsSelectedSignalIsolatorConverters"));
                    IsSelectedDeltaPressureFlowmeters =
                        bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "IsSelectedDeltaPressureFlowmeters"));
                    IsSelectedFlowVolumeTotalizers = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config",
                        "IsSelectedFlowVolumeTotalizers"));
                    IsSelectedInstantaneousFlowmeters = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config",
                        "IsSelectedInstantaneousFlowmeters"));
                    IsSelectedTachometersVortexMeters = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config",
                        "IsSelectedTachometersVortexMeters"));
                    IsEnableCreateTime = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "IsEnableCreateTime"));
                    IsEnableUpdateTime = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "IsEnableUpdateTime"));
                    IsEnableLatestCount = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "IsEnableLatestCount"));
                    // This value is read from ImportDPC2TaskAssistFile, yet it still runs only
                    // after the main file's existence check passes. If this read throws, the date
                    // ranges, LatestCounts, Prefix and SaveDUTWhileSaveRecord below are not loaded
                    // either.
                    IsShowMoreConditions =bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsShowMoreConditions"));
                    
                    // The range strings are read only when their flag just loaded as true. A
                    // disabled range leaves its strings null, even if earlier values remain in the
                    // file from a time when the range was enabled.
                    if (IsEnableCreateTime)
                    {
                        CreateStartTimes = INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "CreateStartTimes");
                        CreateEndTimes = INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "CreateEndTimes");
                    }
                    if (IsEnableUpdateTime)
                    {
                        UpdateStartTimes = INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "UpdateStartTimes");
                        UpdateEndTimes = INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "UpdateEndTimes");
                    }

                    if (IsEnableLatestCount)
                    {
                        // Parsed only when the count filter is enabled, so stale or malformed
                        // count text does not break loading while the filter is off. When enabled,
                        // non-numeric text throws into the catch below.
                        LatestCounts = int.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "LatestCounts"));
                    }

                    Prefix = INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "Prefix");


                    // The value is read as text first so an empty string can be skipped before
                    // bool.Parse, which would throw on it.
                    var temp = INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "SaveDUTWhileSaveRecord");

                    if (!string.IsNullOrEmpty(temp))
                        SaveDUTWhileSaveRecord = bool.Parse(temp);

                }
            }
            catch (Exception ex)
            {
                // Exceptions are only logged, so the dialog still opens with whatever was loaded
                // before the failure.
                Cal2Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// All commands are created in the constructor and their setters are private, so a view
        /// binding to them always gets the same instances.
        /// </summary>
        public IDelegateCommand AllCheckedCommand { get; private set; }
        public IDelegateCommand InverseAllCommand { get; private set; }
        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand ExitCommand { get; private set; }
        public IDelegateCommand MouseClickCommand { get;private set; }
        /// <summary>
        /// Chained assignment runs right to left: the rightmost property is set to true, and each
        /// setter in turn is invoked with true. All 19 kind flags end up true, and each one raises
        /// its own change notification.
        /// </summary>
        private void AllChecked()
        {
            IsSelectedDial = IsSelectedDigital = IsSelectedTransmitter = IsSelectedSwitch=
            IsSelectedIPConverter = IsSelectedSensor = true;

            IsSelectedTemperatureIndicator = IsSelectedTemperatureTransmitters = IsSelectedTempTransmittersWithSensor=
            IsSelectedTemperatureSwitches = IsSelectedTTemperatureSwitches = true;

            IsSelectedLimitSwitchesAlarms = IsSelectedLoopIndicators = IsSelectedSensorsTransmitters=
            IsSelectedSignalIsolator = true;

            IsSelectedDeltaPressureFlowmeters = IsSelectedFlowVolumeTotalizers = IsSelectedInstantaneousFlowmeters=
            IsSelectedTachometersVortexMeters = true;
        }

        /// <summary>
        /// Flips each of the 19 kind flags separately. For example, 3 ticked kinds become 16 ticked
        /// and 16 unticked become 3. Calling it twice restores the original selection.
        /// </summary>
        private void InverseAll()
        {
            IsSelectedDial = !IsSelectedDial;
            IsSelectedDigital = !IsSelectedDigital;
            IsSelectedTransmitter = !IsSelectedTransmitter;
            IsSelectedSwitch = !IsSelectedSwitch;
            IsSelectedIPConverter = !IsSelectedIPConverter;
            IsSelectedSensor = !IsSelectedSensor;

            IsSelectedTemperatureIndicator = !IsSelectedTemperatureIndicator;
            IsSelectedTemperatureTransmitters = !IsSelectedTemperatureTransmitters;
            IsSelectedTempTransmittersWithSensor = !IsSelectedTempTransmittersWithSensor;
            IsSelectedTemperatureSwitches = !IsSelectedTemperatureSwitches;
            IsSelectedTTemperatureSwitches = !IsSelectedTTemperatureSwitches;

            IsSelectedLimitSwitchesAlarms = !IsSelectedLimitSwitchesAlarms;
            IsSelectedLoopIndicators = !IsSelectedLoopIndicators;
            IsSelectedSensorsTransmitters = !IsSelectedSensorsTransmitters;
            IsSelectedSignalIsolator = !IsSelectedSignalIsolator;

            IsSelectedDeltaPressureFlowmeters = !IsSelectedDeltaPressureFlowmeters;
            IsSelectedFlowVolumeTotalizers = !IsSelectedFlowVolumeTotalizers;
            IsSelectedInstantaneousFlowmeters = !IsSelectedInstantaneousFlowmeters;
            IsSelectedTachometersVortexMeters = !IsSelectedTachometersVortexMeters;
        }

        /// <summary>
        /// Everything except the date ranges and LatestCounts is written before any validation
        /// runs. A rejected OK therefore still saves the kinds, mode, flags, prefix and options,
        /// and the dialog stays open because no close request is raised.
        /// </summary>
        private void OK()
        {

            // Saved even though the constructor takes the mode from its argument instead of
            // reading it back.
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "QueryTask", QueryTask.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "QueryDUT", QueryDUT.ToString());

            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "IsSelectedDial", IsSelectedDial.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "IsSelectedDigital", IsSelectedDigital.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "IsSelectedTransmitter", IsSelectedTransmitter.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "IsSelectedSwitch", IsSelectedSwitch.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "IsSelectedIPConverter", IsSelectedIPConverter.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "IsSelectedSensor", IsSelectedSensor.ToString());

            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "IsSelectedTemperatureIndicator", IsSelectedTemperatureIndicator.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "IsSelectedTemperatureTransmitters", IsSelectedTemperatureTransmitters.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "IsSelectedTempTransmittersWithSensor", IsSelectedTempTransmittersWithSensor.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "IsSelectedTemperatureSwitches", IsSelectedTemperatureSwitches.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "IsSelectedTTemperatureSwitches", IsSelectedTTemperatureSwitches.ToString());

            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "IsSelectedLimitSwitchesAlarms", IsSelectedLimitSwitchesAlarms.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "IsSelectedLoopIndicators", IsSelectedLoopIndicators.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "IsSelectedSensorsTransmitters", IsSelectedSensorsTransmitters.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "IsSelectedSignalIsolatorConverters", IsSelectedSignalIsolator.ToString());
           
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "IsSelectedDeltaPressureFlowmeters", IsSelectedDeltaPressureFlowmeters.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "IsSelectedFlowVolumeTotalizers", IsSelectedFlowVolumeTotalizers.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "IsSelectedInstantaneousFlowmeters", IsSelectedInstantaneousFlowmeters.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "IsSelectedTachometersVortexMeters", IsSelectedTachometersVortexMeters.ToString());

            // The enable flags are written before the values they guard. A validation failure
            // below can therefore leave the file with a flag saying a range is enabled while its
            // start or end text is empty.
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "IsEnableUpdateTime", IsEnableUpdateTime.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "IsEnableCreateTime", IsEnableCreateTime.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "IsEnableLatestCount", IsEnableLatestCount.ToString());

            // Written as-is. A null Prefix is passed straight to WriteINIValue, with no
            // substitution of the default.
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "Prefix", Prefix);

            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "SaveDUTWhileSaveRecord", SaveDUTWhileSaveRecord.ToString());

            // Goes to ImportDPC2TaskAssistFile, matching the file it is read from in the
            // constructor.
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsShowMoreConditions", IsShowMoreConditions.ToString());

            // The range strings are written before they are checked, so even a rejected range is
            // stored. For example, a filled start with an empty end saves both values and then
            // shows the create-date message and stops. The update range and LatestCounts are then
            // neither written nor checked.
            if (IsEnableCreateTime)
            {
                INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "CreateStartTimes", CreateStartTimes);
                INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "CreateEndTimes", CreateEndTimes);
                if (string.IsNullOrEmpty(CreateStartTimes) || string.IsNullOrEmpty(CreateEndTimes))
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_VALIDRULE_CREATEDATE_NOTEMPTY"));
                    return;
                }
            }
            // Checked only after the creation range passes or is disabled, so the user sees at
            // most one date message per OK.
            if (IsEnableUpdateTime)
            {
                INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "UpdateStartTimes", UpdateStartTimes);
                INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "UpdateEndTimes", UpdateEndTimes);
                if (string.IsNullOrEmpty(UpdateStartTimes) || string.IsNullOrEmpty(UpdateEndTimes))
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_VALIDRULE_UPDATE_NOTEMPTY"));
                    return;
                }
            }
            // Written only when enabled, and never validated, so zero or a negative count is saved
            // as given.
            if (IsEnableLatestCount)
            {
                INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPCEXTaskAssistFile, "Config", "LatestCounts", LatestCounts.ToString());
            }

            // The 19 kinds are tested in four groups, and any ticked kind ends OK with
            // RaiseCloseRequest(true). Together the groups cover all 19 flags, though
            // LimitSwitchesAlarms sits in the third group here and also in AllChecked.
            if (IsSelectedDial || IsSelectedDigital || IsSelectedTransmitter || IsSelectedSwitch
                || IsSelectedIPConverter || IsSelectedSensor)
            {
                RaiseCloseRequest(true);
                return;
            }
            if (IsSelectedTemperatureIndicator || IsSelectedTemperatureTransmitters||IsSelectedTempTransmittersWithSensor
                || IsSelectedTemperatureSwitches || IsSelectedTTemperatureSwitches)
            {
                RaiseCloseRequest(true);
                return;
            }
            if (IsSelectedLoopIndicators || IsSelectedSensorsTransmitters || IsSelectedSignalIsolator
                || IsSelectedLimitSwitchesAlarms)
            {
                RaiseCloseRequest(true);
                return;
            }
            if (IsSelectedDeltaPressureFlowmeters || IsSelectedFlowVolumeTotalizers || IsSelectedInstantaneousFlowmeters
                || IsSelectedTachometersVortexMeters)
            {
                RaiseCloseRequest(true);
                return;
            }
            // Reached only when all 19 kind flags are false. The settings have already been saved,
            // but the dialog stays open.
            ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_ATLEASTONETYPE"));

        }
        /// <summary>
        /// Closes with false and saves nothing, so changes made in the dialog are not written to
        /// the INI file.
        /// </summary>
        private void Exit()
        {
            RaiseCloseRequest(false);
        }

        /// <summary>
        /// Toggles the one kind flag whose tile name matches the parameter. The parameter must be
        /// non-null because Trim is called on it. Matching is exact and case-sensitive after
        /// trimming, so " borderDial " toggles IsSelectedDial but "BorderDial" changes nothing.
        /// </summary>
        private void MouseClick(string parameter)
        {
            switch (parameter.Trim())
            {
                case "borderDial":
                    IsSelectedDial = !IsSelectedDial;
                    break;
                case "borderDigital":
                    IsSelectedDigital = !IsSelectedDigital;
                    break;
                case "borderTransmitter":
                    IsSelectedTransmitter= !IsSelectedTransmitter;
                    break;
                case "borderSwitch":
                    IsSelectedSwitch= !IsSelectedSwitch;
                    break;
                case "borderIPConverter":
                    IsSelectedIPConverter= !IsSelectedIPConverter;
                    break;
                case "borderSensor":
                    IsSelectedSensor = !IsSelectedSensor;
                    break;
                case "borderTemperatureIndicator":
                    IsSelectedTemperatureIndicator= !IsSelectedTemperatureIndicator;
                    break;
                case "borderTemperatureTransmitter":
                    IsSelectedTemperatureTransmitters= !IsSelectedTemperatureTransmitters;
                    break;
                // Several tile names are singular while their properties are plural, for example
                // "borderTemperatureTransmitter" toggles IsSelectedTemperatureTransmitters. A
                // renamed tile must still send exactly the string in its case.
                case "borderTempTransmitterWithSensor":
                    IsSelectedTempTransmittersWithSensor = !IsSelectedTempTransmittersWithSensor;
                    break;
                case "borderTemperatureSwitch":
                    IsSelectedTemperatureSwitches= !IsSelectedTemperatureSwitches;
                    break;
                case "borderTTemperatureSwitch":
                    IsSelectedTTemperatureSwitches= !IsSelectedTTemperatureSwitches;
                    break;
                case "borderLoopIndicator":
                    IsSelectedLoopIndicators= !IsSelectedLoopIndicators;
                    break;
                case "borderSignalIsolator":
                    IsSelectedSignalIsolator= !IsSelectedSignalIsolator;
                    break;
                case "borderSensorsTransmitters":
                    IsSelectedSensorsTransmitters= !IsSelectedSensorsTransmitters;
                    break;
                case "borderLimitSwitchesAlarms":
                    IsSelectedLimitSwitchesAlarms= !IsSelectedLimitSwitchesAlarms;
                    break;
                case "borderDeltaPressureFlowmeters":
                    IsSelectedDeltaPressureFlowmeters= !IsSelectedDeltaPressureFlowmeters;
                    break;
                case "borderInstantaneousFlowmeters":
                    IsSelectedInstantaneousFlowmeters= !IsSelectedInstantaneousFlowmeters;
                    break;
                case "borderFlowVolumeTotalizers":
                    IsSelectedFlowVolumeTotalizers= !IsSelectedFlowVolumeTotalizers;
                    break;
                case "borderTachometersVortexMeters":
                    IsSelectedTachometersVortexMeters= !IsSelectedTachometersVortexMeters;
                    break;
                // An unrecognised name leaves every flag unchanged and raises no notification.
                default:
                    break;
            }
        }
    }
}
