/*
 * Backs a dialog where the user picks which device kinds to import (dial, digital, transmitter,
 * switch, IP converter) and sets options such as time ranges, a latest-count limit and a prefix.
 * The constructor restores earlier choices from the import-assistant INI file, under its Config
 * section. OK writes them back before deciding whether the dialog may close. Kind selections are
 * toggled through MouseClickCommand, which receives a border name as its parameter. QueryTask and
 * QueryDUT act as a pair of exclusive flags: setting either one to true clears the other.
 */
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Text;
using Cal2.Windows.Interfaces;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.HPCTaskImportAssistant
{
    public class TaskKindSelectViewModel : ViewModel
    {
        /// <summary>
        /// isQueryDUT picks which mode starts on. For example, false leaves QueryDUT false and sets
        /// QueryTask true, whose setter then clears QueryDUT, which is already false.
        /// </summary>
        public TaskKindSelectViewModel(bool isQueryDUT)
        {
            this.QueryDUT = isQueryDUT;
            this.QueryTask = !isQueryDUT;

            // The commands are created before the file is read, so they exist even if loading
            // fails.
            this.OKCommand = new DelegateCommand(this.OK);
            this.ExitCommand = new DelegateCommand(this.Exit);
            this.MouseClickCommand = new DelegateCommand<string>(this.MouseClick);

            // Any exception while reading is swallowed. Properties set before the failure keep
            // their loaded values, and the rest keep their field defaults.
            try
            {
                // With no file, every option keeps its default: no kind selected, all flags false,
                // LatestCounts 0 and Prefix empty.
                if (System.IO.File.Exists(Cal2FileSystem.Instance.ImportHPCTaskAssistFile))
                {
                    Boolean result;
                    // Each key is applied only if it parses as a Boolean, so an absent or
                    // malformed value leaves the property as it was rather than forcing false.
                    if (Boolean.TryParse(Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedDial"), out result))
                    {
                        this.IsSelectedDial = result;
                    }
                    if (Boolean.TryParse(Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedDigital"), out result))
                    {
                        this.IsSelectedDigital = result;
                    }
                    if (Boolean.TryParse(Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedTransmitter"), out result))
                    {
                        this.IsSelectedTransmitter = result;
                    }
                    if (Boolean.TryParse(Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedSwitch"), out result))
                    {
                        this.IsSelectedSwitch = result;
                    }
                    // The key is read and written under the spelling IsSelectedIPConveretr, and OK
                    // uses the same spelling, so the choice round-trips.
                    if (Boolean.TryParse(Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedIPConveretr"), out result))
                    {
                        this.IsSelectedIPConverter = result;
                    }

                    if (Boolean.TryParse(Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsEnableLatestCount"), out result))
                    {
                        this.IsEnableLatestCount = result;
                    }

                    int v;
                    // The count is applied only when the stored text parses as an Int32; otherwise
                    // LatestCounts stays 0.
                    if (Int32.TryParse(Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "LatestCounts"), out v))
                    {
                        this.LatestCounts = v;
                    }

                    // Prefix takes the stored text as returned, without the parse or empty checks
                    // used for the other keys.
                    this.Prefix = Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "Prefix");

                    string save_dut_while_save_record = Cal2.Util.INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "SaveDUTWhileSaveRecord");
                    // Unlike the keys above, this one uses Boolean.Parse. Non-empty text other
                    // than true or false (case-insensitive) throws and lands in the catch. Since
                    // this is the last step, only this property is left at false.
                    if (!String.IsNullOrEmpty(save_dut_while_save_record))
                        this.SaveDUTWhileSaveRecord = Boolean.Parse(save_dut_while_save_record);
                }
            }
            catch
            {
            }

        }

        /// <summary>
        /// Restored by the constructor only when the stored value is non-empty, and always written
        /// back by OK.
        /// </summary>
        private bool _SaveDUTWhileSaveRecord = false;
        public bool SaveDUTWhileSaveRecord
        {
            get { return this._SaveDUTWhileSaveRecord; }
            set { this.SetPropertyValue(ref _SaveDUTWhileSaveRecord, value, () => this.SaveDUTWhileSaveRecord); }
        }

        public IDelegateCommand OKCommand { get; private set; }

        /// <summary>
        /// Every option is persisted before the selection check, so settings are saved even when
        /// closing is refused below.
        /// </summary>
        private void OK()
        {
            Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedDial", this.IsSelectedDial.ToString());
            Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedDigital", this.IsSelectedDigital.ToString());
            Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedTransmitter", this.IsSelectedTransmitter.ToString());
            Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedSwitch", this.IsSelectedSwitch.ToString());
            Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedIPConveretr", this.IsSelectedIPConverter.ToString());

            Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsEnableUpdateTime", this.IsEnableUpdateTime.ToString());
            Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsEnableCreateTime", this.IsEnableCreateTime.ToString());
            Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsEnableLatestCount", this.IsEnableLatestCount.ToString());
            Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "Prefix", this.Prefix);
            Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "SaveDUTWhileSaveRecord", this.SaveDUTWhileSaveRecord.ToString());

            // The time bounds and the count are written only while their flag is on. Turning a
            // filter off leaves its previously stored values in the file untouched.
            if (this.IsEnableUpdateTime)
            {
                Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "UpdateStartTimes", this.UpdateStartTimes);
                Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "UpdateEndTimes", this.UpdateEndTimes);
            }

            if (this.IsEnableCreateTime)
            {
                Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "CreateStartTimes", this.CreateStartTimes);
                Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "CreateEndTimess", this.CreateEndTimes);
            }

            if (this.IsEnableLatestCount)
            {
                Cal2.Util.INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "LatestCounts", this.LatestCounts.ToString());
            }

            // Closing with true needs at least one device kind selected. Otherwise a localized
            // information box is shown and the dialog stays open, with the settings already
            // written.
            if (this.IsSelectedDial || this.IsSelectedDigital || this.IsSelectedTransmitter || this.IsSelectedSwitch || this.IsSelectedIPConverter)
                this.RaiseCloseRequest(true);
            else
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_ATLEASTONETYPE"));

        }

        public IDelegateCommand ExitCommand { get; private set; }

        /// <summary>
        /// Exit closes with false and writes nothing to the file, so changes made in the dialog are
        /// not saved.
        /// </summary>
        private void Exit()
        {
            this.RaiseCloseRequest(false);
        }

        public IDelegateCommand MouseClickCommand { get; private set; }

        /// <summary>
        /// The parameter names the clicked border and flips the matching kind. For example,
        /// "borderSwitch " trims to "borderSwitch" and toggles IsSelectedSwitch. Unknown names do
        /// nothing, and a null parameter throws on Trim.
        /// </summary>
        private void MouseClick(string parameter)
        {
            switch (parameter.Trim())
            {
                case "borderDial":
                    this.IsSelectedDial = !this.IsSelectedDial;
                    break;

                case "borderDigital":
                    this.IsSelectedDigital = !this.IsSelectedDigital;
                    break;

                case "borderTransmitter":
                    this.IsSelectedTransmitter = !this.IsSelectedTransmitter;
                    break;

                case "borderSwitch":
                    this.IsSelectedSwitch = !this.IsSelectedSwitch;
                    break;

                case "borderIPConverter":
                    this.IsSelectedIPConverter = !this.IsSelectedIPConverter;
                    break;


            }
        }

        /// <summary>
        /// Each kind flag is restored by the constructor and written by OK, and at least one must
        /// be true for OK to close the dialog.
        /// </summary>
        private bool _IsSelectedDial;
        public bool IsSelectedDial
        {
            get { return this._IsSelectedDial; }
            set { this.SetPropertyValue(ref _IsSelectedDial, value, "IsSelectedDial"); }
        }

        private bool _IsSelectedDigital;
        public bool IsSelectedDigital
        {
            get { return this._IsSelectedDigital; }
            set { this.SetPropertyValue(ref _IsSelectedDigital, value, "IsSelectedDigital"); }
        }

        private bool _IsSelectedTransmitter;
        public bool IsSelectedTransmitter
        {
            get { return this._IsSelectedTransmitter; }
            set { this.SetPropertyValue(ref _IsSelectedTransmitter, value, "IsSelectedTransmitter"); }
        }

        private bool _IsSelectedSwitch;
        public bool IsSelectedSwitch
        {
            get { return this._IsSelectedSwitch; }
            set { this.SetPropertyValue(ref _IsSelectedSwitch, value, "IsSelectedSwitch"); }
        }

        private bool _IsSelectedIPConverter;
        public bool IsSelectedIPConverter
        {
            get { return this._IsSelectedIPConverter; }
            set { this.SetPropertyValue(ref _IsSelectedIPConverter, value, "IsSelectedIPConverter"); }
        }

        /// <summary>
        /// Starts false on every construction, because the constructor does not read this key back;
        /// OK stores it and uses it to decide whether the update range is written.
        /// </summary>
        private bool _IsEnableUpdateTime = false;
        public bool IsEnableUpdateTime
        {
            get { return this._IsEnableUpdateTime; }
            set { this.SetPropertyValue(ref _IsEnableUpdateTime, value, "IsEnableUpdateTime"); }
        }

        /// <summary>
        /// Same as IsEnableUpdateTime, but it gates the CreateStartTimes and CreateEndTimes writes.
        /// </summary>
        private bool _IsEnableCreateTime = false;
        public bool IsEnableCreateTime
        {
            get { return this._IsEnableCreateTime; }
            set { this.SetPropertyValue(ref _IsEnableCreateTime, value, "IsEnableCreateTime"); }
        }

        /// <summary>
        /// Unlike the two time flags, this one is restored by the constructor.
        /// </summary>
        private bool _IsEnableLatestCount = false;
        public bool IsEnableLatestCount
        {
            get { return this._IsEnableLatestCount; }
            set { this.SetPropertyValue(ref _IsEnableLatestCount, value, "IsEnableLatestCount"); }
        }

        /// <summary>
        /// Loaded from the file even when IsEnableLatestCount is false, but written back by OK only
        /// when that flag is true.
        /// </summary>
        private int _LatestCounts;
        public int LatestCounts
        {
            get { return this._LatestCounts; }
            set { this.SetPropertyValue(ref _LatestCounts, value, "LatestCounts"); }
        }

        /// <summary>
        /// Initialised to empty, so it is non-null until the constructor assigns whatever the INI
        /// read returns.
        /// </summary>
        private string _Prefix = String.Empty;
        public string Prefix
        {
            get { return this._Prefix; }
            set { this.SetPropertyValue(ref _Prefix, value, "Prefix"); }
        }


        /// <summary>
        /// Held as plain text with no format check here. OK writes it only when IsEnableUpdateTime
        /// is true, and the constructor does not read it back.
        /// </summary>
        private string _UpdateStartTimes;
        public string UpdateStartTimes
        {
            get { return this._UpdateStartTimes; }
            set { this.SetPropertyValue(ref _UpdateStartTimes, value, "UpdateStartTimes"); }
        }

        private string _UpdateEndTimes;
        public string UpdateEndTimes
        {
            get { return this._UpdateEndTimes; }
            set { this.SetPropertyValue(ref _UpdateEndTimes, value, "UpdateEndTimes"); }
        }

        /// <summary>
        /// Held as plain text, written by OK only when IsEnableCreateTime is true, and not restored
        /// by the constructor.
        /// </summary>
        private string _CreateStartTimes;
        public string CreateStartTimes
        {
            get { return this._CreateStartTimes; }
            set { this.SetPropertyValue(ref _CreateStartTimes, value, "CreateStartTimes"); }
        }

        private string _CreateEndTimes;
        public string CreateEndTimes
        {
            get { return this._CreateEndTimes; }
            set { this.SetPropertyValue(ref _CreateEndTimes, value, "CreateEndTimes"); }
        }

        /// <summary>
        /// Turning this on clears QueryDUT. The mutual calls stop because the other setter then
        /// sees either no change or a false value. Turning it off leaves QueryDUT alone, so both
        /// can be false at once.
        /// </summary>
        private bool _QueryTask;
        public bool QueryTask
        {
            get { return this._QueryTask; }
            set
            {
                if (this.SetPropertyValue(ref this._QueryTask, value, () => this.QueryTask) && value)
                    this.QueryDUT = false;
            }
        }


        /// <summary>
        /// Mirror of QueryTask: setting true clears QueryTask, and setting false changes nothing
        /// else.
        /// </summary>
        private bool _QueryDUT;
        public bool QueryDUT
        {
            get { return this._QueryDUT; }
            set
            {
                if (this.SetPropertyValue(ref this._QueryDUT, value, () => this.QueryDUT) && value)
                    this.QueryTask = false;
            }
        }


        /// <summary>
        /// Plain bindable text that this class neither loads from nor saves to the INI file.
        /// </summary>
        private string _DeviceNo;
        public string DeviceNo
        {
            get { return this._DeviceNo; }
            set
            {
                this.SetPropertyValue(ref _DeviceNo, value, () => this.DeviceNo);
            }
        }

        /// <summary>
        /// Like DeviceNo, kept only in memory and raised through the same change notification.
        /// </summary>
        private string _DeviceName;
        public string DeviceName
        {
            get { return this._DeviceName; }
            set
            {
                this.SetPropertyValue(ref _DeviceName, value, () => this.DeviceName);
            }
        }
    }
}
