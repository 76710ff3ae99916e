/*
 * Lists stored field models and lets the user reload, create, edit and delete them; an OK command
 * closes the view with a true result. Refresh loads the list from FieldModelDAO and restores the
 * previous selection by ID, falling back to the first model. New and Edit open the diagram edit
 * dialog through the imported UI visualizer. Each dialog that returns true, like each successful
 * delete, triggers Refresh. Edit hands the dialog a copy made by CloneHelper rather than the
 * selected object itself.
 */
using Cal2.Core.Services;
using Cal2.DataAccess.DataClass;
using Cal2.Device.Interfaces;
using Cal2.DomainModel.TestConfiguration.FieldModelConfig;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Windows;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Cal2.Wpf.Business.ViewModels.SpaceTemperatureField
{
    public class FieldModelManagementViewModel : Windows.Mvvm.ViewModel
    {
        private ObservableCollection<FieldModel> _FieldModelList;
        public ObservableCollection<FieldModel> FieldModelList
        {
            get { return _FieldModelList; }
            set { SetPropertyValue(ref _FieldModelList, value, () => FieldModelList); }
        }

        private FieldModel _SelectedFieldModel;
        public FieldModel SelectedFieldModel
        {
            get { return _SelectedFieldModel; }
            set { SetPropertyValue(ref _SelectedFieldModel, value, () => SelectedFieldModel); }
        }

        /// <summary>
        /// Filled in by MEF composition through the Import attribute; it stays null until the
        /// instance has been composed.
        /// </summary>
        [System.ComponentModel.Composition.Import]
        IUIVisualizer _uiVisualizer = null;
        public IDelegateCommand FormLoadCommand { get; private set; }
        public IDelegateCommand RefreshCommand { get; private set; }
        public IDelegateCommand NewCommand { get; private set; }
        public IDelegateCommand EditCommand { get; private set; }
        public IDelegateCommand DeleteCommand { get; private set; }
        public IDelegateCommand DoubleEditCommand { get; private set; }
        public IDelegateCommand OKCommand { get; private set; }
        /// <summary>
        /// Set by the second constructor; this class only stores it.
        /// </summary>
        bool _IsSelectView = false;
        public bool IsSelectView
        {
            get { return _IsSelectView; }
            set { SetPropertyValue(ref _IsSelectView, value, () => IsSelectView); }
        }

        public string Title
        {
            get;
            set;
        }
     
        public FieldModelManagementViewModel()
        {
            FormLoadCommand = new DelegateCommand(FormLoad);
            RefreshCommand = new DelegateCommand(Refresh);
            NewCommand = new DelegateCommand(New);
            // Edit and Delete are gated by CanEdit and CanDelete, while double-click editing goes
            // through DoubleEdit, which checks the selection itself.
            EditCommand = new DelegateCommand(Edit, () => CanEdit);
            DeleteCommand = new DelegateCommand(Delete, () => CanDelete);
            DoubleEditCommand = new DelegateCommand<MouseButtonEventArgs>(DoubleEdit);
            OKCommand = new DelegateCommand(OK);
            Title = "温场模型管理";
        }

        public FieldModelManagementViewModel(bool isSelectView) : this()
        {
            IsSelectView = isSelectView;
        }

        private void FormLoad()
        {
            Refresh();
        }

        /// <summary>
        /// Requests that the view close with a true result.
        /// </summary>
        public void OK()
        {
            RaiseCloseRequest(true);
        }

        private void Refresh()
        {
            // A null or empty result clears the selection.
            FieldModelList = FieldModelDAO.GetData();
            if (FieldModelList != null && FieldModelList.Count > 0)
            {
                SequencingService.SetCollectionSequence(FieldModelList);
                // The old selection is matched by ID against the reloaded list; if that ID is
                // gone, the lookup gives null and the next line falls back to the first model.
                // Example: with ID 7 selected and then deleted, the selection becomes
                // FieldModelList[0].
                if (SelectedFieldModel != null) SelectedFieldModel = FieldModelList.FirstOrDefault(t => t.ID == SelectedFieldModel.ID);
                if (SelectedFieldModel == null) SelectedFieldModel = FieldModelList[0];
            }
            else
            {
                SelectedFieldModel = null;
            }
        }

        public bool CanEdit => SelectedFieldModel != null;
        /// <summary>
        /// Opens the edit dialog for a new conceptual model. Only a true dialog result reloads the
        /// list, and any exception goes to ExceptionHelper instead of escaping the command.
        /// </summary>
        private void New()
        {
            try
            {
                NewFieldModelViewModel viewModel = new NewFieldModelViewModel(FieldModelType.ConceptualModel);
                var vr = _uiVisualizer.ShowDialog("Cal2UI_Space_Temperature_Field_Model_Diagram_Edit_View", viewModel, MyViewWindow);
                if (vr == true)
                {
                    Refresh();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        private void Edit()
        {
            try
            {
                // The dialog edits the copy, so changes reach the list only through the Refresh
                // that follows a true result.
                FieldModel cloneModel = CloneHelper.CloneSerialiableObject(SelectedFieldModel);
                NewFieldModelViewModel viewModel = new NewFieldModelViewModel(cloneModel);
                var vr = _uiVisualizer.ShowDialog("Cal2UI_Space_Temperature_Field_Model_Diagram_Edit_View", viewModel, MyViewWindow);
                if (vr == true)
                {
                    Refresh();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// Only custom models can be deleted, and only while one is selected.
        /// </summary>
        public bool CanDelete => SelectedFieldModel != null && SelectedFieldModel.IsCustom;

        private void Delete()
        {
            try
            {
                // Stops unless the user answers Yes.
                if (ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION",
                "LANG_MODULE_UUT_DELETEMESSAGE") != MessageBoxResult.Yes) return;

                // The list is reloaded only when the DAO reports success; a false result leaves
                // the list and selection unchanged.
                if (FieldModelDAO.Delete(SelectedFieldModel.ID))
                {
                    Refresh();
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        public void DoubleEdit(MouseButtonEventArgs e)
        {
            // Double-clicks on the scroll area or a column header are marked handled without
            // editing, so they do not open the dialog. Any other double-click edits the selected
            // model, if there is one.
            if (e.MouseDevice.DirectlyOver is ScrollViewer || e.MouseDevice.DirectlyOver is DataGridColumnHeader)
            {
                e.Handled = true;
            }
            else if (SelectedFieldModel != null)
            {
                Edit();
                e.Handled = true;
            }
        }

    }
}
