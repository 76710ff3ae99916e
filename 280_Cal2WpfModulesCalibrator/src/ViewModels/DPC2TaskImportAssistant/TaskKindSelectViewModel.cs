/*
 * Backs a dialog in which the user picks which device kinds and filter conditions an import query
 * should use, and keeps those choices in an INI file between runs. The constructor sets the
 * task-or-DUT query mode from its argument, then loads the other settings from the file at
 * Cal2FileSystem.Instance.ImportDPC2TaskAssistFile when that file exists. The view binds to the
 * properties, whose setters raise change notifications through SetPropertyValue, and drives the
 * five commands. OKCommand writes every setting back to the same file, checks the date ranges and
 * that at least one device kind is chosen, and only then requests closing with true; ExitCommand
 * closes with false and writes nothing.
 */
namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPC2TaskImportAssistant
{
    using System;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Util;
    using Cal2.Wpf.ModuleBase.Localization;
    using Cal2.Windows.Mvvm;
    /// <summary>
    /// 设备类型选择ViewModel
    /// </summary>
    public class TaskKindSelectViewModel : ViewModel
    {
        #region 属性
        /// <summary>
        /// Date range bounds are held as plain strings and are never parsed here. They are only
        /// stored, saved and checked for emptiness in OK, and they are loaded only when the
        /// matching enable flag in the file is true.
        /// </summary>
        private string _UpdateStartTimes = null;
        private string _UpdateEndTimes = null;
        private string _CreateStartTimes = null;
        private string _CreateEndTimes = null; 
        /// <summary>
        /// Query mode flags that the QueryTask and QueryDUT setters keep from both being on:
        /// turning one on turns the other off.
        /// </summary>
        private bool _QueryTask;
        private bool _QueryDUT;
        private string _DeviceNo = null;
        private string _DeviceName = null;
        private bool _IsConSTSoft;
        /// <summary>
        /// Unlike the other device-kind flags, which start true below, this one has no initializer
        /// and starts false. A fresh dialog with no settings file therefore shows it unchecked
        /// until AllChecked or a click sets it.
        /// </summary>
        private bool _IsSelectedTemperatureIndicatorWithSensor;

        /// <summary>
        /// Whether the extra filter conditions are shown. It is saved and loaded with the other
        /// settings, so the panel reopens in the same state.
        /// </summary>
        private bool _IsShowMoreConditions = false;

        /// <summary>
        /// Runs AllChecked, which sets all twenty device-kind flags to true.
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand AllCheckedCommand { get; private set; }

        /// <summary>
        /// Runs AllUnChecked, which clears all twenty device-kind flags.
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand AllUncheckedCommand { get; private set; }

        /// <summary>
        /// Saves the settings and then validates them; the dialog closes with true only when every
        /// check passes.
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand OKCommand { get; private set; }

        /// <summary>
        /// Closes with false without writing anything to the settings file.
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand ExitCommand { get; private set; }

        /// <summary>
        /// Takes the name of a clicked element as a string and toggles the matching device-kind
        /// flag.
        /// </summary>
        public Cal2.Windows.Interfaces.IDelegateCommand MouseClickCommand { get; private set; }

        /// <summary>
        /// When true, OK requires both update-time bounds and saves them. The constructor reads the
        /// bounds back only if the saved flag is true.
        /// </summary>
        public bool IsEnableUpdateTime 
        {
            get { return _IsEnableUpdateTime; }
            set { SetPropertyValue(ref _IsEnableUpdateTime, value, "IsEnableUpdateTime"); }
        }

        /// <summary>
        /// Same rule as IsEnableUpdateTime, applied to the create-time bounds, which OK checks
        /// first.
        /// </summary>
        public bool IsEnableCreateTime
        {
            get { return _IsEnableCreateTime; }
            set { SetPropertyValue(ref _IsEnableCreateTime, value, "IsEnableCreateTime"); }
        }

        /// <summary>
        /// Enables the LatestCounts limit. When false, LatestCounts is neither read from nor
        /// written to the file.
        /// </summary>
        public bool IsEnableLatestCount
        {
            get { return _IsEnableLatestCount; }
            set { SetPropertyValue(ref _IsEnableLatestCount, value, "IsEnableLatestCount"); }
        }

        /// <summary>
        /// Starts at 0 and is loaded with int.Parse. A non-numeric saved value throws there and
        /// ends loading early.
        /// </summary>
        public int LatestCounts 
        {
            get { return _LatestCounts; }
            set { SetPropertyValue(ref _LatestCounts, value, "LatestCounts"); }
        }

        /// <summary>
        /// Paired with IsCheckedAsLeft so that clearing one forces the other on; while both are set
        /// through these setters, at least one stays true. The cascade runs whether or not
        /// SetPropertyValue saw a change. It stops after one step because the forced value is true,
        /// and a true value triggers nothing.
        /// </summary>
        public bool IsCheckedAsFound
        {
            get { return _IsCheckedAsFound; }
            set
            {
                SetPropertyValue(ref _IsCheckedAsFound, value, () => IsCheckedAsFound);
                if (!value)
                    IsCheckedAsLeft = true;
            }
        }

        /// <summary>
        /// Mirror of IsCheckedAsFound. Example from the constructor: loading AsFound=False forces
        /// AsLeft to true, then loading AsLeft=False forces AsFound back to true. A file holding
        /// both False therefore ends with AsFound true and AsLeft false.
        /// </summary>
        public bool IsCheckedAsLeft
        {
            get { return _IsCheckedAsLeft; }
            set
            {
                SetPropertyValue(ref _IsCheckedAsLeft, value, () => IsCheckedAsLeft);
                if (!value)
                    IsCheckedAsFound = true;
            }
        }

        /// <summary>
        /// Same pairing as the as-found and as-left flags: clearing Pass sets UnPass, so at least
        /// one of the two stays true.
        /// </summary>
        public bool Pass
        {
            get { return _Pass; }
            set
            {
                SetPropertyValue(ref _Pass, value, () => Pass);
                if (!value)
                    UnPass = true;
            }
        }

        /// <summary>
        /// Mirror of Pass. Because the constructor loads Pass before UnPass, a file with both False
        /// ends with Pass true and UnPass false.
        /// </summary>
        public bool UnPass
        {
            get { return _UnPass; }
            set
            {
                SetPropertyValue(ref _UnPass, value, () => UnPass);
                if (!value)
                    Pass = true;
            }
        }

        /// <summary>
        /// Starts as the literal default. Every load that reaches it overwrites it with whatever
        /// ReadINIValue returns, with no emptiness check.
        /// </summary>
        public string Prefix
        {
            get { return _Prefix; }
            set { SetPropertyValue(ref _Prefix, value, "Prefix"); }
        }

        /// <summary>
        /// Loaded only when the stored text is non-empty. Otherwise the default false is kept
        /// instead of calling bool.Parse.
        /// </summary>
        public bool SaveDUTWhileSaveRecord
        {
            get { return _SaveDUTWhileSaveRecord; }
            set { SetPropertyValue(ref _SaveDUTWhileSaveRecord, value, () => SaveDUTWhileSaveRecord); }
        }

        /// <summary>
        /// Written to the file by OK only while IsEnableUpdateTime is true; an empty value blocks
        /// closing.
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

        /// <summary>
        /// Written by OK only while IsEnableCreateTime is true. It is checked before the update
        /// bounds, so an empty create bound stops OK first.
        /// </summary>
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

        /// <summary>
        /// Changing QueryTask to true clears QueryDUT. The inner branch runs only when
        /// SetPropertyValue reports a change. Setting QueryTask to false leaves QueryDUT untouched,
        /// so both flags can end up false.
        /// </summary>
        public bool QueryTask
        {
            get { return _QueryTask; }
            set
            {
                if (SetPropertyValue(ref _QueryTask, value, () => QueryTask))
                {
                    if (value)
                    { 
                        QueryDUT = !value; 
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of QueryTask. Its nested set of QueryTask to false cannot loop back, because that
        /// setter acts only when the new value is true.
        /// </summary>
        public bool QueryDUT
        {
            get { return _QueryDUT; }
            set
            {
                if (SetPropertyValue(ref _QueryDUT, value, () => QueryDUT))
                {
                    if (value)
                    {
                        QueryTask = !value;
                    }
                }

            }
        }

        /// <summary>
        /// Not loaded or saved by this class; DeviceNo and DeviceName are held only for binding.
        /// </summary>
        public string DeviceNo
        {
            get { return _DeviceNo; }
            set { SetPropertyValue(ref _DeviceNo, value, () => DeviceNo); }
        }

        public string DeviceName
        {
            get { return _DeviceName; }
            set { SetPropertyValue(ref _DeviceName, value, () => DeviceName); }
        }

        public bool IsConSTSoft
        {
            get { return _IsConSTSoft; }
            set { SetPropertyValue(ref _IsConSTSoft, value, () => IsConSTSoft); }
        }

        /// <summary>
        /// Device-kind flag. The twenty flags of this kind are what OK checks for at least one
        /// selection, what AllChecked and AllUnChecked set together, and what MouseClick toggles
        /// one at a time.
        /// </summary>
        public bool IsSelectedDial
        {
            get { return _IsSelectedDial; }
            set { SetPropertyValue(ref _IsSelectedDial, value, () => IsSelectedDial); }
        }

        public bool IsSelectedDigital
        {
            get { return _IsSelectedDigital; }
            set { SetPropertyValue(ref _IsSelectedDigital, value, () => IsSelectedDigital); }
        }

        public bool IsSelectedTransmitter
        {
            get { return _IsSelectedTransmitter; }
            set { SetPropertyValue(ref _IsSelectedTransmitter, value, () => IsSelectedTransmitter); }
        }

        public bool IsSelectedSwitch
        {
            get { return _IsSelectedSwitch; }
            set { SetPropertyValue(ref _IsSelectedSwitch, value, () => IsSelectedSwitch); }
        }

        /// <summary>
        /// Saved under a key string that differs from this property's name. The constructor and OK
        /// use that same string, and changing only one of them would stop the saved value from
        /// being found.
        /// </summary>
        public bool IsSelectedIPConverter
        {
            get { return _IsSelectedIPConverter; }
            set { SetPropertyValue(ref _IsSelectedIPConverter, value, () => IsSelectedIPConverter); }
        }

        public bool IsSelectedSensor
        {
            get { return _IsSelectedSensor; }
            set { SetPropertyValue(ref _IsSelectedSensor, value, () => IsSelectedSensor); }
        }

        /// <summary>
        /// Loaded and saved under a key equal to its name. Only its starting value, false, sets it
        /// apart from its neighbours.
        /// </summary>
        public bool IsSelectedTemperatureIndicatorWithSensor
        {
            get { return _IsSelectedTemperatureIndicatorWithSensor; }
            set { SetPropertyValue(ref _IsSelectedTemperatureIndicatorWithSensor, value, () => IsSelectedTemperatureIndicatorWithSensor); }
        }

        public bool IsSelectedTemperatureIndicator
        {
            get { return _IsSelectedTemperatureIndicator; }
            set { SetPropertyValue(ref _IsSelectedTemperatureIndicator, value, () => IsSelectedTemperatureIndicator); }
        }

        public bool IsSelectedTemperatureTransmitters
        {
            get { return _IsSelectedTemperatureTransmitters; }
            set { SetPropertyValue(ref _IsSelectedTemperatureTransmitters, value, () => IsSelectedTemperatureTransmitters); }
        }

        /// <summary>
        /// The T-prefixed temperature flags are separate from the unprefixed ones, with their own
        /// INI keys and click names.
        /// </summary>
        public bool IsSelectedTTemperatureTransmitters
        {
            get { return _IsSelectedTTemperatureTransmitters; }
            set { SetPropertyValue(ref _IsSelectedTTemperatureTransmitters, value, () => IsSelectedTTemperatureTransmitters); }
        }

        public bool IsSelectedTemperatureSwitches
        {
            get { return _IsSelectedTemperatureSwitches; }
            set { SetPropertyValue(ref _IsSelectedTemperatureSwitches, value, () => IsSelectedTemperatureSwitches); }
        }

        public bool IsSelectedTTemperatureSwitches
        {
            get { return _IsSelectedTTemperatureSwitches; }
            set { SetPropertyValue(ref _IsSelectedTTemperatureSwitches, value, () => IsSelectedTTemperatureSwitches); }
        }

        public bool IsSelectedLoopIndicators
        {
            get { return _IsSelectedLoopIndicators; }
            set { SetPropertyValue(ref _IsSelectedLoopIndicators, value, () => IsSelectedLoopIndicators); }
        }

        /// <summary>
        /// Saved under the key IsSelectedSignalIsolatorConverters and toggled by the name
        /// borderSignalIsolator; neither matches the property name.
        /// </summary>
        public bool IsSelectedSignalIsolator
        {
            get { return _IsSelectedSignalIsolator; }
            set { SetPropertyValue(ref _IsSelectedSignalIsolator, value, () => IsSelectedSignalIsolator); }
        }

        public bool IsSelectedSensorsTransmitters
        {
            get { return _IsSelectedSensorsTransmitters; }
            set { SetPropertyValue(ref _IsSelectedSensorsTransmitters, value, () => IsSelectedSensorsTransmitters); }
        }

        public bool IsSelectedLimitSwitchesAlarms
        {
            get { return _IsSelectedLimitSwitchesAlarms; }
            set { SetPropertyValue(ref _IsSelectedLimitSwitchesAlarms, value, () => IsSelectedLimitSwitchesAlarms); }
        }

        public bool IsSelectedDeltaPressureFlowmeters
        {
            get { return _IsSelectedDeltaPressureFlowmeters; }
            set { SetPropertyValue(ref _IsSelectedDeltaPressureFlowmeters, value, () => IsSelectedDeltaPressureFlowmeters); }
        }

        public bool IsSelectedInstantaneousFlowmeters
        {
            get { return _IsSelectedInstantaneousFlowmeters; }
            set { SetPropertyValue(ref _IsSelectedInstantaneousFlowmeters, value, () => IsSelectedInstantaneousFlowmeters); }
        }

        public bool IsSelectedFlowVolumeTotalizers
        {
            get { return _IsSelectedFlowVolumeTotalizers; }
            set { SetPropertyValue(ref _IsSelectedFlowVolumeTotalizers, value, () => IsSelectedFlowVolumeTotalizers); }
        }

        public bool IsSelectedTachometersVortexMeters
        {
            get { return _IsSelectedTachometersVortexMeters; }
            set { SetPropertyValue(ref _IsSelectedTachometersVortexMeters, value, () => IsSelectedTachometersVortexMeters); }
        }

        public bool IsShowMoreConditions
        {
            get { return _IsShowMoreConditions; }
            set 
            {
                SetPropertyValue(ref _IsShowMoreConditions, value, () => IsShowMoreConditions);
            }
        }
        #endregion

        #region 变量
        /// <summary>
        /// Backing fields for the bound properties. These initial values are what the dialog shows
        /// when no settings file exists, or for the settings not yet read when loading stops early.
        /// </summary>
        bool _IsEnableUpdateTime = false;
        bool _IsEnableCreateTime = false;
        bool _IsEnableLatestCount = false;
        int _LatestCounts = 0;
        /// <summary>
        /// Both members of each pair start true, which meets the at-least-one rule their setters
        /// keep.
        /// </summary>
        bool _IsCheckedAsFound = true;
        bool _IsCheckedAsLeft = true;
        bool _Pass = true;
        bool _UnPass = true;
        /// <summary>
        /// Default prefix until the file supplies one.
        /// </summary>
        string _Prefix = "32X_";
        bool _SaveDUTWhileSaveRecord = false;
        /// <summary>
        /// All these device kinds start selected, so with no settings file OK passes the
        /// at-least-one check at once.
        /// </summary>
        bool _IsSelectedDial = true;
        bool _IsSelectedDigital = true;
        bool _IsSelectedTransmitter = true;
        bool _IsSelectedSwitch = true;
        bool _IsSelectedIPConverter = true;
        bool _IsSelectedSensor = true;
        bool _IsSelectedTemperatureIndicator = true;
        bool _IsSelectedTemperatureTransmitters = true;
        bool _IsSelectedTTemperatureTransmitters = true;
        bool _IsSelectedTemperatureSwitches = true;
        bool _IsSelectedTTemperatureSwitches = true;
        bool _IsSelectedLoopIndicators = true;
        bool _IsSelectedSignalIsolator = true;
        bool _IsSelectedSensorsTransmitters = true;
        bool _IsSelectedLimitSwitchesAlarms = true;
        bool _IsSelectedDeltaPressureFlowmeters = true;
        bool _IsSelectedInstantaneousFlowmeters = true;
        bool _IsSelectedFlowVolumeTotalizers = true;
        bool _IsSelectedTachometersVortexMeters = true;
        #endregion

        #region Construct
        /// <summary>
        /// isQueryDUT chooses the query mode. OK saves QueryTask and QueryDUT, but this constructor
        /// never reads them back, so the argument always decides.
        /// </summary>
        public TaskKindSelectViewModel(bool isQueryDUT)
        {
            // Example: with isQueryDUT true, QueryDUT changes to true and clears QueryTask, then
            // QueryTask is set false again with no effect. With false, QueryDUT stays false, and
            // QueryTask turning true clears it again. Either way exactly one mode ends up on.
            QueryDUT = isQueryDUT;
            QueryTask = !isQueryDUT;
            // The commands are created before the settings are loaded, so they exist even if
            // loading fails.
            AllCheckedCommand = new DelegateCommand(AllChecked);
            AllUncheckedCommand = new DelegateCommand(AllUnChecked);
            OKCommand = new DelegateCommand(OK);
            ExitCommand = new DelegateCommand(Exit);
            MouseClickCommand = new DelegateCommand<string>(MouseClick);
            // IsConSTSoft is true only when the product's company equals this one CompanyName
            // value; nothing else in this class changes it.
            if (ACalProductInfo.Company == CompanyName.上川8000)
            {
                IsConSTSoft = true;
            }
            else
            {
                IsConSTSoft = false;
            }
            // Any failure while reading, such as a stored value that bool.Parse or int.Parse
            // rejects, is logged and swallowed. Settings read before the failing line keep their
            // loaded values and the rest keep their defaults, so the order of these reads matters.
            try
            {
                // Without the file, the initial field values stand.
                if (System.IO.File.Exists(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile))
                {
                    IsSelectedDial = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsSelectedDial"));
                    IsSelectedDigital = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsSelectedDigital"));
                    IsSelectedTransmitter = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsSelectedTransmitter"));
                    IsSelectedSwitch = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsSelectedSwitch"));
                    // This key string must match the one OK writes for IsSelectedIPConverter.
                    IsSelectedIPConverter = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsSelectedIPConveretr"));
                    IsSelectedSensor = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsSelectedSensor"));
                    IsSelectedTemperatureIndicatorWithSensor = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsSelectedTemperatureIndicatorWithSensor"));
                    IsSelectedTemperatureIndicator = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsSelectedTemperatureIndicator"));
                    IsSelectedTemperatureTransmitters = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsSelectedTemperatureTransmitters"));
                    IsSelectedTTemperatureTransmitters = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsSelectedTTemperatureTransmitters"));
                    IsSelectedTemperatureSwitches = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsSelectedTemperatureSwitches"));
                    IsSelectedTTemperatureSwitches = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsSelectedTTemperatureSwitches"));
                    IsSelectedLimitSwitchesAlarms = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsSelectedLimitSwitchesAlarms"));
                    IsSelectedLoopIndicators = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsSelectedLoopIndicators"));
                    IsSelectedSensorsTransmitters = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsSelectedSensorsTransmitters"));
                    IsSelectedSignalIsolator = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsSelectedSignalIsolatorConverters"));
                    IsSelectedDeltaPressureFlowmeters = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsSelectedDeltaPressureFlowmeters"));
                    IsSelectedFlowVolumeTotalizers = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsSelectedFlowVolumeTotalizers"));
                    IsSelectedInstantaneousFlowmeters = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsSelectedInstantaneousFlowmeters"));
                    IsSelectedTachometersVortexMeters = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsSelectedTachometersVortexMeters"));
                    IsEnableCreateTime = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsEnableCreateTime"));
                    IsEnableUpdateTime = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsEnableUpdateTime"));
                    IsEnableLatestCount = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsEnableLatestCount"));
                    IsShowMoreConditions = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsShowMoreConditions"));
                    // The paired flags are loaded through their setters, so a stored False can
                    // flip its partner; see IsCheckedAsLeft and UnPass.
                    IsCheckedAsFound = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsCheckedAsFound"));
                    IsCheckedAsLeft = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsCheckedAsLeft"));
                    Pass = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "Pass"));
                    UnPass = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "UnPass"));

                    // Date bounds are read only when their enable flag, loaded just above, is
                    // true. Otherwise they stay null.
                    if (IsEnableCreateTime)
                    {
                        CreateStartTimes = INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "CreateStartTimes");
                        CreateEndTimes = INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "CreateEndTimes");
                    }

                    if (IsEnableUpdateTime)
                    {
                        UpdateStartTimes = INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "UpdateStartTimes");
                        UpdateEndTimes = INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "UpdateEndTimes");
                    }

                    if (IsEnableLatestCount)
                    {
                        // Non-numeric text throws here, and Prefix and SaveDUTWhileSaveRecord
                        // below are then skipped.
                        LatestCounts = int.Parse( INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "LatestCounts"));
                    }

                    Prefix = INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "Prefix");
                    string tempSaveDUT = INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "SaveDUTWhileSaveRecord");
                    // Guarded because bool.Parse throws on empty or null text. Without the guard a
                    // missing value would end loading through the catch.
                    if (!String.IsNullOrEmpty(tempSaveDUT))
                        SaveDUTWhileSaveRecord = bool.Parse(tempSaveDUT);
                }
            }
            catch (Exception ex)
            {
                // The dialog still opens with whatever settings were loaded before the failure.
                Cal2Logger.Instance.Exception(ex);
            }
        }
        #endregion

        #region Private
        /// <summary>
        /// 全部选中
        /// </summary>
        private void AllChecked()
        {
            // Chained assignment passes true to each property setter in turn, raising one
            // notification per flag. Together the four statements cover all twenty device kinds.
            this.IsSelectedDial = this.IsSelectedDigital = this.IsSelectedTransmitter = this.IsSelectedSwitch = this.IsSelectedIPConverter = this.IsSelectedSensor = true;
            this.IsSelectedTemperatureIndicatorWithSensor = this.IsSelectedTemperatureIndicator = this.IsSelectedTemperatureTransmitters = this.IsSelectedTTemperatureTransmitters = this.IsSelectedTemperatureSwitches = this.IsSelectedTTemperatureSwitches = true;
            this.IsSelectedLimitSwitchesAlarms = this.IsSelectedLoopIndicators = this.IsSelectedSensorsTransmitters = this.IsSelectedSignalIsolator = true;
            this.IsSelectedDeltaPressureFlowmeters = this.IsSelectedFlowVolumeTotalizers = this.IsSelectedInstantaneousFlowmeters = this.IsSelectedTachometersVortexMeters = true;
        }

        /// <summary>
        /// 全部不选中
        /// </summary>
        private void AllUnChecked()
        {
            // Clears all twenty flags. After this, OK refuses to close until at least one flag is
            // chosen again.
            this.IsSelectedDial = this.IsSelectedDigital = this.IsSelectedTransmitter = this.IsSelectedSwitch = this.IsSelectedIPConverter = this.IsSelectedSensor = false;
            this.IsSelectedTemperatureIndicatorWithSensor = this.IsSelectedTemperatureIndicator = this.IsSelectedTemperatureTransmitters = this.IsSelectedTTemperatureTransmitters = this.IsSelectedTemperatureSwitches = this.IsSelectedTTemperatureSwitches = false;
            this.IsSelectedLimitSwitchesAlarms = this.IsSelectedLoopIndicators = this.IsSelectedSensorsTransmitters = this.IsSelectedSignalIsolator = false;
            this.IsSelectedDeltaPressureFlowmeters = this.IsSelectedFlowVolumeTotalizers = this.IsSelectedInstantaneousFlowmeters = this.IsSelectedTachometersVortexMeters = false;
        }

        /// <summary>
        /// OK
        /// </summary>
        private void OK()
        {
            // Every setting is written before any validation. Values are therefore saved even when
            // a check below fails and the dialog stays open.
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "QueryTask", QueryTask.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "QueryDUT", QueryDUT.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsSelectedDial", IsSelectedDial.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsSelectedDigital", IsSelectedDigital.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsSelectedTransmitter", IsSelectedTransmitter.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsSelectedSwitch", IsSelectedSwitch.ToString());
            // Uses the same key string the constructor reads for this flag.
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsSelectedIPConveretr", IsSelectedIPConverter.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsSelectedSensor", IsSelectedSensor.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsSelectedTemperatureIndicator", IsSelectedTemperatureIndicator.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsSelectedTemperatureIndicatorWithSensor", IsSelectedTemperatureIndicatorWithSensor.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsSelectedTemperatureTransmitters", IsSelectedTemperatureTransmitters.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsSelectedTTemperatureTransmitters", IsSelectedTTemperatureTransmitters.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsSelectedTemperatureSwitches", IsSelectedTemperatureSwitches.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsSelectedTTemperatureSwitches", IsSelectedTTemperatureSwitches.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsSelectedLimitSwitchesAlarms", IsSelectedLimitSwitchesAlarms.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsSelectedLoopIndicators", IsSelectedLoopIndicators.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsSelectedSensorsTransmitters", IsSelectedSensorsTransmitters.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsSelectedSignalIsolatorConverters", IsSelectedSignalIsolator.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsSelectedDeltaPressureFlowmeters", IsSelectedDeltaPressureFlowmeters.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsSelectedFlowVolumeTotalizers", IsSelectedFlowVolumeTotalizers.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsSelectedInstantaneousFlowmeters", IsSelectedInstantaneousFlowmeters.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsSelectedTachometersVortexMeters", IsSelectedTachometersVortexMeters.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsEnableUpdateTime", IsEnableUpdateTime.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsEnableCreateTime", IsEnableCreateTime.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsEnableLatestCount", IsEnableLatestCount.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "Prefix", Prefix);
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "SaveDUTWhileSaveRecord", SaveDUTWhileSaveRecord.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsCheckedAsFound", IsCheckedAsFound.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsCheckedAsLeft", IsCheckedAsLeft.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "Pass", Pass.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "UnPass", UnPass.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "IsShowMoreConditions", IsShowMoreConditions.ToString());

            // The create-date bounds are written first and checked afterwards, so empty bounds are
            // still saved. An empty bound shows a message and returns, leaving the dialog open and
            // skipping the update-date and count steps.
            if (IsEnableCreateTime)
            {
                INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "CreateStartTimes", CreateStartTimes);
                INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "CreateEndTimes", CreateEndTimes);

                if(string.IsNullOrEmpty(CreateStartTimes) || string.IsNullOrEmpty(CreateEndTimes))
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        LanguageHelper.Instance.GetString("LANG_VALIDRULE_CREATEDATE_NOTEMPTY"));

                    return;
                }
            }

            if (IsEnableUpdateTime)
            {
                INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "UpdateStartTimes", UpdateStartTimes);
                INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "UpdateEndTimes", UpdateEndTimes);
                // The message text depends on the mode: the CALDATE resource for task queries and
                // the UPDATE resource for DUT queries. If neither mode is on, no message is shown,
                // but OK still returns without closing.
                if (string.IsNullOrEmpty(UpdateStartTimes) || string.IsNullOrEmpty(UpdateEndTimes))
                {
                    if (QueryTask)
                    {
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                            LanguageHelper.Instance.GetString("LANG_VALIDRULE_CALDATE_NOTEMPTY"));
                    }
                    else if (QueryDUT)
                    {
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                            LanguageHelper.Instance.GetString("LANG_VALIDRULE_UPDATE_NOTEMPTY"));
                    }

                    return;
                }
            }

            // LatestCounts is saved only here, after both date checks pass. An earlier return
            // leaves the count already in the file unchanged.
            if (IsEnableLatestCount)
            {
                INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPC2TaskAssistFile, "Config", "LatestCounts", LatestCounts.ToString());
            }

            // The four branches test the four groups of device flags and all close the same way.
            // The net effect: close with true if any of the twenty flags is set; otherwise show
            // the at-least-one message and stay open.
            if (IsSelectedDial || IsSelectedDigital || IsSelectedTransmitter || IsSelectedSwitch || IsSelectedIPConverter || IsSelectedSensor)
            {
                this.RaiseCloseRequest(true);
            }
            else if (IsSelectedTemperatureIndicatorWithSensor || IsSelectedTemperatureIndicator || IsSelectedTemperatureTransmitters || IsSelectedTTemperatureTransmitters || IsSelectedTemperatureSwitches || IsSelectedTTemperatureSwitches)
            {
                this.RaiseCloseRequest(true);
            }
            else if (IsSelectedLimitSwitchesAlarms || IsSelectedLoopIndicators || IsSelectedSensorsTransmitters || IsSelectedSignalIsolator)
            {
                this.RaiseCloseRequest(true);
            }
            else if (IsSelectedDeltaPressureFlowmeters || IsSelectedFlowVolumeTotalizers || IsSelectedInstantaneousFlowmeters || IsSelectedTachometersVortexMeters)
            {
                this.RaiseCloseRequest(true);
            }
            else
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                        LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_ATLEASTONETYPE"));
            }
        }

        /// <summary>
        /// Exit
        /// </summary>
        private void Exit()
        {
            // Passes false, unlike the true that OK passes, and writes no settings.
            this.RaiseCloseRequest(false);
        }

        /// <summary>
        /// MouseClick
        /// </summary>
        /// <param name="parameter"></param>
        private void MouseClick(string parameter)
        {
            // The parameter must not be null, because it is trimmed before matching. Surrounding
            // whitespace is ignored, and a name with no matching case leaves every flag unchanged.
            switch (parameter.Trim())
            {
                case "borderDial": IsSelectedDial = !IsSelectedDial; break;
                case "borderDigital": IsSelectedDigital = !IsSelectedDigital; break;
                case "borderTransmitter": IsSelectedTransmitter = !IsSelectedTransmitter; break;
                case "borderSwitch": IsSelectedSwitch = !IsSelectedSwitch; break;
                case "borderIPConverter": IsSelectedIPConverter = !IsSelectedIPConverter; break;
                case "borderSensor": IsSelectedSensor = !IsSelectedSensor; break;

                case "borderTemperatureIndicatorWithSensor": IsSelectedTemperatureIndicatorWithSensor = !IsSelectedTemperatureIndicatorWithSensor; break;
                case "borderTemperatureIndicator": IsSelectedTemperatureIndicator = !IsSelectedTemperatureIndicator; break;
                // Several names here are singular while the property names are plural. The strings
                // must match the ones passed to MouseClickCommand exactly.
                case "borderTemperatureTransmitter": IsSelectedTemperatureTransmitters = !IsSelectedTemperatureTransmitters; break;
                case "borderTemperatureSwitch": IsSelectedTemperatureSwitches = !IsSelectedTemperatureSwitches; break;
                case "borderTTemperatureTransmitter": IsSelectedTTemperatureTransmitters = !IsSelectedTTemperatureTransmitters; break;
                case "borderTTemperatureSwitch": IsSelectedTTemperatureSwitches = !IsSelectedTTemperatureSwitches; break;

                case "borderLoopIndicator": IsSelectedLoopIndicators = !IsSelectedLoopIndicators; break;
                case "borderSignalIsolator": IsSelectedSignalIsolator = !IsSelectedSignalIsolator; break;
                case "borderSensorsTransmitters": IsSelectedSensorsTransmitters = !IsSelectedSensorsTransmitters; break;
                case "borderLimitSwitchesAlarms": IsSelectedLimitSwitchesAlarms = !IsSelectedLimitSwitchesAlarms; break;

                case "borderDeltaPressureFlowmeters": IsSelectedDeltaPressureFlowmeters = !IsSelectedDeltaPressureFlowmeters; break;
                case "borderInstantaneousFlowmeters": IsSelectedInstantaneousFlowmeters = !IsSelectedInstantaneousFlowmeters; break;
                case "borderFlowVolumeTotalizers": IsSelectedFlowVolumeTotalizers = !IsSelectedFlowVolumeTotalizers; break;
                case "borderTachometersVortexMeters": IsSelectedTachometersVortexMeters = !IsSelectedTachometersVortexMeters; break;
            }
        }
        #endregion
    }
}
