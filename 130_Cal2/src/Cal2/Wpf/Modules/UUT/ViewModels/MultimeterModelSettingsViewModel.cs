/*
 * Edits one station setting, whether system multimeter models are shown. It is stored as
 * IsShowSystemModel in the Common section of an INI file. The constructor loads the value. OK
 * writes it back as "1" or "0" and closes the dialog only if the write does not throw.
 */
using System;
using Cal2.Wpf.ModuleBase;
using Cal2.Util;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.Modules.UUT.ViewModels
{
    public class MultimeterModelSettingsViewModel : ViewModel
    {
        private bool _IsShowSystemModel = true;

        public IDelegateCommand OKCommand { get; private set; }

        public string StationConfigFilePath
        {
            // Plain concatenation, so the station config path must already end with a directory
            // separator.
            get { return Cal2FileSystem.Instance.UserCalCenterStationConfigPath + "DigitalMultimeterStationConfig.ini"; }
        }

        public bool IsShowSystemModel
        {
            get { return this._IsShowSystemModel; }
            set { this.SetPropertyValue(ref _IsShowSystemModel, value, () => IsShowSystemModel); }
        }

        public MultimeterModelSettingsViewModel()
        {
            OKCommand = new DelegateCommand(SaveSettings);
            LoadSettings();
        }

        private void LoadSettings()
        {
            // Anything other than exactly "0" reads as true, so only an explicit 0 hides the
            // system models.
            this.IsShowSystemModel =
                INIFile.ReadINIValue(this.StationConfigFilePath, "Common", "IsShowSystemModel") != "0";
        }

        private void SaveSettings()
        {
            try
            {
                INIFile.WriteINIValue(this.StationConfigFilePath, "Common", "IsShowSystemModel",this.IsShowSystemModel ? "1" : "0");
                RaiseCloseRequest(true);
            }
            catch(Exception ex)
            {
                // On failure the exception goes to ExceptionHelper, and no close request is
                // raised, so the dialog stays open.
                ExceptionHelper.HandleException(ex);
            }
        }
       
    }
}
