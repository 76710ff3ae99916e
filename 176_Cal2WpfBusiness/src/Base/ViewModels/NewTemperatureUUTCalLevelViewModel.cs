/*
 * Backs a dialog that creates or edits a temperature calibration level: its device type, chosen
 * graduation sub-types, system-or-custom flag and list of tolerances. The constructors branch on
 * whether a level is given. A new level is created and bound to the supplied device type, or else
 * to the first temperature-sensor type. An existing level has its type and its saved sub-type IDs
 * restored. Choosing a device type through SelectedTemperatureUUTType rebuilds a name-to-type
 * dictionary of its sub-types. OK writes the selections back onto the level, stamps it and saves
 * it through the data access object, and closes only when saving succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System.ComponentModel.Composition;
using Cal2.DomainModel.Temperatures;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.TestConfiguration;
using System.Collections.ObjectModel;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using Cal2.Util;

namespace Cal2.Wpf.Business.Base.ViewModels
{
    public class NewTemperatureUUTCalLevelViewModel : ViewModel
    {
        #region 属性
        private TemperatureUUTCalibrationLevel _LevelInstance;
        private ObservableCollection<UUTType> _TemperatureUUTTypeList;
        private ObservableCollection<UUTType> _GraduationTypeList;
        private UUTType _SelectedTemperatureUUTType;
        private Dictionary<string, object> _BindingGraduationTypeList;
        /// <summary>
        /// Starts as an empty dictionary so the selection is not null before anything assigns it.
        /// </summary>
        private Dictionary<string, object> _SelectedBindingGraduationTypeList = new Dictionary<string, object>();
        private string _SelectedGraduationTypeText;
        private UUTType _SelectedGraduationType;
        private bool _IsEnableUUTType;
        private TemperatureTolerance _SelectedTolerance;
        private bool _IsSystemLevel;
        private bool _IsShowSystemLevel;

        public IDelegateCommand OKCommand { get; private set; }
        public IDelegateCommand NewCommand { get; private set; }
        public IDelegateCommand EditCommand { get; private set; }
        public IDelegateCommand DeleteCommand { get; private set; }
        public IDelegateCommand DoubleClickCommand { get; private set; }
        public TemperatureUUTCalibrationLevel LevelInstance
        {
            get { return _LevelInstance; }
            set
            {
                SetPropertyValue(ref _LevelInstance, value, "LevelInstance");
            }
        }
        public ObservableCollection<UUTType> TemperatureUUTTypeList
        {
            get { return _TemperatureUUTTypeList; }
            set
            {
                SetPropertyValue(ref _TemperatureUUTTypeList, value, "TemperatureUUTTypeList");
            }
        }
        public ObservableCollection<UUTType> GraduationTypeList
        {
            get { return _GraduationTypeList; }
            set
            {
                SetPropertyValue(ref _GraduationTypeList, value, "GraduationTypeList");
            }
        }
        public UUTType SelectedTemperatureUUTType
        {
            get
            {
                return this._SelectedTemperatureUUTType;
            }
            set
            {
                // Sub-types are reloaded only when SetPropertyValue returns true and the value is
                // not null. Clearing the type therefore leaves the previous sub-type lists in
                // place.
                if (SetPropertyValue(ref _SelectedTemperatureUUTType, value, "SelectedTemperatureUUTType"))
                {
                    if (value != null)
                    {
                        GraduationTypeList = SelectedTemperatureUUTType.SubUUTTypeList;
                        Dictionary<string, object> dicts = new Dictionary<string, object>();

                        if (GraduationTypeList != null && GraduationTypeList.Count > 0)
                        {
                            // All with a lambda that always returns true works as a foreach over
                            // every sub-type. Dictionary.Add throws if two sub-types share the
                            // same Name.
                            GraduationTypeList.All(uutType => { dicts.Add(uutType.Name, uutType); return true; });
                        }
                        BindingGraduationTypeList = dicts;
                        // The chosen sub-types are cleared only while the user can change the
                        // type. With a fixed type, a selection restored by the constructor
                        // survives.
                        if (IsEnableUUTType)
                            SelectedBindingGraduationTypeList = new Dictionary<string, object>();
                    }
                }
            }
        }
        public Dictionary<string, object> BindingGraduationTypeList
        {
            get { return this._BindingGraduationTypeList; }
            set { SetPropertyValue(ref _BindingGraduationTypeList, value, "BindingGraduationTypeList"); }
        }
        public Dictionary<string, object> SelectedBindingGraduationTypeList
        {
            get
            {
                return this._SelectedBindingGraduationTypeList;
            }
            set
            {
                SetPropertyValue(ref _SelectedBindingGraduationTypeList, value, "SelectedBindingGraduationTypeList");
            }
        }
        public string SelectedGraduationTypeText
        {
            get
            {
                return this._SelectedGraduationTypeText;
            }
            set
            {
                SetPropertyValue(ref _SelectedGraduationTypeText, value, "SelectedGraduationTypeText");
            }
        }
        public UUTType SelectedGraduationType
        {
            get
            {
                return this._SelectedGraduationType;
            }
            set
            {
                SetPropertyValue(ref _SelectedGraduationType, value, "SelectedGraduationType");
            }
        }
        public bool IsEnableUUTType
        {
            get { return _IsEnableUUTType; }
            set
            {
                SetPropertyValue(ref _IsEnableUUTType, value, "IsEnableUUTType");
            }
        }
        public TemperatureTolerance SelectedTolerance
        {
            get { return this._SelectedTolerance; }
            set
            {
                SetPropertyValue(ref _SelectedTolerance, value, "SelectedTolerance");
            }
        }
        public bool CanEditTolerance
        {
            get
            {
                if (this.SelectedTolerance != null) return true;
                else return false;
            }
        }

        public bool IsSystemLevel
        {
            get { return this._IsSystemLevel; }
            set { SetPropertyValue(ref _IsSystemLevel, value, "IsSystemLevel"); }
        }

        public bool IsShowSystemLevel
        {
            get { return this._IsShowSystemLevel; }
            set { SetPropertyValue(ref _IsShowSystemLevel, value, "IsShowSystemLevel"); }
        }

        public bool CanSave
        {
            get
            {
                // A level can be saved once it has a name and a tolerance list. Outside developer
                // debug mode, a system level that already has a LevelID is read-only, so OK is
                // disabled for it.
                if (this.LevelInstance != null
                    && !string.IsNullOrEmpty(this.LevelInstance.LevelName)
                    && this.LevelInstance.Tolerances != null)
                {
                    if (this.IsSystemLevel && !ACalProductInfo.IsDeveloperDebugMode && !string.IsNullOrEmpty(this.LevelInstance.LevelID)) return false;
                    return true;
                }
                else return false;
            }
        }
        #endregion
        [Import]
        IUIVisualizer _uiVisualizer = null;
        #region 初始化
        /// <summary>
        /// level must not be null, because its CurrentUUTType is read before the private
        /// constructor runs, and a null level throws NullReferenceException.
        /// </summary>
        public NewTemperatureUUTCalLevelViewModel(TemperatureUUTCalibrationLevel level) : this(level, level.CurrentUUTType) { }
        public NewTemperatureUUTCalLevelViewModel(UUTType uutType) : this(null, uutType) { }
        private NewTemperatureUUTCalLevelViewModel(TemperatureUUTCalibrationLevel level, UUTType uutType)
        {
            OKCommand = new DelegateCommand((Action)OK, () => CanSave);
            NewCommand = new DelegateCommand((Action)New);
            EditCommand = new DelegateCommand((Action)Edit, () => CanEditTolerance);
            DeleteCommand = new DelegateCommand((Action)Delete, () => CanEditTolerance);
            DoubleClickCommand = new DelegateCommand<MouseButtonEventArgs>(DoubleEdit);
            // The type picker is editable only when the level does not fix a type. A new level
            // with a supplied uutType turns it off below.
            IsEnableUUTType = (level == null || level.CurrentUUTType == null);
            LevelInstance = level;
            if (LevelInstance == null)//表示新建温度点
            {
                LevelInstance = new TemperatureUUTCalibrationLevel();
                if (uutType != null)
                {
                    IsEnableUUTType = false;
                    LevelInstance.CurrentUUTClassification = UUTTypeHelper.GetUUTClassification(uutType.ClassID);
                }
                LevelInstance.CurrentUUTType = uutType;
            }
            else//表示编辑温度点
            {
                // Editing starts with the first existing tolerance selected.
                if (LevelInstance.Tolerances != null && LevelInstance.Tolerances.Count > 0)
                    this.SelectedTolerance = LevelInstance.Tolerances[0];
            }

            //表示获取温度传感器温度点
            TemperatureUUTTypeList = UUTTypeHelper.GetTemperatureSensorLevelUUTTypes();
            if (TemperatureUUTTypeList != null && TemperatureUUTTypeList.Count > 0)
            {
                // A new level with no given type defaults to the temperature-instruments
                // classification and to the first sensor type in the list. Otherwise the type is
                // looked up by LevelInstance.UUTTypeID and stays null when no list entry matches.
                if (LevelInstance.IsNew && uutType == null)
                {
                    UUTClassification classification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMPERATURE_INSTRUMENTS);
                    LevelInstance.CurrentUUTClassification = classification;
                    UUTType serUUT = TemperatureUUTTypeList[0];
                    LevelInstance.CurrentUUTType = serUUT;
                    SelectedTemperatureUUTType = serUUT;
                }
                else
                {
                    UUTType serUUT = TemperatureUUTTypeList.FirstOrDefault(t => t.UUTTypeID == LevelInstance.UUTTypeID);
                    LevelInstance.CurrentUUTType = serUUT;
                    // SelectedTemperatureUUTType is set before the saved sub-types are restored,
                    // because its setter rebuilds the sub-type dictionary and can reset the
                    // selection.
                    SelectedTemperatureUUTType = serUUT;
                    if (!string.IsNullOrEmpty(LevelInstance.SubTypeIDList))
                    {
                        Dictionary<string, object> dicts = new Dictionary<string, object>();
                        // SubTypeIDList holds comma-separated IDs. For "3,x,7", the entry x fails
                        // int.TryParse and is skipped, as is any ID for which GetUUTSubType
                        // returns null; this leaves the sub-types for 3 and 7, keyed by Name.
                        string[] uutSubTypeIDList = LevelInstance.SubTypeIDList.Split(',');
                        uutSubTypeIDList.All(id =>
                        {
                            int subTypeID;
                            if (int.TryParse(id, out subTypeID))
                            {
                                UUTType subType = UUTTypeHelper.GetUUTSubType(subTypeID);
                                if (subType != null)
                                    dicts.Add(subType.Name, subType);
                            }
                            return true;
                        });
                        SelectedBindingGraduationTypeList = dicts;
                    }
                }
            }
            // The system-level checkbox is shown only in developer debug mode. IsSystemLevel holds
            // the inverse of IsCustom so that OK can write it back.
            IsShowSystemLevel = ACalProductInfo.IsDeveloperDebugMode;
            IsSystemLevel = !LevelInstance.IsCustom;
        }
        #endregion

        #region 方法
        private void New()
        {
            try
            {
                // A true dialog result appends the new tolerance to the level's own list and then
                // selects the first entry of that list.
                NewTempreratureUUTToleranceViewModel viewModel = new NewTempreratureUUTToleranceViewModel(null);
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_Temperature_UUTCalLevel_Tolerance_View", viewModel);
                if (result.HasValue && result.Value)
                {
                    this.LevelInstance.Tolerances.Add(viewModel.ToleranceInstance);
                    this.SelectedTolerance = this.LevelInstance.Tolerances[0];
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
                TemperatureTolerance tolerance = CloneHelper.CloneSerialiableObject(this.SelectedTolerance) as TemperatureTolerance;//原来代码中直接SelectedTolerance指向，导致取消修改的容差点也被更新，bug3510
                NewTempreratureUUTToleranceViewModel viewModel = new NewTempreratureUUTToleranceViewModel(tolerance);
                bool? result = _uiVisualizer.ShowDialog("Cal2UI_Temperature_UUTCalLevel_Tolerance_View", viewModel);
                if (result.HasValue && result.Value)
                {
                    // The original selected object is looked up, not the clone given to the
                    // dialog, so the edited copy takes its place at the same index. A cancelled
                    // edit changes nothing.
                    int index = this.LevelInstance.Tolerances.IndexOf(SelectedTolerance);
                    this.LevelInstance.Tolerances.RemoveAt(index);
                    this.LevelInstance.Tolerances.Insert(index, viewModel.ToleranceInstance);
                    this.SelectedTolerance = viewModel.ToleranceInstance;
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
        private void Delete()
        {
            try
            {
                // Only a Yes answer removes the selection. Afterwards the first remaining
                // tolerance is selected, and an empty list leaves SelectedTolerance unchanged.
                if(ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MODULE_UUT_DELETEMESSAGE") != MessageBoxResult.Yes) return;
                this.LevelInstance.Tolerances.Remove(SelectedTolerance);
                if (this.LevelInstance.Tolerances.Count > 0)
                    this.SelectedTolerance = this.LevelInstance.Tolerances[0];
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
            }
        }
        public void DoubleEdit(MouseButtonEventArgs e)
        {
            // Double-clicks on the scroll viewer or on a column header are consumed without
            // opening the editor. Other double-clicks edit the selection when there is one, and
            // mark the event handled.
            if (e.MouseDevice.DirectlyOver is ScrollViewer || e.MouseDevice.DirectlyOver is DataGridColumnHeader)
            {
                e.Handled = true;
            }
            else if (this.SelectedTolerance != null)
            {
                Edit();
                e.Handled = true;
            }
        }
        private void OK()
        {
            // The type shown in the picker overrides whatever CurrentUUTType the level held
            // before.
            LevelInstance.CurrentUUTType = this.SelectedTemperatureUUTType;
            LevelInstance.SetToleranceData();
            // Both sub-type fields are cleared first, so a null or empty selection saves no
            // leftover IDs or names from earlier.
            LevelInstance.SubTypeIDList = "";
            LevelInstance.UUTSubTypeText = "";
            if (this.SelectedBindingGraduationTypeList != null && this.SelectedBindingGraduationTypeList.Values != null)
            {
                List<string> subTypeIDList = new List<string>();
                List<string> subTypeNameList = new List<string>();
                // Each selected sub-type contributes its ID and its name in dictionary order. For
                // sub-types A (ID 3) and B (ID 7), this gives SubTypeIDList "3,7" and
                // UUTSubTypeText "A,B".
                foreach (UUTType uutType in this.SelectedBindingGraduationTypeList.Values)
                {
                    subTypeIDList.Add(uutType.UUTTypeID.ToString());
                    subTypeNameList.Add(uutType.Name);
                }
                LevelInstance.SubTypeIDList = string.Join(",", subTypeIDList);
                LevelInstance.UUTSubTypeText = string.Join(",", subTypeNameList);
                // When the number of selected sub-types equals the number available, the name text
                // is replaced by the localized word for all. The ID list still names each
                // sub-type.
                if (this.GraduationTypeList != null && this.SelectedBindingGraduationTypeList.Count == this.GraduationTypeList.Count)
                {
                    LevelInstance.UUTSubTypeText = LanguageHelper.Instance.GetString("LANG_COMMON_ALL");
                }
            }
            // CreateDate is set only for a level not yet stored, while UpdateDate and Operator are
            // refreshed on every save.
            if (LevelInstance.IsNew)
            {
                LevelInstance.CreateDate = DateTime.Now;
            }
            // IsCustom is written as the inverse of the system-level checkbox, matching how the
            // constructor read it.
            LevelInstance.IsCustom = !this.IsSystemLevel;
            LevelInstance.Operator = GlobalParam.Instance.LoginUserName;
            LevelInstance.UpdateDate = DateTime.Now;
            // The dialog closes with a true result only after a successful save. On failure it
            // stays open with the edited values.
            bool isSuccess = TemperatureUUTCalibrationLevelDAO.Save(LevelInstance);
            if (isSuccess)
                RaiseCloseRequest(true);
        }
        #endregion
    }
}
