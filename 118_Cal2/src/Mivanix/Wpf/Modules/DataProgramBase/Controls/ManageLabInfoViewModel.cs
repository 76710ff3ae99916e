/*
 * Lists the laboratories, in order, and lets the user pick, add or edit one, or set one as the
 * default. Each change reloads the list through Refresh(id), so the lab that was affected stays
 * selected. Add and edit dialogs are shown through the imported _uiVisualizer. Select closes with
 * true only when a lab is selected, and Cancel closes with false.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.ComponentModel.Composition;
using Cal2.Windows.Mvvm;
using Cal2.Windows.Interfaces;
using Cal2.DomainModel;
using Cal2.DataAccess.DataClass;
using Cal2.Core.Services;
using Cal2.Wpf.Modules.BaseData.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Dongles.Client.Interfaces;

namespace Cal2.Wpf.Modules.DataProgramBase.Controls
{
    public class ManageLabInfoViewModel:ViewModel
    {
        #region Command
        public IDelegateCommand SelectCommand { get; private set; }
        public IDelegateCommand AddCommand { get; private set; }
        public IDelegateCommand EditCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }
        public IDelegateCommand SetAsDefaultCommand { get; private set; }
        #endregion
        #region properties
        private CalibrationLabInfo _SelectedItem;
        public CalibrationLabInfo SelectedItem
        {
            get { return _SelectedItem; }
            set { SetPropertyValue(ref _SelectedItem, value, "SelectedItem"); }
        }

        private ObservableCollection<CalibrationLabInfo> _LabList;
        public ObservableCollection<CalibrationLabInfo> LabList
        {
            get { return _LabList; }
            set { SetPropertyValue(ref _LabList, value, "LabList"); }
        }

        #endregion
      

        #region private fields

        /// <summary>
        /// Filled by MEF composition, so it stays null until the import is satisfied. Add and Edit
        /// need it, and a failure there is caught by their handlers.
        /// </summary>
        [Import]
        IUIVisualizer _uiVisualizer = null;
 
        #endregion
 
        public ManageLabInfoViewModel()
        {
            SelectCommand = new DelegateCommand(Select);
            AddCommand = new DelegateCommand(Add);
            EditCommand = new DelegateCommand(Edit);
            CancelCommand = new DelegateCommand(Cancel);
            SetAsDefaultCommand = new DelegateCommand(SetAsDefault);
            Refresh();
        }

        /// <summary>
        /// refresh data
        /// </summary>
        public void Refresh()
        {
            try
            {
                // An empty ID selects the first lab. Errors are handled here, while
                // Refresh(string) itself has no handler and relies on its callers' catch blocks.
                Refresh("");
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        public void Refresh(string selectedID)
        {
            CalibrationLabInfo res_item = null;
            LabList = LaboratoryDAO.GetData();
            // The order is applied before a selection is chosen, so the fallback LabList[0] is the
            // first lab in that order.
            LabList = SequencingService.SetCollectionSequence(LabList);


            if (!string.IsNullOrEmpty(selectedID))
            {
                // First throws when no lab has this ID, and the exception reaches the caller's
                // catch.
                res_item = LabList.First(t => t.NewLabID == selectedID);
            }


            // An empty list clears the selection. Otherwise the selection is the lab matched by
            // ID, or the first lab when no ID was given.
            if (LabList == null || LabList.Count == 0)
                SelectedItem = null;
            else
                SelectedItem = res_item == null ? LabList[0] : res_item;
        }

        public void Select()
        {
            if (SelectedItem != null)
                RaiseCloseRequest(true);
            else
            {
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_INFORMATION"),
                    LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_PLEASESELECTLABINFORMATIONLIST"));
            }
        }

        public void Add()
        {
            try
            {
                // Passing null opens the dialog for a new lab rather than for an existing one.
                NewLaboratoryViewModel viewModel = new NewLaboratoryViewModel(null)
                {
                    Title =  LanguageHelper.Instance.GetString("LANG_MODULE_LABORATORY_NEWLABORATORY"),
                };
                viewModel.Title = LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_NEWLABINFORMATIONLIST");

                bool? res = _uiVisualizer.ShowDialog("Cal2UI_BaseData_NewLaboratoryView", viewModel, MyViewWindow);

                // ShowDialog returns a nullable result; only an explicit true reloads the list,
                // selecting the saved lab by its NewLabID.
                if (res.HasValue && res.Value)
                {
                    Refresh(viewModel.LabInfo.NewLabID);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        public void Edit()
        {
            try
            {
                // The lab is reloaded by ID for editing rather than taken from the list item. This
                // needs a selected item; with none, the access throws into the catch below.
                var ope = LaboratoryDAO.GetDataByID(SelectedItem.NewLabID);
                NewLaboratoryViewModel viewModel = new NewLaboratoryViewModel(ope)
                {
                    Title =  LanguageHelper.Instance.GetString("LANG_MODULE_LABORATORY_EDITLABORATORY"),
                };
                viewModel.Title = LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_EDITLABINFORMATIONLIST");

                bool? res = _uiVisualizer.ShowDialog("Cal2UI_BaseData_NewLaboratoryView", viewModel, MyViewWindow);

                if (res.HasValue && res.Value)
                {
                    Refresh(viewModel.LabInfo.NewLabID);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }


        public void SetAsDefault()
        {
            try
            {
                if (SelectedItem != null)
                {
                    // The list is reloaded after the default is stored, so the change shows and
                    // the same lab stays selected.
                    LaboratoryDAO.SetDefault(SelectedItem.NewLabID);
                    Refresh(SelectedItem.NewLabID);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }


        public void Cancel()
        {
            RaiseCloseRequest(false);
        }
    }
}
