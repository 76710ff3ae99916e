/*
 * Dialog model in which the user picks which gauge types to import: dial, digital, transmitter,
 * switch and I/P converter. At construction it restores the five choices from the Config section
 * of the import-assist INI file. Clicks on the named borders toggle them. OK always writes all
 * five back, then closes with true only when at least one is chosen. Exit closes with false and
 * writes nothing.
 */
using System;
using System.Text;
using System.Windows;
using System.IO;

using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.TaskImportAssistant
{
    public class GaugeSelectionViewModel : ViewModel
    {
        #region property

        /// <summary>
        /// Backing fields for the five choices. They stay false when the INI file is missing or a
        /// value cannot be read.
        /// </summary>
        private bool _IsSelectedDial;
        private bool _IsSelectedDigital;
        private bool _IsSelectedTransmitter;
        private bool _IsSelectedSwitch;
        private bool _IsSelectedIPConverter;

        #endregion

        #region binding property
        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand ExitCommand { get; private set; }
        /// <summary>
        /// Takes a string parameter naming the clicked border; see MouseClick.
        /// </summary>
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
        #endregion

        /// <summary>
        /// construter 
        /// </summary>
        public GaugeSelectionViewModel()
        {
            this.OKCommand = new DelegateCommand(OK);
            this.ExitCommand = new DelegateCommand(Exit);
            this.MouseClickCommand = new DelegateCommand<string>(MouseClick);

            try
            {
                // Values load in order, and bool.Parse throws on text that is not a boolean. If
                // the transmitter value is bad, Dial and Digital keep their loaded values, while
                // Transmitter, Switch and IPConverter remain false.
                if (File.Exists(Cal2FileSystem.Instance.ImportTaskAssistFile))
                {
                    this.IsSelectedDial = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "IsSelectedDial"));
                    this.IsSelectedDigital = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "IsSelectedDigital"));
                    this.IsSelectedTransmitter = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "IsSelectedTransmitter"));
                    this.IsSelectedSwitch = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "IsSelectedSwitch"));
                    this.IsSelectedIPConverter = bool.Parse(INIFile.ReadINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "IsSelectedIPConverter"));
                }
            }
            catch
            {
               
            }
        }

        public void MouseClick(string parameter)
        {
            // The parameter is trimmed before matching, so surrounding spaces still hit a case.
            // Unknown names fall through to default and change nothing.
            switch (parameter.Trim())
            {
                case "borderDial":
                    // Each click toggles the current state, so a second click on the same border
                    // undoes the first.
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
                    this.IsSelectedIPConverter= !this.IsSelectedIPConverter;
                    break;
                default:
                    break;
            }
        }

        public void OK()
        {
            // Saving happens before the check below, so an all-false selection is written to the
            // file even though the dialog then stays open.
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "IsSelectedDial", this.IsSelectedDial.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "IsSelectedDigital", this.IsSelectedDigital.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "IsSelectedTransmitter", this.IsSelectedTransmitter.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "IsSelectedSwitch", this.IsSelectedSwitch.ToString());
            INIFile.WriteINIValue(Cal2FileSystem.Instance.ImportTaskAssistFile, "Config", "IsSelectedIPConverter", this.IsSelectedIPConverter.ToString());

            // With all five choices false the user is told to pick at least one type and the
            // dialog remains open. Any single true choice lets it close with true.
            if ((false == IsSelectedDial) && (false == IsSelectedDigital) && (false == IsSelectedTransmitter) && (false == IsSelectedSwitch) && false == IsSelectedIPConverter)
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"), LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_ATLEASTONETYPE"));  
            }
            else
            {
                this.RaiseCloseRequest(true);
            }
        }

        public void Exit()
        {
            // Nothing is saved here, so the INI file keeps whatever the last OK wrote.
            this.RaiseCloseRequest(false);
        }
    }
}
