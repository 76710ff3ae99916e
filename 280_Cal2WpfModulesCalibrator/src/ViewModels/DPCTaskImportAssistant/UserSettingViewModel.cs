/*
 * Holds the options for importing tasks: a name prefix, an unexecuted-task flag, a creation-date
 * lower bound and one boolean for each instrument type. The constructor first applies built-in
 * defaults and then overwrites them from the Config section of an INI file if that file exists. OK
 * writes every option back to the same file and closes the dialog with true when at least one type
 * is selected; otherwise it shows a message and the dialog stays open. Exit closes with false and
 * writes nothing. Every option raises change notifications through SetPropertyValue, so the view's
 * controls stay in step with loaded values.
 */
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Text;
using System.Windows;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.DPCEX;
using Selbera.Comm.Devices.DPC2;
using Selbera.Comm.Core;
using System.IO;
using Selbera.Comm.Common;
using Cal2.Wpf.Modules.CalibratorBase;
using Newtonsoft.Json;
using Cal2.Util;
using Cal2.Wpf.CommonResx.Treeview;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCTaskImportAssistant
{
    /// <summary>
    /// Each option is a private field plus a property routed through SetPropertyValue. The
    /// constructor sets defaults on the fields directly, so no notifications fire for them, while
    /// values loaded from the INI file go through the properties and do notify.
    /// </summary>
    public class UserSettingViewModel : ViewModel
    {
        #region IDelegateCommand
        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }
        #endregion

        #region Public BindProperty
        /// <summary>
        /// Stored under the Prefix key and read back as the raw string, without parsing.
        /// </summary>
        private string _Prefix;
        public string Prefix
        {
            get { return _Prefix; }
            set
            {
                SetPropertyValue(ref _Prefix, value, () => Prefix);
            }
        }

        /// <summary>
        /// Persisted under the key IsSelectUnexecuteTask, not under the property name, both when
        /// loading and in OK.
        /// </summary>
        private bool _IsHasUnexecuteTask;
        public bool IsHasUnexecuteTask
        {
            get { return _IsHasUnexecuteTask; }
            set
            {
                SetPropertyValue(ref _IsHasUnexecuteTask, value, () => IsHasUnexecuteTask);
            }
        }

        /// <summary>
        /// Set false in the constructor and not among the keys loaded from the INI file. OK writes
        /// it and uses it to decide whether CreateTimeLow is written.
        /// </summary>
        private bool _IsEnableCreateTime;
        public bool IsEnableCreateTime
        {
            get { return _IsEnableCreateTime; }
            set
            {
                SetPropertyValue(ref _IsEnableCreateTime, value, () => IsEnableCreateTime);
            }
        }

        /// <summary>
        /// Lower bound of the creation date. It is written as yyyy-MM-dd, and only when
        /// IsEnableCreateTime is true; the time of day taken from DateTime.Now is dropped by that
        /// format.
        /// </summary>
        private DateTime _DateLow;
        public DateTime DateLow
        {
            get { return _DateLow; }
            set
            {
                SetPropertyValue(ref _DateLow, value, () => DateLow);
            }
        }

        private bool _IsSelectedGeneral;
        public bool IsSelectedGeneral
        {
            get { return _IsSelectedGeneral; }
            set
            {
                SetPropertyValue(ref _IsSelectedGeneral, value, () => IsSelectedGeneral);
            }
        }

        private bool _IsSelectedTransmitter;
        public bool IsSelectedTransmitter
        {
            get { return _IsSelectedTransmitter; }
            set
            {
                SetPropertyValue(ref _IsSelectedTransmitter, value, () => IsSelectedTransmitter);
            }
        }

        private bool _IsSelectedSwitch;
        public bool IsSelectedSwitch
        {
            get { return _IsSelectedSwitch; }
            set
            {
                SetPropertyValue(ref _IsSelectedSwitch, value, () => IsSelectedSwitch);
            }
        }

        private bool _IsSelectedIPConverter;
        public bool IsSelectedIPConverter
        {
            get { return _IsSelectedIPConverter; }
            set
            {
                SetPropertyValue(ref _IsSelectedIPConverter, value, () => IsSelectedIPConverter);
            }
        }

        private bool _IsSelectedRTDIndicator;
        public bool IsSelectedRTDIndicator
        {
            get { return _IsSelectedRTDIndicator; }
            set
            {
                SetPropertyValue(ref _IsSelectedRTDIndicator, value, () => IsSelectedRTDIndicator);
            }
        }

        private bool _IsSelectedRTDSwitchesThermostats;
        public bool IsSelectedRTDSwitchesThermostats
        {
            get { return _IsSelectedRTDSwitchesThermostats; }
            set
            {
                SetPropertyValue(ref _IsSelectedRTDSwitchesThermostats, value, () => IsSelectedRTDSwitchesThermostats);
            }
        }

        private bool _IsSelectedRTDTransmitters;
        public bool IsSelectedRTDTransmitters
        {
            get { return _IsSelectedRTDTransmitters; }
            set
            {
                SetPropertyValue(ref _IsSelectedRTDTransmitters, value, () => IsSelectedRTDTransmitters);
            }
        }

        private bool _IsSelectedTCIndicatorsRecorders;
        public bool IsSelectedTCIndicatorsRecorders
        {
            get { return _IsSelectedTCIndicatorsRecorders; }
            set
            {
                SetPropertyValue(ref _IsSelectedTCIndicatorsRecorders, value, () => IsSelectedTCIndicatorsRecorders);
            }
        }

        private bool _IsSelectedTCSwitchesThermostats;
        public bool IsSelectedTCSwitchesThermostats
        {
            get { return _IsSelectedTCSwitchesThermostats; }
            set
            {
                SetPropertyValue(ref _IsSelectedTCSwitchesThermostats, value, () => IsSelectedTCSwitchesThermostats);
            }
        }

        private bool _IsSelectedTCTransmitters;
        public bool IsSelectedTCTransmitters
        {
            get { return _IsSelectedTCTransmitters; }
            set
            {
                SetPropertyValue(ref _IsSelectedTCTransmitters, value, () => IsSelectedTCTransmitters);
            }
        }

        private bool _IsSelectedLimitSwitchesAlarms;
        public bool IsSelectedLimitSwitchesAlarms
        {
            get { return _IsSelectedLimitSwitchesAlarms; }
            set
            {
                SetPropertyValue(ref _IsSelectedLimitSwitchesAlarms, value, () => IsSelectedLimitSwitchesAlarms);
            }
        }

        private bool _IsSelectedLoopIndicators;
        public bool IsSelectedLoopIndicators
        {
            get { return _IsSelectedLoopIndicators; }
            set
            {
                SetPropertyValue(ref _IsSelectedLoopIndicators, value, () => IsSelectedLoopIndicators);
            }
        }

        private bool _IsSelectedSensorsTransmitters;
        public bool IsSelectedSensorsTransmitters
        {
            get { return _IsSelectedSensorsTransmitters; }
            set
            {
                SetPropertyValue(ref _IsSelectedSensorsTransmitters, value, () => IsSelectedSensorsTransmitters);
            }
        }

        private bool _IsSelectedSignalIsolatorConverters;
        public bool IsSelectedSignalIsolatorConverters
        {
            get { return _IsSelectedSignalIsolatorConverters; }
            set
            {
                SetPropertyValue(ref _IsSelectedSignalIsolatorConverters, value, () => IsSelectedSignalIsolatorConverters);
            }
        }

        private bool _IsSelectedDeltaPressureFlowmeters;
        public bool IsSelectedDeltaPressureFlowmeters
        {
            get { return _IsSelectedDeltaPressureFlowmeters; }
            set
            {
                SetPropertyValue(ref _IsSelectedDeltaPressureFlowmeters, value, () => IsSelectedDeltaPressureFlowmeters);
            }
        }

        private bool _IsSelectedFlowVolumeTotalizers;
        public bool IsSelectedFlowVolumeTotalizers
        {
            get { return _IsSelectedFlowVolumeTotalizers; }
            set
            {
                SetPropertyValue(ref _IsSelectedFlowVolumeTotalizers, value, () => IsSelectedFlowVolumeTotalizers);
            }
        }

        private bool _IsSelectedInstantaneousFlowmeters;
        public bool IsSelectedInstantaneousFlowmeters
        {
            get { return _IsSelectedInstantaneousFlowmeters; }
            set
            {
                SetPropertyValue(ref _IsSelectedInstantaneousFlowmeters, value, () => IsSelectedInstantaneousFlowmeters);
            }
        }

        private bool _IsSelectedTachometersVortexMeters;
        public bool IsSelectedTachometersVortexMeters
        {
            get { return _IsSelectedTachometersVortexMeters; }
            set
            {
                SetPropertyValue(ref _IsSelectedTachometersVortexMeters, value, () => IsSelectedTachometersVortexMeters);
            }
        }
        #endregion

        #region
        public UserSettingViewModel()
        {
            // Defaults go straight to the fields; they stand whenever the INI file is missing, and
            // for every key that a failed load never reached.
            this._Prefix = string.Empty;
            this._IsEnableCreateTime = false;
            // Default lower bound is one month back plus one day. On day 15 this gives day 16 of
            // the previous month; on day 31 after a 30-day month, AddMonths clamps to day 30 and
            // adding one day lands on day 1 of the current month.
            DateTime FirstMonthDay = DateTime.Now;
            FirstMonthDay = FirstMonthDay.AddMonths(-1);
            this._DateLow = FirstMonthDay.AddDays(1);

            // Five types start selected: General, Transmitter, Switch, IPConverter and
            // TCTransmitters. All the others start cleared.
            this._IsSelectedGeneral = true;
            this._IsSelectedTransmitter = true;
            this._IsSelectedSwitch = true;
            this._IsSelectedIPConverter = true;
            this._IsSelectedRTDIndicator = false;
            this._IsSelectedRTDSwitchesThermostats = false;
            this._IsSelectedRTDTransmitters = false;
            this._IsSelectedTCIndicatorsRecorders = false;
            this._IsSelectedTCSwitchesThermostats = false;
            this._IsSelectedTCTransmitters = true;
            this._IsSelectedLimitSwitchesAlarms = false;
            this._IsSelectedLoopIndicators = false;
            this._IsSelectedSensorsTransmitters = false;
            this._IsSelectedSignalIsolatorConverters = false;
            this._IsSelectedDeltaPressureFlowmeters = false;
            this._IsSelectedFlowVolumeTotalizers = false;
            this._IsSelectedInstantaneousFlowmeters = false;
            this._IsSelectedTachometersVortexMeters = false;

            // Both commands have no CanExecute guard; the check for a selected type happens inside
            // OK.
            this.OKCommand = new DelegateCommand(OK);
            this.CancelCommand = new DelegateCommand(Exit);

            // Any exception during loading is swallowed. Assignments made before the failure keep
            // their loaded values, and the rest keep their defaults. For example, if the
            // IsSelectedSwitch value is not a valid boolean string, bool.Parse throws there:
            // Prefix, IsHasUnexecuteTask, General and Transmitter are loaded, and Switch onward
            // stay at defaults.
            try
            {
                // With no file, nothing is read and every option keeps its default.
                if (File.Exists(Cal2FileSystem.Instance.ImportDPCTaskAssistFile))
                {
                    this.Prefix = INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "Prefix");
                    // bool.Parse accepts True or False in any letter case, ignoring surrounding
                    // whitespace, which matches the output of bool.ToString used in OK.
                    this.IsHasUnexecuteTask = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectUnexecuteTask"));

                    this.IsSelectedGeneral = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedGeneral"));
                    this.IsSelectedTransmitter = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedTransmitter"));
                    this.IsSelectedSwitch = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedSwitch"));
                    this.IsSelectedIPConverter = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedIPConverter"));
                    // Keys are read in this fixed order, so that order decides which options are
                    // loaded when a parse fails part way through.
                    this.IsSelectedRTDIndicator = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedRTDIndicator"));
                    this.IsSelectedRTDTransmitters = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedRTDTransmitters"));
                    this.IsSelectedRTDSwitchesThermostats = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedRTDSwitchesThermostats"));
                    this.IsSelectedTCIndicatorsRecorders = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedTCIndicatorsRecorders"));
                    this.IsSelectedTCSwitchesThermostats = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedTCSwitchesThermostats"));
                    this.IsSelectedTCTransmitters = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedTCTransmitters"));
                    this.IsSelectedLimitSwitchesAlarms = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedLimitSwitchesAlarms"));
                    this.IsSelectedLoopIndicators = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedLoopIndicators"));
                    this.IsSelectedSensorsTransmitters = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedSensorsTransmitters"));
                    this.IsSelectedSignalIsolatorConverters = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedSignalIsolatorConverters"));
                    this.IsSelectedDeltaPressureFlowmeters = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedDeltaPressureFlowmeters"));
                    this.IsSelectedFlowVolumeTotalizers = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedFlowVolumeTotalizers"));
                    this.IsSelectedInstantaneousFlowmeters = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedInstantaneousFlowmeters"));
                    this.IsSelectedTachometersVortexMeters = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedTachometersVortexMeters"));


                }
            }
            catch
            {

            }

        }


        /// <summary>
        /// Every key is written before the selection is checked, so the file holds the current
        /// choices even when the message is shown and the dialog stays open.
        /// </summary>
        private void OK()
        {

            // Each call writes one key in the Config section of the same file that the constructor
            // reads.
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "Prefix", this.Prefix);
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectUnexecuteTask", this.IsHasUnexecuteTask.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedGeneral", this.IsSelectedGeneral.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedTransmitter", this.IsSelectedTransmitter.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedSwitch", this.IsSelectedSwitch.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedIPConverter", this.IsSelectedIPConverter.ToString());

            // Saved here, but not among the values the constructor loads back.
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsEnableCreateTime", this.IsEnableCreateTime.ToString());

            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedRTDIndicator", this.IsSelectedRTDIndicator.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedRTDTransmitters", this.IsSelectedRTDTransmitters.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedRTDSwitchesThermostats", this.IsSelectedRTDSwitchesThermostats.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedTCIndicatorsRecorders", this.IsSelectedTCIndicatorsRecorders.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedTCSwitchesThermostats", this.IsSelectedTCSwitchesThermostats.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedTCTransmitters", this.IsSelectedTCTransmitters.ToString());

            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedLimitSwitchesAlarms", this.IsSelectedLimitSwitchesAlarms.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedLoopIndicators", this.IsSelectedLoopIndicators.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedSensorsTransmitters", this.IsSelectedSensorsTransmitters.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedSignalIsolatorConverters", this.IsSelectedSignalIsolatorConverters.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedDeltaPressureFlowmeters", this.IsSelectedDeltaPressureFlowmeters.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedFlowVolumeTotalizers", this.IsSelectedFlowVolumeTotalizers.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedInstantaneousFlowmeters", this.IsSelectedInstantaneousFlowmeters.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "IsSelectedTachometersVortexMeters", this.IsSelectedTachometersVortexMeters.ToString());


            // When disabled, nothing is written under CreateTimeLow, so a value already in the
            // file is left as it is.
            if (IsEnableCreateTime)
            {
                INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportDPCTaskAssistFile, "Config", "CreateTimeLow", this.DateLow.ToString("yyyy-MM-dd"));
            }

            // Together the two conditions cover all eighteen type flags, and both branches close
            // with true, so the dialog closes with true as long as any single type is selected.
            if (this.IsSelectedGeneral || this.IsSelectedTransmitter || this.IsSelectedSwitch || this.IsSelectedIPConverter)
            {
                this.RaiseCloseRequest(true);
            }
            else if (this.IsSelectedRTDIndicator || this.IsSelectedTCTransmitters ||
                this.IsSelectedRTDTransmitters || this.IsSelectedRTDSwitchesThermostats || this.IsSelectedTCIndicatorsRecorders || this.IsSelectedTCSwitchesThermostats ||
                this.IsSelectedLimitSwitchesAlarms || this.IsSelectedLoopIndicators || this.IsSelectedSensorsTransmitters || this.IsSelectedSignalIsolatorConverters ||
                this.IsSelectedDeltaPressureFlowmeters || this.IsSelectedFlowVolumeTotalizers || this.IsSelectedInstantaneousFlowmeters || this.IsSelectedTachometersVortexMeters)
            {
                this.RaiseCloseRequest(true);
            }

            else
            {
                // Reached only when every type flag is false; the dialog stays open so the user
                // can pick a type and press OK again.
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_ATLEASTONETYPE"));
            }
        }


        /// <summary>
        /// Closes with false and skips every write. Because each new instance reads its values from
        /// the file, edits made before Exit are not kept.
        /// </summary>
        private void Exit()
        {
            this.RaiseCloseRequest(false);
        }

        #endregion

    }
}
