/*
 * Backs a window that lists measuring uncertainties grouped by UUT classification name, with
 * commands to reload, add, edit, delete and close. Rows come from MeasuringUncertaintyViewDAO into
 * UncertaintyList, whose setter rebuilds the grouped view the grid binds to, and Refresh then
 * picks which row is selected. New and Edit open the temperature uncertainty edit dialog through
 * the imported visualizer and reload only when the dialog returns true. Delete acts on the
 * multi-selection captured by the selection-changed handler once one exists, and otherwise on the
 * single selected row. Exceptions inside New, Edit and Delete are passed to ExceptionHelper rather
 * than propagated.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Data;
using Cal2.Core.Services;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DataAccess.DataClass;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.Windows.UI;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Business.Base.ViewModels;

namespace Cal2.Wpf.Business.Base.Uncertainty.ViewModels
{
    /// <summary>
    /// Represents a TemperatureUncertaintyManagementViewModel.
    /// </summary>
    [ExportViewModel("Cal2_TemperatureUncertaintyManagementViewModel")]
    public class TemperatureUncertaintyManagementViewModel : ViewModel
    {
        #region 构造函数
        /// <summary>
        /// Edit and Delete are gated on CanEdit and CanDelete, which only require a single selected
        /// row; the title is read from the localized resource table.
        /// </summary>
        public TemperatureUncertaintyManagementViewModel()
        {
            FormLoadCommand = new DelegateCommand(FormLoad);
            RefreshCommand = new DelegateCommand(Refresh);
            NewCommand = new DelegateCommand(New);
            EditCommand = new DelegateCommand(Edit, () => CanEdit);
            DeleteCommand = new DelegateCommand(Delete, () => CanDelete);
            DoubleEditCommand = new DelegateCommand<MouseButtonEventArgs>(DoubleEdit);
            OKCommand = new DelegateCommand(OK);
            UncertaintySelectionChangedCommand = new DelegateCommand<SelectionChangedEventArgs>(UncertaintySelectionChanged);
            Title = LanguageHelper.Instance.GetString("MODULE_SETTINGS_UNCERTAINTY_MANAGEMENT");
        }
        #endregion

        #region Property

        /// <summary>
        /// Supplied by MEF composition through [Import]; it stays null until composed, so New and
        /// Edit called before that end in their catch blocks.
        /// </summary>
        [Import]
        private IUIVisualizer _uiVisualizer = null;

        public IDelegateCommand FormLoadCommand { get; private set; }
        public IDelegateCommand RefreshCommand { get; private set; }
        public IDelegateCommand NewCommand { get; private set; }
        public IDelegateCommand EditCommand { get; private set; }
        public IDelegateCommand DeleteCommand { get; private set; }
        public IDelegateCommand DoubleEditCommand { get; private set; }
        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand UncertaintySelectionChangedCommand { get; private set; }

        public string Title { get; set; }

        /// <summary>
        /// True only while a row is selected; this and CanDelete feed the command guards set in the
        /// constructor.
        /// </summary>
        public bool CanEdit
        {
            get
            {
                return SelectedUncertainty != null;
            }
        }

        public bool CanDelete
        {
            get
            {
                return SelectedUncertainty != null;
            }
        }

        private ObservableCollection<MeasuringUncertaintyView> _UncertaintyList;
        /// <summary>
        /// Only when SetPropertyValue reports a change does the setter build a fresh grouped view
        /// over the new list; assigning null keeps the previous grouped view.
        /// </summary>
        public ObservableCollection<MeasuringUncertaintyView> UncertaintyList
        {
            get { return _UncertaintyList; }
            set
            {
                if (SetPropertyValue(ref _UncertaintyList, value, () => this.UncertaintyList))
                {
                    if (value != null)
                    {
                        GroupedUncertaintyList = new ListCollectionView(value);
                        // Position -1 leaves the view with no current item, so the grid does not
                        // pick a row on its own and selection comes from Refresh.
                        GroupedUncertaintyList.MoveCurrentToPosition(-1);
                        // Groups by the name of each row's current UUT classification, read
                        // through this property path on every item.
                        GroupedUncertaintyList.GroupDescriptions.Add(new PropertyGroupDescription("CurrentUUTClassification.Name"));
                    }
                }
            }
        }

        private MeasuringUncertaintyView _SelectedUncertainty;
        public MeasuringUncertaintyView SelectedUncertainty
        {
            get { return _SelectedUncertainty; }
            set { SetPropertyValue(ref _SelectedUncertainty, value, () => this.SelectedUncertainty); }
        }

        /// <summary>
        /// Null until the grid first raises a selection change; after that it holds the rows last
        /// selected and decides what Delete removes.
        /// </summary>
        private ObservableCollection<MeasuringUncertaintyView> _SelectedUncertainties;
        public ObservableCollection<MeasuringUncertaintyView> SelectedUncertainties
        {
            get { return _SelectedUncertainties; }
            set { SetPropertyValue(ref _SelectedUncertainties, value, () => this.SelectedUncertainties); }
        }

        private ListCollectionView _GroupedUncertaintyList;
        public ListCollectionView GroupedUncertaintyList
        {
            get { return _GroupedUncertaintyList; }
            set { SetPropertyValue(ref _GroupedUncertaintyList, value, () => this.GroupedUncertaintyList); }
        }
        #endregion

        #region Private
        private void FormLoad()
        {
            Refresh("");
        }

        private void Refresh()
        {
            Refresh("");
        }

        /// <summary>
        /// Closes the window with a true result; no data is written here.
        /// </summary>
        public void OK()
        {
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// Reloads all rows and chooses the selection: an empty ID selects the first row, any other
        /// ID selects the row with that ID or null if none matches. For example, after Edit passes
        /// the saved record's ID, that row stays highlighted. A null or empty result clears the
        /// selection.
        /// </summary>
        private void Refresh(string parameterID)
        {
            UncertaintyList = MeasuringUncertaintyViewDAO.GetData();
            if (UncertaintyList != null && UncertaintyList.Count > 0)
            {
                // Runs before a row is picked, so the first row is taken from the list after
                // SequencingService has processed it.
                SequencingService.SetCollectionSequence<MeasuringUncertaintyView>(UncertaintyList);
                if (string.IsNullOrEmpty(parameterID))
                    SelectedUncertainty = UncertaintyList[0];
                else
                    SelectedUncertainty = UncertaintyList.FirstOrDefault(t => t.ID == parameterID);
            }
            else
            {
                SelectedUncertainty = null;
            }
        }

        private void New()
        {
            try
            {
                // Passing null instead of a loaded record, as Edit does, opens the dialog for a
                // new entry.
                NewTemperatureMeasuringUncertaintyViewModel viewModel = new NewTemperatureMeasuringUncertaintyViewModel(null);
                viewModel.Title = LanguageHelper.Instance.GetString("MODULE_SETTINGS_UNCERTAINTY_NEW");
                bool? dialogResult = _uiVisualizer.ShowDialog("Cal2UI_Temperature_Uncertainty_Edit_View", viewModel, this.MyViewWindow);
                // A false or null dialog result leaves the list untouched.
                if (dialogResult.HasValue && dialogResult.Value == true)
                {
                    Refresh("");
                }
            }
            catch (Exception err)
            {
                ExceptionHelper.HandleException(err);
            }
        }

        private void Edit()
        {
            try
            {
                // Loads the full record by ID because grid rows are view objects;
                // SelectedUncertainty must be non-null here, which the command guard and
                // DoubleEdit both check.
                MeasuringUncertainty pm = MeasuringUncertaintyDAO.GetMeasuringUncertainty(this.SelectedUncertainty.ID);
                NewTemperatureMeasuringUncertaintyViewModel viewModel = new NewTemperatureMeasuringUncertaintyViewModel(pm);
                bool? dialogResult = _uiVisualizer.ShowDialog("Cal2UI_Temperature_Uncertainty_Edit_View", viewModel, this.MyViewWindow);
                if (dialogResult.HasValue && dialogResult.Value == true)
                {
                    // Refreshes with the dialog's record ID so the edited row is reselected.
                    Refresh(viewModel.Uncertainty.ID);
                }
            }
            catch (Exception err)
            {
                ExceptionHelper.HandleException(err);
            }
        }

        private void Delete()
        {
            try
            {
                if (ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MODULE_UUT_DELETEMESSAGE") == MessageBoxResult.Yes)
                {
                    // Once any selection change has occurred, every row in SelectedUncertainties
                    // is deleted; before that only the single selected row is.
                    if (this.SelectedUncertainties == null)
                    {
                        MeasuringUncertaintyDAO.Delete(this.SelectedUncertainty.ID);
                    }
                    else
                    {
                        foreach (var item in SelectedUncertainties)
                        {
                            MeasuringUncertaintyDAO.Delete(item.ID);
                        }
                    }
                    // Reloads after deleting, so the first remaining row becomes selected.
                    Refresh("");
                }
            }
            catch (Exception err)
            {
                ExceptionHelper.HandleException(err);
            }
        }

        public void DoubleEdit(MouseButtonEventArgs e)
        {
            //fix 双击列头编辑的问题
            if (e.MouseDevice.DirectlyOver is ScrollViewer || e.MouseDevice.DirectlyOver is System.Windows.Controls.Primitives.DataGridColumnHeader)
            {
                // Marking the event handled on a ScrollViewer or column header keeps double-clicks
                // on empty space or headers from opening the editor.
                e.Handled = true;
            }
            else if (this.SelectedUncertainty != null)
            {
                this.Edit();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Copies the grid's SelectedItems into a new collection and replaces
        /// SelectedUncertainties, so change notification fires on every selection change; e.Source
        /// is cast to DataGrid, so the command must be raised by a DataGrid.
        /// </summary>
        private void UncertaintySelectionChanged(SelectionChangedEventArgs e)
        {
            ObservableCollection<MeasuringUncertaintyView> selectedList = new ObservableCollection<MeasuringUncertaintyView>();
            for (int i = 0; i < (e.Source as DataGrid).SelectedItems.Count; i++)
            {
                selectedList.Add((MeasuringUncertaintyView)(e.Source as DataGrid).SelectedItems[i]);
            }
            SelectedUncertainties = selectedList;
        }
        #endregion
    }
}
