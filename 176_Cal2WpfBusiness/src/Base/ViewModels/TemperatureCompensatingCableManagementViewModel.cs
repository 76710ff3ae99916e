/*
 * Backs the list screen for temperature compensating cables, optionally limited to one sub-type
 * given to the constructor. Refresh reloads the whole list from TemperatureCompensatingCableDAO,
 * passes it to SequencingService.SetCollectionSequence and restores a selection. FormLoad, the
 * refresh command and each accepted New, Edit or successful Delete go through it. New and Edit
 * open the cable dialog, which saves the record itself, so this class only reloads after a true
 * result. Delete asks for confirmation and then removes the cable by ID through the DAO.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;

using System.Linq;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Temperatures;
using Cal2.DataAccess.DataClass;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Core.Services;
using Cal2.Util;


namespace Cal2.Wpf.Business.Base.ViewModels
{
    [ExportViewModel("Cal2_TemperatureCompensatingCableManagementViewModel")]
    public class TemperatureCompensatingCableManagementViewModel : ViewModel
    {
        #region Field

        /// <summary>
        /// Sub-type filter; null lists every cable and lets new cables pick their type.
        /// </summary>
        private UUTType currentSubUUTType ;
        private ObservableCollection<TemperatureCompensatingCable> _CableList;
        private TemperatureCompensatingCable _SelectedCable;
       

        #endregion

        #region Commands
        public IDelegateCommand FormLoadCommand { get; private set; }
        public IDelegateCommand RefreshCommand { get; private set; }
        //添加
        public IDelegateCommand NewCommand { get; private set; }
        //编辑
        public IDelegateCommand EditCommand { get; private set; }
        //删除
        public IDelegateCommand DeleteCommand { get; private set; }

        public IDelegateCommand DoubleEditCommand { get; private set; }
        #endregion


        #region Properties
        /// <summary>
        /// Window title from the language resources, with the sub-type name appended when the
        /// second constructor is used.
        /// </summary>
        public string Title
        {
            get;
            set;
        }

        /// <summary>
        /// Gates Edit and Delete on a selected cable.
        /// </summary>
        public bool CanEdit
        {
            get
            {
                return SelectedCable != null;
            }
        }

        public ObservableCollection<TemperatureCompensatingCable> CableList
        {
            get 
            { 
                return _CableList;
            }
            set 
            { 
                SetPropertyValue(ref _CableList, value, "CableList");
            }
        }

        public TemperatureCompensatingCable SelectedCable
        {
            get 
            { 
                return _SelectedCable;
            }
            set 
            { 
                SetPropertyValue(ref _SelectedCable, value, "SelectedCable");
            }
        }
        #endregion
        [Import]
        IUIVisualizer _uiVisualizer = null;

        #region Contructor
        /// <summary>
        /// Lists all cables unless a sub-type is set through the other constructor.
        /// </summary>
        public TemperatureCompensatingCableManagementViewModel()
        {
            this.FormLoadCommand = new DelegateCommand(FormLoad);
            this.RefreshCommand = new DelegateCommand(Refresh);

            this.NewCommand = new DelegateCommand(New);
            this.EditCommand = new DelegateCommand(Edit, () => CanEdit);
            this.DeleteCommand = new DelegateCommand(Delete, () => CanEdit);
            this.DoubleEditCommand = new DelegateCommand<MouseButtonEventArgs>(DoubleEdit);
            this.Title = LanguageHelper.Instance.GetString("LANG_UUT_TEMPERATURECOMPENSATINGCABLEMANAGEMENT");
        }

        /// <summary>
        /// A null sub-type is accepted and gives an empty name suffix and an unfiltered list.
        /// </summary>
        public TemperatureCompensatingCableManagementViewModel(UUTType subUUTType)
            : this()
        {
            this.currentSubUUTType = subUUTType;

            this.Title = LanguageHelper.Instance.GetString("LANG_UUT_TEMPERATURECOMPENSATINGCABLEMANAGEMENT") + string.Format(" - {0}", subUUTType != null ? subUUTType.Name : "");
        }
        #endregion

        #region Command Action
        private void FormLoad()
        {
            Refresh("");
        }
        private void Refresh()
        {
            Refresh("");
        }

        private void Refresh(string cableID)
        {
            // Loads all cables, or only those of the sub-type's UUTTypeID.
            if (currentSubUUTType == null )
                CableList = TemperatureCompensatingCableDAO.GetData();
            else
                CableList = TemperatureCompensatingCableDAO.GetData(currentSubUUTType.UUTTypeID);

            // On a non-empty list, an empty cableID selects the first cable and any other ID
            // reselects the cable with that ID, leaving no selection if it is gone; a null or
            // empty list clears the selection.
            if (CableList != null && CableList.Count > 0)
            {
                SequencingService.SetCollectionSequence(CableList);

                if (string.IsNullOrEmpty(cableID))
                    SelectedCable = CableList[0];
                else
                    SelectedCable = CableList.FirstOrDefault(t => t.ID == cableID);
            }
            else
            {
                SelectedCable = null;
            }
        }
        //新建
        private void New()
        {
            try
            {
                // The dialog gets the current sub-type so a new cable starts with that type fixed;
                // after it saves, the list reloads with the first cable selected.
                var vm = new NewTemperatureCompensatingCableViewModel(currentSubUUTType);
                bool? ret = _uiVisualizer.ShowDialog("Cal2UI_Temperature_CompensatingCable_Edit_View", vm, MyViewWindow);
                if (ret.HasValue && ret.Value)
                {
                    Refresh("");
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
        //编辑
        private void Edit()
        {
            try
            {
                // The dialog edits a serialization clone, so cancelling leaves the listed cable
                // unchanged; after a save the reload reselects the edited cable by its ID.
                TemperatureCompensatingCable cable = CloneHelper.CloneSerialiableObject(SelectedCable);
                var vm = new NewTemperatureCompensatingCableViewModel(cable);

                bool? ret = _uiVisualizer.ShowDialog("Cal2UI_Temperature_CompensatingCable_Edit_View", vm, MyViewWindow);
                if (ret.HasValue && ret.Value)
                {
                    Refresh(vm.CableInstance.ID);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        //删除 
        private void Delete()
        {
            try
            {
                // Deletes only after confirmation and reloads only when the DAO reports the delete
                // succeeded.
                if (ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MODULE_UUT_DELETEMESSAGE") == MessageBoxResult.Yes)
                {
                    bool ret = TemperatureCompensatingCableDAO.Delete(SelectedCable.ID);
                    if (ret)
                    {
                        Refresh("");
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }

        /// <summary>
        /// 软件下界面中双击触发修改补偿导线相关信息的响应函数
        /// </summary>
        public void DoubleEdit(MouseButtonEventArgs e)
        {
            // Double clicks on the scroll area or a column header are consumed without opening the
            // editor.
            if (e.MouseDevice.DirectlyOver is System.Windows.Controls.ScrollViewer || e.MouseDevice.DirectlyOver is System.Windows.Controls.Primitives.DataGridColumnHeader)
            {
                e.Handled = true;
                return;
            }
            // Only a selected cable is opened, and only then is the event marked handled.
            if (SelectedCable != null)
            {
                Edit();
                e.Handled = true;
            }
        }
        #endregion
    }
}
