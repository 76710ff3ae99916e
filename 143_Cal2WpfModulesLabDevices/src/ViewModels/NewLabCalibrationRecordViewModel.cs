using System;
using System.Windows;
using Cal2.DataAccess.Config;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.LabDevices.ViewModels
{
    /// <summary>
    /// View model of the dialog that enters or edits one calibration record of a lab device; a
    /// record without CalibrationID is new. After a save the caller logs Record.CertNo.
    /// </summary>
    public class NewLabCalibrationRecordViewModel : ViewModel
    {
        public NewLabCalibrationRecordViewModel(LabDeviceCalibrationRecord record)
        {
            Record = record;
            OKCommand = new DelegateCommand(Save, () => !string.IsNullOrEmpty(Record.CertNo));
        }

        public IDelegateCommand OKCommand { get; private set; }

        public LabDeviceCalibrationRecord Record { get; private set; }

        /// <summary>
        /// Saves the record (a new one gets its ID from the save) and closes the dialog with true.
        /// </summary>
        private void Save()
        {
            try
            {
                if (string.IsNullOrEmpty(Record.CalibrationID))
                    Record.CreateDate = DateTime.Now;
                Record.UpdateDate = DateTime.Now;
                IApp app = Application.Current as IApp;
                if (app != null)
                    Record.Operator = app.LoginUser;

                if (LabDeviceCalibrationRecordDAO.Save(Record))
                {
                    RaiseCloseRequest(true);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
    }
}
