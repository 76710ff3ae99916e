/*
 * Backs a dialog where the user picks which device kinds to import and how to filter the query, by
 * creation time, update time or a latest-record count. The constructor sets the task-or-device
 * query mode and wires the commands, then restores earlier choices from an INI settings file if
 * that file exists. OK writes the choices back to the same file and validates the time ranges. If
 * those checks and the device-kind check pass, it requests a close with a positive result. Paired
 * flags keep at least one member set: task or device mode, as-found or as-left, pass or fail.
 */
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.CalibratorBase;
using Cal2.Wpf.Modules.CalibratorBase.ViewModels;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Cal2.Util;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.APC2TaskImportAssistant
{
    /// <summary>
    /// View model whose bound properties each raise change notification through the base class
    /// SetPropertyValue, using either an expression or a literal name.
    /// </summary>
    public class TaskKindSelectViewModel:ViewModel
    {
        /// <summary>
        /// All device-kind flags start true, so with no settings file every kind is selected.
        /// </summary>
        private bool _IsSelectedDial = true;
        public bool IsSelectedDial
        {
            get { return _IsSelectedDial; }
            set { SetPropertyValue<bool>(ref _IsSelectedDial, value, () => IsSelectedDial); }
        }

        private bool _IsSelectedDigital = true;
        public bool IsSelectedDigital
        {
            get { return _IsSelectedDigital; }
            set { SetPropertyValue<bool>(ref _IsSelectedDigital, value , () => IsSelectedDigital); }
        }

        private bool _IsSelectedTransmitter = true;
        public bool IsSelectedTransmitter
        {
            get { return _IsSelectedTransmitter; }
            set { SetPropertyValue<bool>(ref _IsSelectedTransmitter , value, () => IsSelectedTransmitter); }
        }

        private bool _IsSelectedSwitch = true;
        public bool IsSelectedSwitch
        {
            get { return _IsSelectedSwitch; }
            // The literal name is passed as the changed-property name, so it has to be kept
            // identical to the property name if either is renamed.
            set {SetPropertyValue<bool>(ref _IsSelectedSwitch,value, "IsSelectedSwitch"); }
        }

        private bool _IsSelectedIPConverter = true;
        public bool IsSelectedIPConverter
        {
            get { return _IsSelectedIPConverter; }
            set
            {
                SetPropertyValue<bool>(ref _IsSelectedIPConverter, value, "IsSelectedIPConverter");
            }
        }

        private bool _IsSelectedContact = true;
        public bool IsSelectedContact
        {
            get { return _IsSelectedContact; }
            set
            {
                SetPropertyValue<bool>(ref _IsSelectedContact, value, "IsSelectedContact");
            }
        }

        private bool _IsSelectedTransducer = true;
        public bool IsSelectedTransducer
        {
            get {return _IsSelectedTransducer; }
            set { SetPropertyValue<bool>(ref _IsSelectedTransducer, value, "IsSelectedTransducer"); }
        }

        private bool _IsSelectedIIConverter = true;
        public bool IsSelectedIIConverter
        {
            get { return _IsSelectedIIConverter; }
            set { SetPropertyValue<bool>(ref _IsSelectedIIConverter, value, "IsSelectedIIConverter"); }
        }
        /// <summary>
        /// Starts true but is not loaded from or saved to the settings file here, and MouseClick
        /// does not toggle it, so inside this class it keeps its default.
        /// </summary>
        private bool _IsSelectedValveOpeningMeter =true;
        public bool IsSelectedValveOpeningMeter
        {
            get { return _IsSelectedValveOpeningMeter; }
            set { SetPropertyValue<bool>(ref _IsSelectedValveOpeningMeter, value, "IsSelectedValveOpeningMeter"); }
        }

        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand ExitCommand { get; private set; }

        /// <summary>
        /// Time bounds are kept as raw text and never parsed here; OK only checks whether they are
        /// null or empty.
        /// </summary>
        private string _UpdateStartTimes;

        public string UpdateStartTimes
        {
            get { return _UpdateStartTimes; }
            set { SetPropertyValue<string>(ref _UpdateStartTimes, value, "UpdateStartTimes"); }
        }

        private string _UpdateEndTimes;

        public string UpdateEndTimes
        {
            get { return _UpdateEndTimes; }
            set { SetPropertyValue<string>(ref _UpdateEndTimes, value, "UpdateEndTimes"); }
        }

        private string _CreateStartTimes;

        public string CreateStartTimes
        {
            get { return _CreateStartTimes; }
            set { SetPropertyValue<string>(ref _CreateStartTimes, value, "CreateStartTimes"); }
        }
        private string _CreateEndTimes;

        public string CreateEndTimes
        {
            get { return _CreateEndTimes; }
            set { SetPropertyValue<string>(ref _CreateEndTimes, value, "CreateEndTimes"); }
        }

        private bool _IsEnableUpdateTime = false;
        public bool IsEnableUpdateTime
        {
            get { return _IsEnableUpdateTime; }
            set { SetPropertyValue<bool>(ref _IsEnableUpdateTime , value, "IsEnableUpdateTime"); }
        }

        private bool _IsEnableCreateTime = false;

        public bool IsEnableCreateTime
        {
            get { return _IsEnableCreateTime; }
            set
            {
                SetPropertyValue<bool>(ref _IsEnableCreateTime, value, "IsEnableCreateTime");
            }
        }
        private bool _IsEnableLatestCount=false;

        public bool IsEnableLatestCount
        {
            get { return _IsEnableLatestCount; }
            set { SetPropertyValue<bool>(ref _IsEnableLatestCount, value, "IsEnableLatestCount"); }
        }
        /// <summary>
        /// Defaults to 1; no range is enforced in this class, and the file value is parsed only
        /// when IsEnableLatestCount was saved as true.
        /// </summary>
        private int _LatestCounts = 1;
        public int LatestCounts
        {
            get { return _LatestCounts; }
            set { SetPropertyValue<int>(ref _LatestCounts, value, "LatestCounts"); }
        }

        /// <summary>
        /// Backing field for QueryTask, which is declared further down next to QueryDUT.
        /// </summary>
        private bool _QueryTask;

        private bool _IsCheckedAsFound = true;
        public bool IsCheckedAsFound
        {
            get { return _IsCheckedAsFound; }
            set { 
                // Clearing as-found forces as-left on, so the two can never both be off.
                SetPropertyValue<bool>(ref _IsCheckedAsFound, value, () => IsCheckedAsFound);
                if (!value) IsCheckedAsLeft = true;
            }
        }
        private bool _IsCheckedAsLeft = true;
        public bool IsCheckedAsLeft
        {
            get { return _IsCheckedAsLeft; }
            set {
                // Mirror of the as-found rule. Setting a flag to false only ever assigns true to
                // the other, so the two setters cannot keep calling each other.
                SetPropertyValue<bool>(ref _IsCheckedAsLeft, value, () => IsCheckedAsLeft);
                if (!value) IsCheckedAsFound = true;
            }
        }
        private bool _Pass=true;
        public bool Pass
        {
            get { return _Pass; }
            set
            {
                // Clearing Pass forces UnPass on, so at least one result filter stays selected.
                SetPropertyValue<bool>(ref _Pass, value, () => Pass);
                if (!value) UnPass = true;
            }
        }
        private bool _UnPass = true;
        public bool UnPass
        {
            get { return _UnPass; }
            set
            {
                // Mirror of the Pass rule; assigning true to Pass cannot trigger the reverse
                // reset.
                SetPropertyValue<bool>(ref _UnPass, value, () => UnPass);
                if (!value) Pass = true;
            }
        }

        public bool QueryTask
        {
            get { return _QueryTask; }
            set
            {
                // The other mode is cleared only when SetPropertyValue returns true and the new
                // value is true; assigning false never touches QueryDUT.
                if (SetPropertyValue<bool>(ref _QueryTask, value, () => QueryTask))
                {
                    if (value)
                    {
                        QueryDUT = false;
                    }
                }
            }
        }

        private bool _QueryDUT;

        public bool QueryDUT
        {
            get { return _QueryDUT; }
            set
            {
                // Same pairing as QueryTask, so once either flag is set true, the other ends up
                // false.
                if (SetPropertyValue<bool>(ref _QueryDUT, value, () => QueryDUT))
                {
                    if (value)
                    {
                        QueryTask = false;
                    }
                }
            }
        }

        private string _DeviceNo;

        public string DeviceNo
        {
            get { return _DeviceNo; }
            set { SetPropertyValue<string>(ref _DeviceNo, value, () => DeviceNo); }
        }

        private string _DeviceName;

        public string DeviceName
        {
            get { return _DeviceName; }
            set { SetPropertyValue<string>(ref _DeviceName, value, () => DeviceName); }
        }

        private bool _IsConSTSoft;

        public bool IsConSTSoft
        {
            get { return _IsConSTSoft; }
            set { SetPropertyValue<bool>(ref _IsConSTSoft, value, () => IsConSTSoft); }
        }

        /// <summary>
        /// Replaced by the file value whenever the load reaches the Prefix read.
        /// </summary>
        private string _Prefix="811A_";
        public string Prefix
        {
            get { return _Prefix; }
            set { SetPropertyValue<string>(ref _Prefix, value, () => Prefix); }
        }

        /// <summary>
        /// Stays false unless the file holds a non-empty value for it.
        /// </summary>
        private bool _SaveDUTWhileSaveRecord = false;
        public bool SaveDUTWhileSaveRecord
        {
            get { return _SaveDUTWhileSaveRecord; }
            set { SetPropertyValue<bool>(ref _SaveDUTWhileSaveRecord, value, () => SaveDUTWhileSaveRecord); }
        }

        /// <summary>
        /// isQueryDUT chooses the starting mode. Saved settings then override the defaults, but not
        /// the mode, which the constructor never reads back.
        /// </summary>
        public TaskKindSelectViewModel(bool isQueryDUT)
        {
            // Trace for false: QueryDUT is assigned false, then QueryTask true clears QueryDUT
            // again. For true: QueryDUT true, then QueryTask false. Either way exactly one flag
            // ends up true.
            this.QueryDUT = isQueryDUT;
            this.QueryTask = !isQueryDUT;
            OKCommand = new DelegateCommand(OK);
            ExitCommand = new DelegateCommand(Exit);
            MouseClickCommand = new DelegateCommand<string>(MouseClick);
            // The flag follows only the company in the product info and is not persisted.
            if (ACalProductInfo.Company == CompanyName.CON)
            {
                IsConSTSoft = true;
            }
            else
            {
                IsConSTSoft = false;
            }
            // Any exception from a read or a Parse is swallowed. Properties assigned before the
            // failure keep their loaded values, and later ones keep their defaults, so the order
            // of the reads decides which settings survive a bad entry.
            try
            {
                // When the settings file is absent, every field keeps its initializer value.
                if (File.Exists(Cal2FileSystem.Instance.ImportAPC2TaskAssistFile))
                {
                    // bool.Parse accepts only "True" or "False" (case-insensitive, surrounding
                    // whitespace allowed); anything else throws and ends the load.
                    IsSelectedDial = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportAPC2TaskAssistFile, "Config", "IsSelectedDial"));
                    IsSelectedDigital = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportAPC2TaskAssistFile, "Config", "IsSelectedDigital"));
                    IsSelectedTransmitter = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportAPC2TaskAssistFile, "Config", "IsSelectedTransmitter"));
                    IsSelectedSwitch = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportAPC2TaskAssistFile, "Config", "IsSelectedSwitch"));
                    // The key is spelled the same way in OK; both places must change together or
                    // saved values will no longer be found.
                    IsSelectedIPConverter = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportAPC2TaskAssistFile, "Config", "IsSelectedIPConveretr"));
                    IsSelectedTransducer = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportAPC2TaskAssistFile, "Config", "IsSelectedTransducer"));
                    IsSelectedContact = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportAPC2TaskAssistFile, "Config", "IsSelectedContact"));
                    IsSelectedIIConverter = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportAPC2TaskAssistFile, "Config", "IsSelectedIIConverter"));
                    IsEnableCreateTime = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportAPC2TaskAssistFile, "Config", "IsEnableCreateTime"));
                    IsEnableUpdateTime = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportAPC2TaskAssistFile, "Config", "IsEnableUpdateTime"));
                    IsEnableLatestCount = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportAPC2TaskAssistFile, "Config", "IsEnableLatestCount"));
                    // The paired setters run during the load. Example: if both flags were saved as
                    // false, assigning as-found false forces as-left true, then assigning as-left
                    // false forces as-found true, ending with as-found true and as-left false.
                    // Pass and UnPass behave the same way.
                    IsCheckedAsFound = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportAPC2TaskAssistFile, "Config", "IsCheckedAsFound"));
                    IsCheckedAsLeft = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportAPC2TaskAssistFile, "Config", "IsCheckedAsLeft"));
                    Pass = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportAPC2TaskAssistFile, "Config", "Pass"));
                    UnPass = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportAPC2TaskAssistFile, "Config", "UnPass"));
                    // Time bounds and the count are read only when their enable flag was loaded as
                    // true; otherwise they keep their current values.
                    if (IsEnableCreateTime)
                    {
                        CreateStartTimes = INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportAPC2TaskAssistFile, "Config", "CreateStartTimes");
                        CreateEndTimes = INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportAPC2TaskAssistFile, "Config", "CreateEndTimes");
                    }
                    if (IsEnableUpdateTime)
                    {
                        UpdateStartTimes = INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportAPC2TaskAssistFile, "Config", "UpdateStartTimes");
                        UpdateEndTimes = INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportAPC2TaskAssistFile, "Config", "UpdateEndTimes");
                    }
                    if (IsEnableLatestCount)
                    {
                        // int.Parse throws on a non-numeric value, which ends the load at this
                        // point.
                        LatestCounts = int.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportAPC2TaskAssistFile, "Config", "LatestCounts"));
                    }
                    Prefix = INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportAPC2TaskAssistFile, "Config", "Prefix");
                    string str = INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportAPC2TaskAssistFile, "Config", "SaveDUTWhileSaveRecord");
                    // Unlike the other flags, this one tolerates an empty value instead of
                    // throwing.
                    if (!string.IsNullOrEmpty(str)) SaveDUTWhileSaveRecord = bool.Parse(str);
                }
            }
            catch { }            
        }

        /// <summary>
        /// Saves the settings before validating, so a rejected attempt still leaves the current
        /// choices in the file while the dialog stays open.
        /// </summary>
        void OK()
        {
            // The mode is saved here but not restored by the constructor, which takes it from its
            // argument.
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportAPC2TaskAssistFile, "Config", "QueryTask", this.QueryTask.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportAPC2TaskAssistFile, "Config", "QueryDUT", this.QueryDUT.ToString());

            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportAPC2TaskAssistFile, "Config", "IsSelectedDial", this.IsSelectedDial.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportAPC2TaskAssistFile, "Config", "IsSelectedDigital", this.IsSelectedDigital.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportAPC2TaskAssistFile, "Config", "IsSelectedTransmitter", this.IsSelectedTransmitter.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportAPC2TaskAssistFile, "Config", "IsSelectedSwitch", this.IsSelectedSwitch.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportAPC2TaskAssistFile, "Config", "IsSelectedIPConveretr", this.IsSelectedIPConverter.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportAPC2TaskAssistFile, "Config", "IsSelectedTransducer", this.IsSelectedTransducer.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportAPC2TaskAssistFile, "Config", "IsSelectedContact", this.IsSelectedContact.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportAPC2TaskAssistFile, "Config", "IsSelectedIIConverter", this.IsSelectedIIConverter.ToString());

            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportAPC2TaskAssistFile, "Config", "IsEnableUpdateTime", this.IsEnableUpdateTime.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportAPC2TaskAssistFile, "Config", "IsEnableCreateTime", this.IsEnableCreateTime.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportAPC2TaskAssistFile, "Config", "IsEnableLatestCount", this.IsEnableLatestCount.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportAPC2TaskAssistFile, "Config", "Prefix" , Prefix);
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportAPC2TaskAssistFile, "Config", "SaveDUTWhileSaveRecord", SaveDUTWhileSaveRecord.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportAPC2TaskAssistFile, "Config", "IsCheckedAsFound", this.IsCheckedAsFound.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportAPC2TaskAssistFile, "Config", "IsCheckedAsLeft", this.IsCheckedAsLeft.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportAPC2TaskAssistFile, "Config", "Pass", this.Pass.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportAPC2TaskAssistFile, "Config", "UnPass", this.UnPass.ToString());
            // Creation-time bounds are saved and checked only in device-query mode with the filter
            // enabled. In task mode they are neither written nor validated, even when the filter
            // is on.
            if (this.QueryDUT&&this.IsEnableCreateTime)
            {
                INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportAPC2TaskAssistFile, "Config", "CreateStartTimes", this.CreateStartTimes);
                INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportAPC2TaskAssistFile, "Config", "CreateEndTimes", this.CreateEndTimes);
                // Either bound missing shows a message and returns without closing, after both
                // bounds were already written.
                if (string.IsNullOrEmpty(CreateStartTimes) || string.IsNullOrEmpty(CreateEndTimes))
                {
                    ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_VALIDRULE_CREATEDATE_NOTEMPTY"));
                    return;
                }
            }
            // The update-time filter is checked in both modes; only the wording of the message
            // depends on the mode.
            if (IsEnableUpdateTime)
            {
                INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportAPC2TaskAssistFile, "Config", "UpdateStartTimes", this.UpdateStartTimes);
                INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportAPC2TaskAssistFile, "Config", "UpdateEndTimes", this.UpdateEndTimes);
                if (string.IsNullOrEmpty(UpdateStartTimes) || string.IsNullOrEmpty(UpdateEndTimes))
                {
                    // Task mode gets the calibration-date message and device mode gets the
                    // update-date message; the return happens either way.
                    if (QueryTask)
                    {
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_VALIDRULE_CALDATE_NOTEMPTY"));
                    }
                    else if (this.QueryDUT)
                    {
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("LANG_VALIDRULE_UPDATE_NOTEMPTY"));
                    }
                    return;
                }
            }
            // Written only after both time checks pass, so an early return leaves any earlier
            // saved count in the file.
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportAPC2TaskAssistFile, "Config", "LatestCounts", this.LatestCounts.ToString());
            // Closing requires at least one of the listed kinds to be selected; if none is, a
            // message is shown and the dialog stays open.
            if (IsSelectedDial || IsSelectedDigital || IsSelectedTransmitter || IsSelectedSwitch || IsSelectedIPConverter || IsSelectedContact||IsSelectedTransducer||IsSelectedValveOpeningMeter)  //每个Task导入前至少选择一种Function
            {
                // true marks an accepted dialog, while Exit passes false.
                RaiseCloseRequest(true);
            }
            else
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_ATLEASTONETYPE"));
            }
        }
        /// <summary>
        /// Closes without saving anything.
        /// </summary>
        void Exit()
        {
            RaiseCloseRequest(false);
        }

        public IDelegateCommand MouseClickCommand { get; private set; }
        /// <summary>
        /// The parameter names the clicked element; each recognized name flips the matching
        /// device-kind flag.
        /// </summary>
        void MouseClick(string parameter)
        {
            // A null parameter would throw on Trim. Names outside the seven cases are ignored, so
            // IIConverter and ValveOpeningMeter cannot be toggled from here.
            switch (parameter.Trim())
            {
                case "borderDial":
                    IsSelectedDial = !IsSelectedDial;
                    break;
                case "borderDigital":
                    IsSelectedDigital = !IsSelectedDigital;
                    break;
                case "borderTransmitter":
                    IsSelectedTransmitter = !IsSelectedTransmitter;
                    break;
                case "borderSwitch":
                    IsSelectedSwitch = !IsSelectedSwitch;
                    break;
                case "borderIPConverter":
                    IsSelectedIPConverter = !IsSelectedIPConverter;
                    break;
                case "borderTransducer":
                    IsSelectedTransducer = !IsSelectedTransducer;
                    break;
                case "borderContact":
                    IsSelectedContact = !IsSelectedContact;
                    break;
            }
        }
    }
}
