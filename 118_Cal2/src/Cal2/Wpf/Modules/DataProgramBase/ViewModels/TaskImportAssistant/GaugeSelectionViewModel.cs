/*
 * Holds the gauge kinds chosen for task import as five flags bound to the view: dial, digital,
 * transmitter, switch and IPConverter. The constructor restores the flags from the Config section
 * of the import-assistant INI file, and clicks on named borders toggle one flag each. OK writes
 * all five flags back before deciding whether to close. The dialog closes with true only when at
 * least one flag is set; otherwise an information message is shown and it stays open.
 */
using System.IO;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Util;


namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.TaskImportAssistant
{
    public class GaugeSelectionViewModel : ViewModel
    {
        private bool _IsSelectedDial;
        private bool _IsSelectedDigital;
        private bool _IsSelectedSwitch;
        private bool _IsSelectedTransmitter;
        private bool _IsSelectedIPConverter;

        /// <summary>
        /// OK saves the flags and may close, Exit closes with false, and MouseClickCommand receives
        /// the name of the clicked border as its string parameter.
        /// </summary>
        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand ExitCommand { get; private set; }
        public IDelegateCommand MouseClickCommand { get; private set; }

        public bool IsSelectedDial
        {
            get { return _IsSelectedDial; }
            set { SetPropertyValue(ref _IsSelectedDial, value, "IsSelectedDial"); }
        }

        public bool IsSelectedDigital
        {
            get { return _IsSelectedDigital; }
            set { SetPropertyValue(ref _IsSelectedDigital, value, "IsSelectedDigital"); }
        }

        public bool IsSelectedTransmitter
        {
            get { return _IsSelectedTransmitter; }
            set { SetPropertyValue(ref _IsSelectedTransmitter, value, "IsSelectedTransmitter"); }
        }

        public bool IsSelectedSwitch
        {
            get { return _IsSelectedSwitch; }
            set { SetPropertyValue(ref _IsSelectedSwitch, value, "IsSelectedSwitch"); }
        }

        public bool IsSelectedIPConverter
        {
            get { return _IsSelectedIPConverter; }
            set { SetPropertyValue(ref _IsSelectedIPConverter, value, "IsSelectedIPConverter"); }
        }

        public GaugeSelectionViewModel()
        {
            OKCommand = new DelegateCommand(OK);
            ExitCommand = new DelegateCommand(Exit);
            MouseClickCommand = new DelegateCommand<string>(MouseClick);

            // bool.Parse throws on a missing or non-boolean value, and the catch stops reading
            // there. For example, if IsSelectedTransmitter is unreadable, Dial and Digital are
            // restored while Transmitter, Switch and IPConverter stay false.
            try
            {
                // With no INI file yet, all five flags keep their default of false.
                if (File.Exists(Cal2FileSystem.Instance.ImportTaskAssistFile))
                {
                    IsSelectedDial = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "IsSelectedDial"));
                    IsSelectedDigital = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "IsSelectedDigital"));
                    IsSelectedTransmitter = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "IsSelectedTransmitter"));
                    IsSelectedSwitch = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "IsSelectedSwitch"));
                    IsSelectedIPConverter = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "IsSelectedIPConverter"));
                }
            }
            catch { }
        }

        public void MouseClick(string parameter)
        {
            // The name is trimmed before matching, and an unknown name changes nothing. A null
            // parameter throws at Trim.
            switch (parameter.Trim())
            {
                case "borderDial":
                    this.IsSelectedDial = !IsSelectedDial;
                    break;

                case "borderDigital":
                    this.IsSelectedDigital = !IsSelectedDigital;
                    break;

                case "borderTransmitter":
                    this.IsSelectedTransmitter = !IsSelectedTransmitter;
                    break;

                case "borderSwitch":
                    this.IsSelectedSwitch = !IsSelectedSwitch;
                    break;

                case "borderIPConverter":
                    this.IsSelectedIPConverter = !IsSelectedIPConverter;
                    break;
            }
        }

        public void OK()
        {
            // bool.ToString writes "True" or "False", which bool.Parse in the constructor reads
            // back.
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "IsSelectedDial", IsSelectedDial.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "IsSelectedDigital", IsSelectedDigital.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "IsSelectedTransmitter", IsSelectedTransmitter.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "IsSelectedSwitch", IsSelectedSwitch.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "IsSelectedIPConverter", IsSelectedIPConverter.ToString());

            // The five values are already written at this point, so an all-false selection is
            // saved even though the dialog stays open.
            if (IsSelectedDial || IsSelectedDigital || IsSelectedTransmitter || IsSelectedSwitch || IsSelectedIPConverter)
                RaiseCloseRequest(true);
            else
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_ATLEASTONETYPE"));
            }
        }

        /// <summary>
        /// Closes with false without writing the INI file, so toggles made since opening are not
        /// kept for the next time.
        /// </summary>
        public void Exit()
        {
            RaiseCloseRequest(false);
        }
    }
}
