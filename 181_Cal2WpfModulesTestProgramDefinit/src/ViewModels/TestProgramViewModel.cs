/*
 * Shows every stored test program definition on a module screen. Loading runs on a background
 * thread that replaces the whole list and selects its first item. New and Edit open a
 * NewTestProgramViewModel through the injected dialog service. Delete asks for confirmation first.
 * After a dialog returns true or a delete succeeds, the list reloads. SetAuthoritys turns on all
 * three button flags.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Cal2.Core.Services;
using Cal2.DataAccess.Config;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Modules.TestProgramDefinitions.ViewModels
{
    [ExportViewModel("Cal2ModuleConfigTestProgramVM")]
    public class TestProgramViewModel : ModuleViewModel
    {
        public IDelegateCommand RefreshTestProgramCommand { get; private set; }

        public IDelegateCommand NewNewTestProgramCommand { get; private set; }

        public IDelegateCommand EditNewTestProgramCommand { get; private set; }

        public IDelegateCommand DeleteNewTestProgramCommand { get; private set; }

        public IDelegateCommand DoubleEditTestProgramCommand { get; private set; }

        private ObservableCollection<TestProgramDefinition> _TestProgramDefinitionList;

        public ObservableCollection<TestProgramDefinition> TestProgramDefinitionList
        {
            get { return _TestProgramDefinitionList; }
            set { this.SetPropertyValue(ref _TestProgramDefinitionList, value, () => TestProgramDefinitionList); }
        }

        private TestProgramDefinition _SelectedTestProgramDefinition;

        public TestProgramDefinition SelectedTestProgramDefinition
        {
            get { return _SelectedTestProgramDefinition; }
            set { this.SetPropertyValue(ref _SelectedTestProgramDefinition, value, () => SelectedTestProgramDefinition); }
        }

        /// <summary>
        /// Gates both the Edit and Delete commands. It checks only that the list holds at least one
        /// item; it does not check the selection.
        /// </summary>
        public bool CanEdit
        {
            get { return TestProgramDefinitionList != null && TestProgramDefinitionList.Count>0; }
        }

        /// <summary>
        /// IsWaittingStatus stays true during the load and is cleared in finally, even when the DAO
        /// throws. The thread is a background thread, so it does not keep the process alive. Its
        /// culture is set before Start, so localized work on it matches the UI.
        /// </summary>
        public void RefreshNewTestProgram()
        {
            Thread thread = new Thread(() =>
            {
                try
                {
                    IsWaittingStatus = true;
                    TestProgramDefinitionList = TestProgramDefiniationDAO.GetAllTestPrograms();
                    // Sequencing runs on the freshly loaded collection, before anything is
                    // selected from it.
                    SequencingService.SetCollectionSequence(TestProgramDefinitionList);
                    // With a null or empty result, the previous selection is left as it was.
                    if (TestProgramDefinitionList != null && TestProgramDefinitionList.Count > 0) SelectedTestProgramDefinition = TestProgramDefinitionList[0];
                }
                catch (Exception e)
                {
                    ExceptionHelper.HandleException(e);
                }
                finally
                {
                    IsWaittingStatus = false;
                }
            });
            thread.IsBackground = true;
            LanguageHelper.Instance.SetNonUIThreadCulture(thread);
            thread.Start();
        }

        /// <summary>
        /// MEF fills this field after the constructor runs, so the initial refresh in the
        /// constructor must not depend on it.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        public TestProgramViewModel()
        {
            RefreshTestProgramCommand = new DelegateCommand(RefreshNewTestProgram);
            NewNewTestProgramCommand = new DelegateCommand(NewTestProgram);
            EditNewTestProgramCommand = new DelegateCommand(EditTestProgram, () => CanEdit);
            DeleteNewTestProgramCommand = new DelegateCommand(DeleteTestProgram, () => CanEdit);
            DoubleEditTestProgramCommand = new DelegateCommand<MouseButtonEventArgs>(DoubleEditTestProgram);
            RefreshNewTestProgram();
        }

        private void NewTestProgram()
        {
            // The new definition starts enabled with an empty TestProgram, so the dialog opens in
            // its new-record mode.
            TestProgramDefinition tsd = new TestProgramDefinition()
            {
                IsEnable = true
            };
            NewTestProgramViewModel max = new NewTestProgramViewModel(tsd);
            // The dialog name matches the export on NewTestProgramView. ShowDialog returns a
            // nullable bool, and the list refreshes only on an explicit true.
            var result = _uiVisualizer.ShowDialog("Cal2ModuleConfigNewTestProgramViewModel", max);
            if (result.HasValue && result.Value)
            {
                RefreshNewTestProgram();
            }
        }

        private void EditTestProgram()
        {
            // The selected instance itself is handed to the dialog view model, not a copy.
            NewTestProgramViewModel tsm = new NewTestProgramViewModel(SelectedTestProgramDefinition);
            var result = _uiVisualizer.ShowDialog("Cal2ModuleConfigNewTestProgramViewModel", tsm);
            if (result.HasValue && result.Value)
            {
                RefreshNewTestProgram();
            }
        }

        private void DeleteTestProgram()
        {
            try
            {
                // The database delete runs only after the user answers Yes to the localized
                // question. A false return from Delete leaves the list unchanged.
                if (ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MODULE_UUT_DELETEMESSAGE") == System.Windows.MessageBoxResult.Yes)
                {
                    if (TestProgramDefiniationDAO.Delete(SelectedTestProgramDefinition.ProgramID))
                        RefreshNewTestProgram();
                }
            }
            catch(Exception e)
            {
                ExceptionHelper.HandleException(e);
            }
        }

        /// <summary>
        /// Double-clicks on the scroll area or a column header are marked handled and ignored, so
        /// they open no editor. A double-click elsewhere edits the current selection, if there is
        /// one.
        /// </summary>
        public void DoubleEditTestProgram(MouseButtonEventArgs e)
        {
            if (e.MouseDevice.DirectlyOver is System.Windows.Controls.ScrollViewer|| e.MouseDevice.DirectlyOver is System.Windows.Controls.Primitives.DataGridColumnHeader)
            {
                e.Handled = true;
                return;
            }
            if (SelectedTestProgramDefinition != null)
            {
                EditTestProgram();
                e.Handled = true;
            }
        }

        #region AuthorityService

        private bool _IsShowNew;
        public bool IsShowNew
        {
            get { return _IsShowNew; }
            set { this.SetPropertyValue(ref _IsShowNew, value, () => IsShowNew); }
        }

        private bool _IsShowEdit;
        public bool IsShowEdit
        {
            get { return _IsShowEdit; }
            set { this.SetPropertyValue(ref _IsShowEdit, value, () => IsShowEdit); }
        }

        private bool _IsShowDelete;
        public bool IsShowDelete
        {
            get { return _IsShowDelete; }
            set { this.SetPropertyValue(ref _IsShowDelete, value, () => IsShowDelete); }
        }

        public override void SetAuthoritys()
        {
            // All three flags are set to true without any condition.
            IsShowNew = true;
            IsShowEdit = true;
            IsShowDelete = true;
        }
        #endregion
    }
}
