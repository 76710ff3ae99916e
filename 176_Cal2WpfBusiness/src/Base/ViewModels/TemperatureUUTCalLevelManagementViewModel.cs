/*
 * Shows the temperature UUT calibration levels, filtered by UUT type and sub-type when they are
 * given, and lets the user add, edit or delete levels through an edit dialog. Every change reloads
 * the list through Refresh(levelID), which sequences the collection and then selects either the
 * level with that ID or the first one. Edit works on a clone, so cancelling leaves the listed item
 * unchanged. The dialog service is supplied by MEF composition through the [Import] field, so
 * composition must happen before any dialog command runs.
 */
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Windows.Interfaces;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows;
using Cal2.DomainModel.Temperatures;
using System.Windows.Input;
using Cal2.Util;
using System.Collections.ObjectModel;


namespace Cal2.Wpf.Business.Base.ViewModels
{
    public class TemperatureUUTCalLevelManagementViewModel : Cal2.Windows.Mvvm.ViewModel
    {
        private UUTType currentUUTType;
        private UUTType currentSubUUTType;
        public IDelegateCommand FormLoadCommand { get; private set; }
        public IDelegateCommand RefreshCommand { get; private set; }

        public IDelegateCommand NewCommand { get; private set; }
        public IDelegateCommand EditCommand { get; private set; }
        public IDelegateCommand DeleteCommand { get; private set; }


        public IDelegateCommand DoubleEditCommand { get; private set; }

        public string Title { get; set; }

        /// <summary>
        /// Controls whether the Edit and Delete commands can run: both need a selected level.
        /// </summary>
        public bool CanEdit 
        {
            get { return SelectedLevel != null; }
        }
        public TemperatureUUTCalLevelManagementViewModel()
        {
            this.FormLoadCommand = new Cal2.Windows.Mvvm.DelegateCommand(FormLoad);
            this.RefreshCommand = new Cal2.Windows.Mvvm.DelegateCommand(Refresh);

            this.NewCommand = new Cal2.Windows.Mvvm.DelegateCommand(New);
            this.EditCommand = new Cal2.Windows.Mvvm.DelegateCommand(Edit, () => CanEdit);
            this.DeleteCommand = new Cal2.Windows.Mvvm.DelegateCommand(Delete, () => CanEdit);
            this.DoubleEditCommand = new Cal2.Windows.Mvvm.DelegateCommand<MouseButtonEventArgs>(DoubleEdit);
            Title = LanguageHelper.Instance.GetString("LANG_UUT_CALLEVELMANAGEMENT");
        }

        /// <summary>
        /// Chains to the default constructor so the commands exist. The title ends with " -" and no
        /// name when subUUTType is null; uut "A" with no sub-type gives "&lt;title&gt; - A -".
        /// </summary>
        public TemperatureUUTCalLevelManagementViewModel(UUTType uutType, UUTType subUUTType)
            : this()
        {
            this.currentUUTType = uutType;
            this.currentSubUUTType = subUUTType;
            Title = LanguageHelper.Instance.GetString("LANG_UUT_CALLEVELMANAGEMENT") + string.Format(" - {0} -{1}", uutType.Name, subUUTType == null? "": subUUTType.Name);


        }



        void FormLoad()
        {
            Refresh("");
        }

        void Refresh()
        {
            Refresh("");
        }

        /// <summary>
        /// Loads every level when no UUT type is set and the filtered set otherwise. An empty or
        /// null result clears the selection. A levelID that is not found also leaves the selection
        /// null.
        /// </summary>
        void Refresh(string levelID)
        {
            if (currentUUTType == null)
                LevelList = TemperatureUUTCalibrationLevelDAO.GetData();
            else
                LevelList = TemperatureUUTCalibrationLevelDAO.GetData(currentUUTType, currentSubUUTType);



            if (LevelList != null && LevelList.Count > 0)
            {

                // Sequencing runs before selection, so LevelList[0] is the first level after
                // sequencing.
                Cal2.Core.Services.SequencingService.SetCollectionSequence<TemperatureUUTCalibrationLevel>(LevelList);

                if (string.IsNullOrEmpty(levelID))
                    SelectedLevel = LevelList[0];
                else
                    SelectedLevel = LevelList.FirstOrDefault(t => t.LevelID == levelID);
            }
            else
            {
                SelectedLevel = null;
            }
        }



        void New()
        {
            try
            {
                // A new level is created only from the UUT type; the sub-type is not passed. On OK
                // the list reloads and selects its first item.
                NewTemperatureUUTCalLevelViewModel model = new NewTemperatureUUTCalLevelViewModel(currentUUTType);
                var ret = _uiVisualizer.ShowDialog("Cal2UI_Temperature_UUTCalLevel_Edit_View", model, MyViewWindow);
                if (ret.HasValue && ret.Value == true)
                {
                    this.Refresh();
                }
            }

            catch (Exception ex)
            {

                ExceptionHelper.HandleException(ex);
            }
        }

        void Edit()
        {
            try
            {
                // The dialog edits a copy, so SelectedLevel changes only through the reload. On OK
                // the edited level is selected again by its LevelID.
                TemperatureUUTCalibrationLevel level = CloneHelper.CloneSerialiableObject< TemperatureUUTCalibrationLevel > (SelectedLevel);
                NewTemperatureUUTCalLevelViewModel model = new NewTemperatureUUTCalLevelViewModel(level);
                var ret = _uiVisualizer.ShowDialog("Cal2UI_Temperature_UUTCalLevel_Edit_View", model, MyViewWindow);
                if (ret.HasValue && ret.Value == true)
                {

                    this.Refresh(model.LevelInstance.LevelID);

                }
            }
            catch (Exception ex)
            {

                ExceptionHelper.HandleException(ex);
            }
        }


        void Delete()
        {

            try
            {

                // Built-in (non-custom) levels can be deleted only in developer debug mode;
                // otherwise an information message is shown and nothing is deleted.
                if (!this.SelectedLevel.IsCustom && !ACalProductInfo.IsDeveloperDebugMode)
                {
                    ACalMessageBox.ShowResxInfo("LANG_MESSAGE_INFORMATION", "LANG_MODULESETTINGS_TLEVEL_DELETESYSTEMLEVEL_PROMPT");
                    return;

                } 

                if (ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MODULE_UUT_DELETEMESSAGE") != MessageBoxResult.Yes)
                    return;

                // The list reloads only when the data access layer reports that the delete
                // succeeded.
                if (TemperatureUUTCalibrationLevelDAO.Delete(SelectedLevel.LevelID))
                {
                    this.Refresh();
                }
            }



            catch (Exception ex)
            {

                ExceptionHelper.HandleException(ex);
            }
        }

        public void DoubleEdit(MouseButtonEventArgs e)
        {
            // Double-clicks on the scroll area or on a column header are marked handled without
            // opening the editor.
            if (e.MouseDevice.DirectlyOver is System.Windows.Controls.ScrollViewer ||
                e.MouseDevice.DirectlyOver is System.Windows.Controls.Primitives.DataGridColumnHeader)
            {
                e.Handled = true;
                return;
            }

            if (SelectedLevel != null)
            {
                this.Edit();
                e.Handled = true;
            }

        }
        #region fields and properties
        private ObservableCollection<TemperatureUUTCalibrationLevel> _LevelList;

        public ObservableCollection<TemperatureUUTCalibrationLevel> LevelList
        {
            get { return _LevelList; }
            set
            {
                SetPropertyValue(ref _LevelList, value, "LevelList");
            }
        }

        private TemperatureUUTCalibrationLevel _SelectedLevel;

        public TemperatureUUTCalibrationLevel SelectedLevel
        {
            get { return _SelectedLevel; }
            set
            {
                SetPropertyValue(ref _SelectedLevel, value, "SelectedLevel");

            }
        }



        #endregion

        /// <summary>
        /// Filled by MEF composition; it stays null until then, and New and Edit depend on it.
        /// </summary>
        [Import]


        private IUIVisualizer _uiVisualizer = null;
    }
}
