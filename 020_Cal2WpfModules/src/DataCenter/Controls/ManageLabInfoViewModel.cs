/*
 * Backs a dialog for choosing a calibration laboratory from the stored list and maintaining that
 * list. The list is loaded from LaboratoryDAO and ordered by SequencingService on construction and
 * after each add, edit or set-as-default. Each reload reselects the lab just touched, or falls
 * back to the first. Add and Edit open the shared laboratory dialog through the imported UI
 * visualizer. Select closes with true only when a lab is selected, and Cancel closes with false.
 * Exceptions in reload and editing go to ExceptionHelper instead of leaving the command.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;

using Cal2.Core.Services;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Calibration;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using Cal2.Windows.UI;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel;
using Cal2.Wpf.ModuleBase.Localization;


namespace Cal2.Wpf.Modules.DataCenter.Controls
{
    public class ManageLabInfoViewModel : ViewModel
    {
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
        public IDelegateCommand SelectCommand { get; private set; }
        public IDelegateCommand AddCommand { get; private set; }
        public IDelegateCommand EditCommand { get; private set; }
        public IDelegateCommand CancelCommand { get; private set; }
        public IDelegateCommand SetAsDefaultCommand { get; private set; }
        #region UIVisualizer

        [Import]
        private IUIVisualizer _uiVisualizer = null;

        #endregion

        public ManageLabInfoViewModel()
        {
            this.SelectCommand = new DelegateCommand(Select);
            this.AddCommand = new DelegateCommand(Add);
            this.EditCommand = new DelegateCommand(Edit);
            this.CancelCommand = new DelegateCommand(Cancel);
            this.SetAsDefaultCommand = new DelegateCommand(SetAsDefault);

            this.Refresh();
        }

        /// <summary>
        /// An empty ID means no preferred lab, so the first lab in sequence order gets selected.
        /// </summary>
        public void Refresh()
        {
            try
            {
                this.Refresh("");
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        public void Refresh(string selectedID)
        {
            CalibrationLabInfo tempSelectInfo = null;
            this.LabList = LaboratoryDAO.GetData();
            this.LabList = SequencingService.SetCollectionSequence<CalibrationLabInfo>(this.LabList);
            if (!string.IsNullOrEmpty(selectedID))
            {
                // First throws when no lab has this ID. Every caller runs this inside a try block
                // handled by ExceptionHelper.
                tempSelectInfo = this.LabList.First(t => t.NewLabID == selectedID);
            }
            if (this.LabList == null || this.LabList.Count == 0)
                this.SelectedItem = null;
            else
            {
                // A requested lab stays selected after the reload. Without one, the first lab in
                // sequence order is chosen.
                this.SelectedItem = tempSelectInfo == null ? this.LabList[0] : tempSelectInfo;
            }
        }

        /// <summary>
        /// Closes with true only when a lab is selected. Otherwise it shows a localized prompt and
        /// the dialog stays open.
        /// </summary>
        public void Select()
        {
            if (this.SelectedItem != null)
            {
                RaiseCloseRequest(true);
            }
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
                var viewModel = new Cal2.Wpf.Modules.BaseData.ViewModels.NewLaboratoryViewModel(null)
                {
                    Title = LanguageHelper.Instance.GetString("LANG_MODULE_LABORATORY_NEWLABORATORY")
                };
                // This assignment replaces the title set in the initializer, so the dialog shows
                // the lab-information wording.
                viewModel.Title = LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_NEWLABINFORMATIONLIST");
                // Only a true dialog result reloads the list, selecting the lab whose NewLabID the
                // dialog view model reports.
                var result = this._uiVisualizer.ShowDialog("Cal2UI_BaseData_NewLaboratoryView", viewModel);
                if (result.HasValue && result.Value)
                {
                    this.Refresh(viewModel.LabInfo.NewLabID);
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
                // The selected lab is reread from LaboratoryDAO by ID and handed to the same
                // dialog. With no selection, reading NewLabID throws, and ExceptionHelper handles
                // it.
                CalibrationLabInfo entity = LaboratoryDAO.GetDataByID(this.SelectedItem.NewLabID);
                var viewModel = new Cal2.Wpf.Modules.BaseData.ViewModels.NewLaboratoryViewModel(entity)
                {
                    Title = LanguageHelper.Instance.GetString("LANG_MODULE_LABORATORY_EDITLABORATORY")
                };
                viewModel.Title = LanguageHelper.Instance.GetString("LANG_MODULE_RDEVICE_EDITLABINFORMATIONLIST");
                var result = this._uiVisualizer.ShowDialog("Cal2UI_BaseData_NewLaboratoryView", viewModel);
                if (result.HasValue && result.Value)
                {
                    this.Refresh(viewModel.LabInfo.NewLabID);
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
                if (this.SelectedItem != null)
                {
                    // After the default is stored, the list is reloaded so it reflects the stored
                    // state, and the same lab stays selected.
                    LaboratoryDAO.SetDefault(this.SelectedItem.NewLabID);
                    this.Refresh(this.SelectedItem.NewLabID);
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
