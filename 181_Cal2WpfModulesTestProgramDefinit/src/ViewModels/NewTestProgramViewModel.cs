/*
 * Backs the dialog that creates or edits one test program definition. The constructor takes the
 * definition to work on and treats it as new when its TestProgram text is empty. OKCommand runs
 * Save only while CanSave holds. Save stamps dates and the operator, stores the definition through
 * TestProgramDefiniationDAO, and on success asks for the dialog to close with true. Browse and
 * SelectDevice are bound to commands but do nothing.
 */
using System.ComponentModel.Composition;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Windows.UI;
using Cal2.Wpf.Modules.TestProgramDefinitions.Views;
using Cal2.Core;
using Cal2.Core.Services;
using System.Windows;
using Cal2.Wpf.ModuleBase;
using Cal2.DataAccess.Config;
using System;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.TestProgramDefinitions.ViewModels
{
    public class NewTestProgramViewModel : ViewModel
    {
        private string _title;

        public string Title
        {
            get { return _title; }
            set 
            { 
                _title = value;
                SetPropertyValue(ref _title, value, () => Title);
            }
        }
        public IDelegateCommand OKCommand { get; private set; }

        public IDelegateCommand SelectDeviceCommand { get; private set; }

        public IDelegateCommand BrowseCommand { get; private set; }

        private TestProgramDefinition _TestProgramDefinition;

        public TestProgramDefinition TestProgramDefinition
        {
            get { return _TestProgramDefinition; }
            set { this.SetPropertyValue(ref _TestProgramDefinition, value, () => TestProgramDefinition); }
        }

        private bool _IsNew;

        public bool IsNew
        {
            get { return _IsNew; }
            set { this.SetPropertyValue(ref _IsNew, value, () => IsNew); }
        }

        /// <summary>
        /// OKCommand reads this as its can-execute test: a null definition or an empty ProgramName
        /// or TestProgram disables saving.
        /// </summary>
        public bool CanSave
        { 
            get 
            {
                if (TestProgramDefinition == null || string.IsNullOrEmpty(TestProgramDefinition.ProgramName) || string.IsNullOrEmpty(TestProgramDefinition.TestProgram))
                    return false;
                return true;
            }
        }

        public NewTestProgramViewModel(TestProgramDefinition tsd)
        {
            // An empty TestProgram marks a new record, and that choice picks the window title
            // below. A null tsd throws here, before any command exists.
            IsNew = string.IsNullOrEmpty(tsd.TestProgram);
            OKCommand = new DelegateCommand(Save, () => CanSave);
            BrowseCommand = new DelegateCommand(Browse);
            SelectDeviceCommand = new DelegateCommand(SelectDevice);
            if (IsNew)    Title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_NEWTESTPROGRAM");
            else          Title = LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_EDITTESTPROGRAM");
            TestProgramDefinition = tsd;
        }

        /// <summary>
        /// A false result from the DAO leaves the dialog open with no message. Exceptions go to
        /// ExceptionHelper, and the dialog also stays open.
        /// </summary>
        private void Save()
        {
            try
            {
                if (IsNew)
                {
                    // Only new records get a CreateDate, so an edit keeps the original creation
                    // time while UpdateDate always moves forward.
                    TestProgramDefinition.CreateDate = DateTime.Now;
                }
                TestProgramDefinition.UpdateDate = DateTime.Now;

                // If the running application does not implement IApp, App is null and the next
                // line throws; the catch block below handles it.
                IApp App = Application.Current as IApp;
                TestProgramDefinition.Operator = App.LoginUser;

                if (TestProgramDefiniationDAO.Save(TestProgramDefinition))
                    RaiseCloseRequest(true);
            }
            catch (Exception e)
            {

                ExceptionHelper.HandleException(e);
            }
        }

        private void Browse()
        {
        }

        private void SelectDevice()
        {
        }
    }
}
