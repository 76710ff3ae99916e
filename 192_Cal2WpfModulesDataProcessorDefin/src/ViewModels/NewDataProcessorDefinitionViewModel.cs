/*
 * Backs the add/edit dialog for one data processor definition. The constructor decides new versus
 * edit from whether DataProgram is empty, picks the matching localized title and keeps the passed
 * instance as DataProcessorDefinition. OKCommand is enabled only when both ProgramName and
 * DataProgram have text. Save stamps dates and the operator, saves through the DAO and closes the
 * dialog with true only on success, which is the signal the list view model uses to reload.
 */
using System;
using System.Text;
using Cal2.Wpf.ModuleBase;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using System.Windows;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DataAccess.Config;
using Cal2.Wpf.Modules.DataProcessorDefinitions.Views;

namespace Cal2.Wpf.Modules.DataProcessorDefinitions.ViewModels
{
    public class NewDataProcessorDefinitionViewModel : ViewModel
    {
        string _title;

        public string Title
        {
            get { return _title; }
            set 
            { 
                _title = value;
                SetPropertyValue(ref _title, value, "Title"); 
            }           
        }

        public IDelegateCommand OKCommand { get; private set; }

        //处理程序选择的命令
        public IDelegateCommand SelectDeviceCommand { get; private set; }
        //程序选择命令
        public IDelegateCommand BrowseCommand { get; private set; }

        DataProcessorDefinition _DataProcessorDefinition;

        public DataProcessorDefinition DataProcessorDefinition
        {
            get { return _DataProcessorDefinition; }
            set
            {
                SetPropertyValue(ref _DataProcessorDefinition, value, "DataProcessorDefinition");               
            }
        }

        bool _IsNew = false;

        public bool IsNew
        {
            get { return _IsNew; }
            set 
            {
                SetPropertyValue(ref _IsNew, value, "IsNew");
            }
        }

        public bool CanSave
        {
            get
            {
                // For example, ProgramName "A" with an empty DataProgram yields false, so OK stays
                // disabled.
                if (DataProcessorDefinition == null || string.IsNullOrEmpty(DataProcessorDefinition.ProgramName) || string.IsNullOrEmpty(DataProcessorDefinition.DataProgram))
                {
                    return false;
                }
                return true;
            }
        }

        public NewDataProcessorDefinitionViewModel(DataProcessorDefinition tsd)
        {
            // tsd must not be null: its DataProgram is read before anything else. An empty value
            // means a new item.
            IsNew = string.IsNullOrEmpty(tsd.DataProgram);
            OKCommand = new DelegateCommand(Save, () => CanSave);
            BrowseCommand = new DelegateCommand(Browse);
            SelectDeviceCommand = new DelegateCommand(SelectDevice);
            if (IsNew)
            {
                Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_NEWDATAPROCESSINGPROGRAM");
            }
            else
            {
                Title = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_EDITDATAPROCESSINGPROGRAM");
            }
            // Assigned after the title so the instance is bound directly, without copying.
            DataProcessorDefinition = tsd;
        }

        void Save()
        {
            try
            {
                // CreateDate is set only for new items, while UpdateDate is refreshed on every
                // save.
                if (IsNew)
                {
                    DataProcessorDefinition.CreateDate = DateTime.Now;
                }
                DataProcessorDefinition.UpdateDate = DateTime.Now;
                // The operator is taken from the running application's logged-in user.
                IApp app = Application.Current as IApp;
                DataProcessorDefinition.Operator = app.LoginUser;
                if (DataProcessorDefinitionDAO.Save(DataProcessorDefinition))
                {
                    // If Save returns false, the dialog stays open, so the caller sees no true
                    // result and does not reload.
                    RaiseCloseRequest(true);
                }
            }
            catch (Exception ex)
            {
                // On an exception the dialog also stays open.
                ExceptionHelper.HandleException(ex);
            }
        }

        void Browse()
        {
        }

        void SelectDevice()
        {
        }
    }
}
