/*
 * View model for a dialog that edits two trial-settings flags and writes them back through the
 * license service. The constructor turns pressure on and copies the temperature flag from the
 * service. Save pushes both flags to the service, persists them, then asks the view to close with
 * a true result.
 */
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.Business.Helper;

namespace Cal2.Wpf.Business.ViewModels
{    
    public class ACalTrialSettingsViewModel : ViewModel
    {
        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }
        private ACalStandaloneLicenseService licenseService = null;
        bool _EnablePressureCalibration;

        public bool EnablePressureCalibration
        {
            get { return _EnablePressureCalibration; }
            set { SetPropertyValue(ref _EnablePressureCalibration, value, "EnablePressureCalibration"); }
        }
        bool _EnableTemperatureCalibration;

        public bool EnableTemperatureCalibration
        {
            get { return _EnableTemperatureCalibration; }
            set { SetPropertyValue(ref _EnableTemperatureCalibration, value, "EnableTemperatureCalibration"); }
        }
        
        public ACalTrialSettingsViewModel(ACalStandaloneLicenseService standalonelicenseService)
        {
            this.licenseService = standalonelicenseService;
            // OK is enabled only while CanSave holds, that is, while at least one calibration flag
            // is set.
            OKCommand = new DelegateCommand(Save, () => CanSave);
            EnablePressureCalibration = true;
            // Reads the service here, so the service must already hold its trial settings when the
            // dialog opens.
            EnableTemperatureCalibration =  licenseService.EnableTemperatureCalibrationOfTrialSettings;
        }

        /// <summary>
        /// False only when both flags are false. For example, unchecking both boxes disables OK.
        /// </summary>
        public bool CanSave { get { return EnablePressureCalibration || EnableTemperatureCalibration; } }
        
        void Save()
        {
            licenseService.EnablePressureCalibrationOfTrialSettings = EnablePressureCalibration;
            licenseService.EnableTemperatureCalibrationOfTrialSettings = EnableTemperatureCalibration;
            // The flags are assigned before SaveTrialSettings so that the persisted values are the
            // ones shown in the dialog.
            licenseService.SaveTrialSettings();
            // Raised only after the save call returns, passing true as the result.
            this.RaiseCloseRequest(true);
        }
    }
}
