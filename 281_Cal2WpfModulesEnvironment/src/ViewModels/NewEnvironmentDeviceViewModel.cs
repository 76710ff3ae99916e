using System;
using System.Windows;
using Cal2.DataAccess.Config;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.Environment.ViewModels
{
    /// <summary>
    /// View model of the dialog that adds an environment monitoring device (null is passed) or
    /// edits one read from the database; after a save the list selects Device.DeviceID.
    /// </summary>
    public class NewEnvironmentDeviceViewModel : ViewModel
    {
        public NewEnvironmentDeviceViewModel(EnvironmentDeviceInfo device)
        {
            Device = device ?? new EnvironmentDeviceInfo() { IsEnable = true };
            Title = LanguageHelper.Instance.GetString(Device.IsNew ? "LANG_BUTTON_NEW" : "LANG_BUTTON_EDIT");
            OKCommand = new DelegateCommand(Save, () => !string.IsNullOrEmpty(Device.Name));
        }

        public IDelegateCommand OKCommand { get; private set; }

        public string Title
        {
            get { return _Title; }
            set { SetPropertyValue(ref _Title, value, () => this.Title); }
        }
        private string _Title;

        public EnvironmentDeviceInfo Device { get; private set; }

        /// <summary>
        /// Saves the device (a new one gets its ID from the save) and closes the dialog with true.
        /// </summary>
        private void Save()
        {
            try
            {
                if (Device.IsNew)
                    Device.CreateDate = DateTime.Now;
                Device.UpdateDate = DateTime.Now;
                IApp app = Application.Current as IApp;
                if (app != null)
                    Device.Operator = app.LoginUser;

                if (EnvironmentDeviceDAO.Save(Device))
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
