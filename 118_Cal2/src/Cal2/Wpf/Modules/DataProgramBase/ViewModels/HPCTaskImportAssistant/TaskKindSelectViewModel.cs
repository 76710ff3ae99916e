/*
 * Backs a dialog for choosing which of five instrument kinds to import from an HPC device, with
 * optional update-time, create-time and latest-count filters and a prefix. Settings live in the
 * INI file at Cal2FileSystem.Instance.ImportHPCTaskAssistFile, section Config: the constructor
 * reads them when the file exists, and OK writes them back. OK saves first and then closes with
 * true only if at least one kind is selected; otherwise it shows a message and sends no close
 * request, with the settings already saved. Exit closes with false and writes nothing.
 */
namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.HPCTaskImportAssistant
{
    using System;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;

    using Cal2.Windows.Mvvm;
    using Cal2.Windows.Interfaces;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Localization;
    using Cal2.Util;
    using Selbera.Comm.Devices;

    public class TaskKindSelectViewModel : ViewModel
    {
        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand ExitCommand { get; private set; }
        public IDelegateCommand MouseClickCommand { get; private set; }

        #region variable
        /// <summary>
        /// The five kind flags start false; OK accepts the dialog only when at least one is true.
        /// </summary>
        private bool _IsSelectedDial = false;//是否选择DIAL
        private bool _IsSelectedDigital = false;//是否选择Digital
        private bool _IsSelectedTransmitter = false;//是否选择Transmitter
        private bool _IsSelectedSwitch = false;//是否选择Switch
        private bool _IsSelectedIPConverter = false;//是否选择IPConverter
        private string _Prefix = string.Empty;
        #endregion

        #region property
        public bool IsSelectedDial
        {
            get { return _IsSelectedDial; }
            set { this.SetPropertyValue(ref _IsSelectedDial, value, () => IsSelectedDial); }
        }

        public bool IsSelectedDigital
        {
            get { return _IsSelectedDigital; }
            set { this.SetPropertyValue(ref _IsSelectedDigital, value, () => IsSelectedDigital); }
        }

        public bool IsSelectedTransmitter
        {
            get { return _IsSelectedTransmitter; }
            set { this.SetPropertyValue(ref _IsSelectedTransmitter, value, () => IsSelectedTransmitter); }
        }
        public bool IsSelectedSwitch
        {
            get { return _IsSelectedSwitch; }
            set { this.SetPropertyValue(ref _IsSelectedSwitch, value, () => IsSelectedSwitch); }
        }
        public bool IsSelectedIPConverter
        {
            get { return _IsSelectedIPConverter; }
            set { this.SetPropertyValue(ref _IsSelectedIPConverter, value, () => IsSelectedIPConverter); }
        }

        /// <summary>
        /// OK saves this flag and IsEnableCreateTime, but the constructor does not read either one
        /// back, so both start false each time the dialog opens.
        /// </summary>
        private bool _IsEnableUpdateTime = false;
        public bool IsEnableUpdateTime
        {
            get { return _IsEnableUpdateTime; }
            set { SetPropertyValue(ref _IsEnableUpdateTime, value, () => IsEnableUpdateTime); }
        }

        private bool _IsEnableCreateTime = false;
        public bool IsEnableCreateTime
        {
            get { return _IsEnableCreateTime; }
            set { SetPropertyValue(ref _IsEnableCreateTime, value, () => IsEnableCreateTime); }
        }

        private bool _IsEnableLatestCount = false;
        public bool IsEnableLatestCount
        {
            get { return _IsEnableLatestCount; }
            set { SetPropertyValue(ref _IsEnableLatestCount, value, () => IsEnableLatestCount); }
        }

        /// <summary>
        /// Starts at 0, is loaded only when the stored text parses as an int, and is saved only
        /// while IsEnableLatestCount is true.
        /// </summary>
        private int _LatestCounts;
        public int LatestCounts
        {
            get { return _LatestCounts; }
            set { SetPropertyValue(ref _LatestCounts, value, () => this.LatestCounts); }
        }

        public string Prefix
        {
            get { return _Prefix; }
            set { this.SetPropertyValue(ref _Prefix, value, () => this.Prefix); }
        }

        /// <summary>
        /// The four time values are plain strings that start null; they are saved unparsed when
        /// their filter is enabled and are not loaded by the constructor.
        /// </summary>
        private string _UpdateStartTimes;
        public string UpdateStartTimes
        {
            get { return _UpdateStartTimes; }
            set { this.SetPropertyValue(ref _UpdateStartTimes, value, () => UpdateStartTimes); }
        }
        private string _UpdateEndTimes;
        public string UpdateEndTimes
        {
            get { return _UpdateEndTimes; }
            set { this.SetPropertyValue(ref _UpdateEndTimes, value, () => UpdateEndTimes); }
        }
        private string _CreateStartTimes;
        public string CreateStartTimes
        {
            get { return _CreateStartTimes; }
            set { this.SetPropertyValue(ref _CreateStartTimes, value, () => CreateStartTimes); }
        }
        private string _CreateEndTimes;
        public string CreateEndTimes
        {
            get { return _CreateEndTimes; }
            set { this.SetPropertyValue(ref _CreateEndTimes, value, () => CreateEndTimes); }
        }


        #endregion

        #region construct
        public TaskKindSelectViewModel()
        {
            // The commands are created before loading, so they exist even when reading the file
            // fails.
            OKCommand = new DelegateCommand(OK);
            ExitCommand = new DelegateCommand(Exit);
            MouseClickCommand = new DelegateCommand<string>(MouseClick);

            // A value that bool.Parse cannot read makes it throw, and the empty catch then ends
            // loading at that point: earlier keys keep their loaded values and later ones keep
            // their defaults. Example: if IsSelectedTransmitter holds yes, Dial and Digital are
            // loaded while Transmitter, Switch, IPConverter, the latest-count settings and Prefix
            // keep their defaults.
            try
            {
                // Without the file every setting keeps its default.
                if (File.Exists(Cal2FileSystem.Instance.ImportHPCTaskAssistFile))
                {
                    IsSelectedDial = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedDial"));
                    IsSelectedDigital = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedDigital"));
                    IsSelectedTransmitter = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedTransmitter"));
                    IsSelectedSwitch = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedSwitch"));
                    // The key name here is the same one OK writes, so the two must be changed
                    // together.
                    IsSelectedIPConverter = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedIPConveretr"));
                    IsEnableLatestCount = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsEnableLatestCount"));
                    int latestCounts;
                    // TryParse keeps a bad count from ending the load: LatestCounts stays 0 and
                    // Prefix is still read.
                    if (int.TryParse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "LatestCounts"), out latestCounts))
                        LatestCounts = latestCounts;
                    Prefix = INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "Prefix");
                }
            }
            catch
            {  }
        }
        #endregion

        #region Command
        /// <summary>
        /// Writes every setting before checking that a kind is selected, so even a rejected OK is
        /// saved. bool.ToString gives True or False, which bool.Parse reads back in the
        /// constructor.
        /// </summary>
        private void OK()
        {
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedDial", IsSelectedDial.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedDigital", IsSelectedDigital.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedTransmitter", IsSelectedTransmitter.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedSwitch", IsSelectedSwitch.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsSelectedIPConveretr", IsSelectedIPConverter.ToString());

            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsEnableUpdateTime", IsEnableUpdateTime.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsEnableCreateTime", IsEnableCreateTime.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "IsEnableLatestCount", IsEnableLatestCount.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "Prefix", Prefix);

            // Time values are written only while their filter is enabled, so a disabled filter
            // leaves any earlier values in the file.
            if (IsEnableUpdateTime)
            {
                INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "UpdateStartTimes", UpdateStartTimes);
                INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "UpdateEndTimes", UpdateEndTimes);
            }

            if (IsEnableCreateTime)
            {
                INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "CreateStartTimes", CreateStartTimes);
                INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "CreateEndTimess", CreateEndTimes);
            }

            // The count follows the same rule, so an old count stays stored while the option is
            // disabled.
            if (IsEnableLatestCount)
            { INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportHPCTaskAssistFile, "Config", "LatestCounts", LatestCounts.ToString()); }

            // Any one kind is enough; e.g. with only Switch selected the dialog closes with true.
            if (IsSelectedDial ||
                 IsSelectedDigital ||
                  IsSelectedTransmitter ||
                   IsSelectedSwitch ||
                   IsSelectedIPConverter)
                RaiseCloseRequest(true);
            else
            {
                // No close request is sent, so the user can still pick a kind.
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_ATLEASTONETYPE"));
            }

        }
        private void Exit()
        {
            // Closes with false and leaves the INI file untouched, so changes made since the
            // dialog opened are not there the next time it loads.
            RaiseCloseRequest(false);
        }
        #endregion

        #region help
        /// <summary>
        /// Toggles the kind whose border name matches the trimmed parameter, e.g. a parameter of
        /// borderDial with surrounding spaces flips IsSelectedDial; unknown names do nothing, and a
        /// null parameter throws on Trim.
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
        #endregion
    }
}
