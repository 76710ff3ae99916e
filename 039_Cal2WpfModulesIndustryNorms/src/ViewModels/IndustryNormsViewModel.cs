/*
 * Lists industry norms on a module screen and drives their creation, editing and soft deletion
 * through a dialog. Refresh loads the system norms on a background thread, orders them through
 * SequencingService and selects the first, with IsWaittingStatus raised for the duration. New and
 * Edit open the dialog registered as "Cal2ModuleConfigNewIndustryNormView" with a
 * NewIndustryNormViewModel, and they reload only when the dialog returns true. The constructor
 * calls Refresh, so the list fills some time after construction rather than before it returns.
 */
using System;
using Cal2.Windows.Interfaces;
using System.ComponentModel.Composition;
using Cal2.Wpf.ModuleBase;
using Cal2.DataAccess.Config;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.TestConfiguration;
using System.Collections.ObjectModel;
using System.Threading;
using Cal2.Core.Services;
using Cal2.DataAccess;

namespace Cal2.Wpf.Modules.IndustryNorms.ViewModels
{
    [ExportViewModel("Cal2ModuleIndustryNormDefinitionsViewModelVM")]
    public class IndustryNormsViewModel : ModuleViewModel
    {
        /// <summary>
        /// Set by MEF composition after the constructor runs, so the dialog commands need
        /// composition to be complete, while the constructor's Refresh does not use it.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        #region Command Definitions
        public IDelegateCommand RefreshCommand { get; private set; }
        public IDelegateCommand NewCommand { get; private set; }
        public IDelegateCommand EditCommand { get; private set; }
        public IDelegateCommand DeleteCommand { get; private set; }
        public IDelegateCommand DoubleEditCommand { get; private set; }
        #endregion

        #region Properties

        private ObservableCollection<IndustryNorm> _IndustryNormList;
        public ObservableCollection<IndustryNorm> IndustryNormList
        {
            get { return _IndustryNormList; }
            set { SetPropertyValue(ref _IndustryNormList, value, "IndustryNormList"); }
        }

        private IndustryNorm _SelectedIndustryNorm;
        public IndustryNorm SelectedIndustryNorm
        {
            get { return _SelectedIndustryNorm; }
            set { SetPropertyValue(ref _SelectedIndustryNorm, value, "SelectedIndustryNorm"); }
        }

        /// <summary>
        /// True only when a list is loaded and has at least one item; while the background load is
        /// still pending the list is null, so Edit and Delete stay disabled.
        /// </summary>
        public bool CanEdit { get { return (IndustryNormList != null && IndustryNormList.Count > 0); } }
        #endregion

        #region Construcotr
        public IndustryNormsViewModel()
        {
            RefreshCommand = new DelegateCommand(Refresh);
            NewCommand = new DelegateCommand(NewNorm);
            EditCommand = new DelegateCommand(EditNorm, () => CanEdit);
            DeleteCommand = new DelegateCommand(DeleteNorm, () => CanEdit);
            DoubleEditCommand = new DelegateCommand<System.Windows.Input.MouseButtonEventArgs>(DoubleEdit);
            // Starts the load and returns at once; the list and the selection are assigned later
            // on the worker thread.
            Refresh();
        }
        #endregion

        #region Methods

        public void Refresh()
        {
            // The DAO call runs off the UI thread, and the finally block clears IsWaittingStatus
            // even when loading or sequencing throws.
            Thread thread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    IsWaittingStatus = true;
                    IndustryNormList = IndustryNormDAO.GetAllSystemIndustryNorms();
                    SequencingService.SetCollectionSequence<IndustryNorm>(this.IndustryNormList);
                    // The first item is selected after sequencing, so it is the first in the
                    // sequenced order. A null or empty result leaves SelectedIndustryNorm as it
                    // was.
                    if (IndustryNormList != null && IndustryNormList.Count > 0) SelectedIndustryNorm = IndustryNormList[0];
                }
                catch (Exception ex)
                {
                    ExceptionHelper.HandleException(ex);
                }
                finally
                {
                    IsWaittingStatus = false;
                }
            }));
            // As a background thread, it does not keep the process alive if the application exits
            // mid-load.
            thread.IsBackground = true;
            // Called before Start, so the worker begins with the culture that LanguageHelper
            // assigns.
            ModuleBase.Localization.LanguageHelper.Instance.SetNonUIThreadCulture(thread);
            thread.Start();
        }

        private void NewNorm()
        {
            // NormID is left unset, so the dialog's view model treats this norm as new. IsSystem
            // is never copied or written by that view model, so the value set here is kept.
            IndustryNorm industryNorm = new IndustryNorm { IsEnable = true, IsSystem = true };
            NewIndustryNormViewModel vm = new NewIndustryNormViewModel(industryNorm);
            // ShowDialog yields a nullable bool; only an explicit true reloads the list, while
            // false or null leave it untouched.
            var result = _uiVisualizer.ShowDialog("Cal2ModuleConfigNewIndustryNormView", vm);
            if (result.HasValue && result.Value)
            {
                this.Refresh();
            }
        }

        private void EditNorm()
        {
            if (this.SelectedIndustryNorm == null) return;
            // The selected instance itself is passed, so a save in the dialog writes straight into
            // the object this list holds.
            NewIndustryNormViewModel vm = new NewIndustryNormViewModel(this.SelectedIndustryNorm);
            var result = _uiVisualizer.ShowDialog("Cal2ModuleConfigNewIndustryNormView", vm);
            if (result.HasValue && result.Value)
            {
                this.Refresh();
            }
        }

        private void DeleteNorm()
        {
            try
            {
                // Only a Yes answer to the localized confirmation continues.
                if (ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MODULE_UUT_DELETEMESSAGE") == System.Windows.MessageBoxResult.Yes)
                {
                    // Deletion is a flag saved through the same DAO Save used for edits; the list
                    // reloads only when Save returns true, and otherwise the in-memory item keeps
                    // IsDelete set.
                    SelectedIndustryNorm.IsDelete = true;
                    if (IndustryNormDAO.Save(SelectedIndustryNorm)) Refresh();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        public void DoubleEdit(System.Windows.Input.MouseButtonEventArgs e)
        {
            // Double-clicks on the scroll viewer or a column header are marked handled without
            // editing; elsewhere they edit only when a norm is selected.
            if (e.MouseDevice.DirectlyOver is System.Windows.Controls.ScrollViewer || e.MouseDevice.DirectlyOver is System.Windows.Controls.Primitives.DataGridColumnHeader)
            {
                e.Handled = true;
            }
            else if (SelectedIndustryNorm != null)
            {
                this.EditNorm();
                e.Handled = true;
            }
        }
        #endregion

        #region IPartPermissions

        private bool _IsShowNew;
        public bool IsShowNew
        {
            get { return _IsShowNew; }
            set { SetPropertyValue(ref _IsShowNew, value, "IsShowNew"); }
        }
        private bool _IsShowEdit;
        public bool IsShowEdit
        {
            get { return _IsShowEdit; }
            set { SetPropertyValue(ref _IsShowEdit, value, "IsShowEdit"); }
        }
        private bool _IsShowDelete;
        public bool IsShowDelete
        {
            get { return _IsShowDelete; }
            set { SetPropertyValue(ref _IsShowDelete, value, "IsShowDelete"); }
        }

        /// <summary>
        /// Shows the New, Edit and Delete actions without any condition.
        /// </summary>
        public override void SetAuthoritys()
        {
            IsShowNew = true;
            IsShowEdit = true;
            IsShowDelete = true;
        }

        #endregion
    }
}
