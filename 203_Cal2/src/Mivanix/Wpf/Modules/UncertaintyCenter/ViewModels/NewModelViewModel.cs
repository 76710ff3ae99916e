/*
 * Backs a dialog for creating, copying, editing or viewing an uncertainty model: a measurement
 * classification and device type, a unit setting, a product configuration, a calibration item type
 * and an ordered list of uncertainty components. Both constructors set IsNew and Model before
 * calling InitializeModel. It loads the option lists and then assigns the classification and
 * configuration selections, whose setters align the model's type, static unit and configuration ID
 * with those lists. Components are chosen and edited in child dialogs shown through the imported
 * visualizer. OK writes the joined component IDs onto the model, saves it through the DAO and
 * closes with true, while Cancel closes with false.
 */
namespace Cal2.Wpf.Modules.UncertaintyCenter.ViewModels
{
    using Cal2.Core.Services;
    using Cal2.DataAccess;
    using Cal2.DataAccess.Config;
    using Cal2.DataAccess.DataClass;
    using Cal2.DomainModel;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.DomainModel.Uncertainty;
    using Cal2.DomainModel.Uncertainty.Components;
    using Cal2.DomainModel.Uncertainty.Models;
    using Cal2.MetrologyBase;
    using Cal2.Util;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Configuration;
    using Cal2.Wpf.ModuleBase.Localization;
    using Cal2.Windows.Interfaces;
    using Cal2.Windows.Mvvm;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Collections.ObjectModel;
    using System.Windows;
    using Selbera.Domain.Electricity;
    using Selbera.Domain.Thermology;
    using Selbera.Domain;

    /// <summary>
    /// NonShared makes MEF create a separate instance for each import, so every dialog gets its own
    /// state.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class NewModelViewModel : ViewModel
    {
        /// <summary>
        /// Filled by MEF composition after the object is built, so it is still null inside the
        /// constructors; only the dialog-showing command handlers use it.
        /// </summary>
        [Import]
        protected IUIVisualizer _uiVisualizer = null;

        private string _Title;
        public string Title
        {
            get { return _Title; }
            set { this.SetPropertyValue(ref this._Title, value, () => this.Title); }
        }

        private bool _IsNew;
        public bool IsNew
        {
            get { return _IsNew; }
            set { this.SetPropertyValue(ref this._IsNew, value, () => this.IsNew); }
        }

        private UncertaintyModel _Model;
        public UncertaintyModel Model
        {
            get { return this._Model; }
            set { this.SetPropertyValue(ref this._Model, value, () => this.Model); }
        }

        /// <summary>
        /// Loaded once in InitializeModel with the classifications that support uncertainty.
        /// </summary>
        private List<UUTClassification> _UUTClassificationList;
        public List<UUTClassification> UUTClassificationList
        {
            get { return this._UUTClassificationList; }
            set { this.SetPropertyValue(ref this._UUTClassificationList, value, () => this.UUTClassificationList); }
        }

        private UUTClassification _SelectedUUTClassificationType;
        public UUTClassification SelectedUUTClassificationType
        {
            get { return this._SelectedUUTClassificationType; }
            set
            {
                // Only a real change rebuilds the type and unit lists, so assigning the same
                // classification again does nothing. The value must be non-null when it changes,
                // since ClassID is read without a check. Afterwards the model keeps its UUTType if
                // that type is still in the new list; otherwise it takes the first type, or null
                // if the list is empty.
                if (this.SetPropertyValue(ref this._SelectedUUTClassificationType, value, () => this.SelectedUUTClassificationType))
                {
                    // 更新類型
                    this.UUTTypeList = UUTTypeHelper.GetUUTTypes(value.ClassID).Where(t => !t.IsLabDeviceTemperatureUUTType()).ToList();

                    // 更新單位
                    if (value.ClassID == 100)
                        UnitList = new ObservableCollection<string>(PressureUnit.GetPressureUnitValues().ToList());
                    else if (value.ClassID == 200)
                        UnitList = new ObservableCollection<string>(Cal2.MetrologyBase.Unit.GetTemperatureUnits().Select(t => t.Name).ToList());
                    // 濕度參照器使用相對濕度
                    else if (value.ClassID == 600)
                        UnitList = new ObservableCollection<string>(new List<string>() { HumidityUnit.RH.Display });
                    // The voltage, current and resistance units are appended after the
                    // class-specific units. For ClassID 600 the list becomes RH, mV, uV, mA, Ohm.
                    UnitList.Add(VoltageUnit.mV.Display);
                    UnitList.Add(VoltageUnit.uV.Display);
                    UnitList.Add(CurrentUnit.mA.Display);
                    UnitList.Add(ResistanceUnit.Ohm.Display);

                    // 更新不確定度內容中的類型和單位
                    if (this.Model != null)
                    {
                        // 類型
                        if (this.Model.UUTType == null || UUTTypeList.All(t => t.UUTTypeID != this.Model.UUTType.UUTTypeID))
                            this.Model.UUTType = UUTTypeList.FirstOrDefault();

                        // 單位
                        if (this.Model.UncertaintyUnitInfo != null && this.Model.UncertaintyUnitInfo.Type == UnitType.StaticUnit)
                        {
                            if (!String.IsNullOrEmpty(this.Model.UncertaintyUnitInfo.StaticUnitString))
                            {
                                // The stored string is parsed, so a different spelling of the same
                                // unit can still be matched below.
                                Selbera.Domain.Unit unit = Selbera.Domain.Unit.Parse(this.Model.UncertaintyUnitInfo.StaticUnitString);
                                if (!unit.IsEmpty())
                                {
                                    // Replaces the stored text with the first list entry that
                                    // parses to an equal unit, which normalizes it to the list's
                                    // spelling. If no entry matches, FirstOrDefault yields null.
                                    this.Model.UncertaintyUnitInfo.StaticUnitString = UnitList.FirstOrDefault(t => Selbera.Domain.Unit.Parse(t) == unit);
                                }
                                else
                                {
                                    // A string that parses to an empty unit falls back to the
                                    // first entry of the new list.
                                    this.Model.UncertaintyUnitInfo.StaticUnitString = UnitList.FirstOrDefault();
                                }
                            }
                            else
                            {
                                // An empty stored string also takes the first entry, so a static
                                // unit always starts with a value from the list when the list is
                                // non-empty.
                                this.Model.UncertaintyUnitInfo.StaticUnitString = UnitList.FirstOrDefault();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilt by the classification setter, with lab device temperature types filtered out.
        /// </summary>
        private List<UUTType> _UUTTypeList;
        public List<UUTType> UUTTypeList
        {
            get { return this._UUTTypeList; }
            set { this.SetPropertyValue(ref this._UUTTypeList, value, () => this.UUTTypeList); }
        }

        private ObservableCollection<string> _UnitList;
        public ObservableCollection<string> UnitList
        {
            get { return this._UnitList; }
            set { this.SetPropertyValue(ref this._UnitList, value, () => this.UnitList); }
        }

        private UncertaintyComponent _SelectedComponent;
        public UncertaintyComponent SelectedComponent
        {
            get { return _SelectedComponent; }
            set { this.SetPropertyValue(ref _SelectedComponent, value, () => this.SelectedComponent); }
        }

        /// <summary>
        /// 標藏產品結構列表
        /// </summary>
        private ObservableCollection<UUTConfiguration> _UUTConfigurationList;
        /// <summary>
        /// Rebuilt whenever the device type changes, from the configurations the DAO returns for
        /// Model.UUTType.
        /// </summary>
        public ObservableCollection<UUTConfiguration> UUTConfigurationList
        {
            get { return _UUTConfigurationList; }
            set { SetPropertyValue(ref _UUTConfigurationList, value, "UUTConfigurationList"); }

        }

        /// <summary>
        /// 選取的產品結構
        /// </summary>
        private UUTConfiguration _SelectedUUTConfiguration;
        public UUTConfiguration SelectedUUTConfiguration
        {
            get { return _SelectedUUTConfiguration; }
            set
            {
                // Only a non-null selection copies its ID into the model. Clearing the selection
                // leaves the model's previous UUTConfigurationID in place.
                if (SetPropertyValue(ref _SelectedUUTConfiguration, value, "SelectedUUTConfiguration"))
                {
                    if (Model != null && SelectedUUTConfiguration != null)
                    {
                        Model.UUTConfigurationID = SelectedUUTConfiguration.ID;
                    }
                }
            }
        }

        private ObservableCollection<UnitType> _UnitTypes = new ObservableCollection<UnitType>()
        {
            UnitType.StaticUnit,
            UnitType.DynamicUnit,
        };
        public ObservableCollection<UnitType> UnitTypes
        {
            get { return this._UnitTypes; }
            set { this.SetPropertyValue(ref this._UnitTypes, value, () => this.UnitTypes); }
        }

        /// <summary>
        /// Choices for where a dynamic unit is taken from: the DUT measure range, the DUT output
        /// range or the reference measure range.
        /// </summary>
        private ObservableCollection<DynamicUnitType> _DynamicUnitTypes = new ObservableCollection<DynamicUnitType>()
        {
            DynamicUnitType.FromDUTMeasureRange,
            DynamicUnitType.FromDUTOutputRange,
            DynamicUnitType.FromREFMeasureRange,
        };
        public ObservableCollection<DynamicUnitType> DynamicUnitTypes
        {
            get { return this._DynamicUnitTypes; }
            set { this.SetPropertyValue(ref this._DynamicUnitTypes, value, () => this.DynamicUnitTypes); }
        }

        /// <summary>
        /// Mirrors Model.UncertaintyUnitInfo.Type. It is refreshed only by InitializeModel and
        /// UnitTypeSelectionChanged, not by changes to the model itself.
        /// </summary>
        private bool _IsStaticUnit = true;
        public bool IsStaticUnit
        {
            get { return _IsStaticUnit; }
            set{ this.SetPropertyValue(ref _IsStaticUnit, value, () => this.IsStaticUnit); }
        }

        /// <summary>
        /// Computed on each read and raises no change notification of its own; OKCommand uses it as
        /// its can-execute check. For example, a model with a name but an empty Components
        /// collection cannot be saved, and neither can any model in view mode.
        /// </summary>
        public bool IsCanSave
        {
            get 
            {
                return this.Model != null
                    && !String.IsNullOrEmpty(Model.Name) 
                    && Model.Components != null 
                    && Model.Components.Count > 0
                    && !this.IsView;
            }
        }

        /// <summary>
        /// True when a model is opened with isSystem, making the dialog read-only. The flag is also
        /// passed on to the child dialogs.
        /// </summary>
        private bool _IsView = false;
        public bool IsView
        {
            get { return this._IsView; }
            set { this.SetPropertyValue(ref this._IsView, value, () => this.IsView); }
        }

        private ObservableCollection<UncertaintyCalibrationItemType> _CalItemTypeList;
        public ObservableCollection<UncertaintyCalibrationItemType> CalItemTypeList
        {
            get { return this._CalItemTypeList; }
            set { this.SetPropertyValue(ref this._CalItemTypeList, value, () => this.CalItemTypeList); }
        }

        /// <summary>
        /// Set by UUTTypeSelectionChanged only when more than one calibration item type applies.
        /// </summary>
        private bool _IsShowCalItemType;
        public bool IsShowCalItemType
        {
            get { return this._IsShowCalItemType; }
            set { this.SetPropertyValue(ref this._IsShowCalItemType, value, () => this.IsShowCalItemType); }
        }

        /// <summary>
        /// Builds a fresh custom model with an empty component collection before InitializeModel,
        /// so the setters it triggers find a non-null Model.
        /// </summary>
        public NewModelViewModel()
        {
            this.IsNew = true;
            this.Model = new UncertaintyModel();
            this.Model.Components = new ObservableCollection<UncertaintyComponent>();
            this.Model.IsCustom = true;

            this.InitializeModel();
            this.InitializeCommands();
        }
        
        /// <summary>
        /// Uses the passed instance directly, so changes made through the bindings apply to that
        /// same object; Cancel only closes and does not revert them.
        /// </summary>
        public NewModelViewModel(UncertaintyModel model, bool isSystem = false)
        {
            this.IsNew = false;
            this.Model = model;
            this.IsView = isSystem;

            this.InitializeModel();
            this.InitializeCommands();
        }

        /// <summary>
        /// The classification list must exist before a classification is selected. For a new model,
        /// selecting the first classification sets Model.UUTType, and that type then drives the
        /// configuration query.
        /// </summary>
        public void InitializeModel()
        {
            //內部顯示UUTClassificationList
            this.UUTClassificationList = UUTTypeHelper.GetSupportUncertaintyUUTClassType().ToList();

            // CalItemTyp
            this.CalItemTypeList = new ObservableCollection<UncertaintyCalibrationItemType>(UncertaintyCalibrationItemType.GetItems());

            if (IsNew)
            {
                this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_UNCERTAINTYCENTER_MODEL_NEWMODEL");
                this.SelectedUUTClassificationType = this.UUTClassificationList.FirstOrDefault();

                // 標檔產品結構
                UUTConfiguration defaultDiffConfig;
                // The DAO also returns a preferred configuration through the out parameter. It is
                // chosen when present; otherwise the first entry is chosen.
                this.UUTConfigurationList = new ObservableCollection<UUTConfiguration>(UUTProfileDAO.GetDifferentialUUTProfile(this.Model.UUTType, this.IsNew, out defaultDiffConfig));
                if (UUTConfigurationList != null && UUTConfigurationList.Count > 0)
                {
                    this.SelectedUUTConfiguration = defaultDiffConfig;
                    if (SelectedUUTConfiguration == null)
                    {
                        this.SelectedUUTConfiguration = UUTConfigurationList[0];
                    }
                }
            }
            else
            {
                this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_UNCERTAINTYCENTER_MODEL_EDITMODEL");

                if (this.Model != null)
                {
                    // 量測類型
                    this.SelectedUUTClassificationType = this.UUTClassificationList.FirstOrDefault(t => t.ClassID == this.Model.UUTType.ClassID);

                    // 標檔產品結構 (v不確定度手冊 2.產品結構會一併存入不確定度手冊，所以此處不篩選量測類型是否為壓力)
                    this.UUTConfigurationList = new ObservableCollection<UUTConfiguration>(UUTProfileDAO.GetDifferentialUUTProfile(this.Model.UUTType, this.IsNew));
                    // Restores the stored configuration by ID. If none matches, the selection is
                    // null and the setter leaves the model's ID unchanged.
                    this.SelectedUUTConfiguration = this.UUTConfigurationList.FirstOrDefault(t => t.ID == this.Model.UUTConfigurationID);

                    // 量測不確定度資料
                    this.Model.Components.SetCollectionSequence();
                }
            }

            // Reads UncertaintyUnitInfo.Type, so the model is expected to carry a non-null unit
            // info object here.
            if (this.Model != null)
                this.IsStaticUnit = this.Model.UncertaintyUnitInfo.Type == UnitType.StaticUnit;
        }

        /// <summary>
        /// Turns a loaded model into a new custom one by clearing its ID and setting IsCustom. The
        /// lists, selections and components loaded by InitializeModel stay as they are.
        /// </summary>
        public void CopySet()
        {
            this.IsNew = true;
            this.Title = LanguageHelper.Instance.GetString("LANG_MODULE_UNCERTAINTYCENTER_MODEL_NEWMODEL");
            if (this.Model != null)
            {
                this.Model.ID = String.Empty;
                this.Model.IsCustom = true;
            }
        }
        
        /// <summary>
        /// Runs after InitializeModel in both constructors; OK can execute only while IsCanSave is
        /// true.
        /// </summary>
        public void InitializeCommands()
        {
            this.OKCommand = new DelegateCommand(this.OK, () => this.IsCanSave);
            this.CancelCommand = new DelegateCommand(this.Cancel);
            this.QueryComponentCommand = new DelegateCommand(this.QueryComponent);
            this.NewComponentCommand = new DelegateCommand(this.NewComponent);
            this.EditComponentCommand = new DelegateCommand(this.EditComponent);
            this.RemoveComponentCommand = new DelegateCommand(this.RemoveComponent);
            this.DoubleEditComponentCommand = new DelegateCommand(this.DoubleEditComponent);
            this.UUTTypeSelectionChangedCommand = new DelegateCommand(this.UUTTypeSelectionChanged);
            this.UnitTypeSelectionChangedCommand = new DelegateCommand(this.UnitTypeSelectionChanged);
        }


        public IDelegateCommand OKCommand { get; private set; }

        /// <summary>
        /// Writes component IDs in their current collection order. For example, components with IDs
        /// 3 and 7 give "3,7". The model is then saved and the dialog closes with true.
        /// </summary>
        public void OK()
        {
            this.Model.ComponentIDList = string.Join(",", this.Model.Components.Select(p => p.ID.ToString()));
            UncertaintyModelDAO.Save(this.Model);
            RaiseCloseRequest(true);
        }

        public IDelegateCommand CancelCommand { get; private set; }

        public void Cancel()
        {
            RaiseCloseRequest(false);
        }

        public IDelegateCommand QueryComponentCommand { get; private set; }

        /// <summary>
        /// Passes the current classification, device type, existing component IDs and view flag to
        /// the query dialog. This requires a selected classification and a non-null Model.UUTType.
        /// </summary>
        public void QueryComponent()
        {
            QueryComponentViewModel vmQueryComponent = new QueryComponentViewModel(
                this.SelectedUUTClassificationType.ClassID,
                this.Model.UUTType.UUTTypeID, 
                this.Model.Components.Select(t => t.ID).ToList(), 
                this.IsView);

            bool? result = _uiVisualizer.ShowDialog("CalUI_QueryComponentView", vmQueryComponent);
            if (result.HasValue && result.Value)
            {
                // Regroups the selection as Type A, then Type B, then compound, and drops any
                // other evaluation type. For example, a selection of B1, A1, C1 becomes A1, B1,
                // C1. The sequence numbers are then renumbered, and the whole collection is
                // replaced rather than added to.
                List<UncertaintyComponent> comList = vmQueryComponent.SelectedComponentIDlList.Where(t => t.EvaluationBaseType == EvaluationTypeEnum.TypeA).ToList();
                comList.AddRange(vmQueryComponent.SelectedComponentIDlList.Where(t => t.EvaluationBaseType == EvaluationTypeEnum.TypeB));
                comList.AddRange(vmQueryComponent.SelectedComponentIDlList.Where(t => t.EvaluationBaseType == EvaluationTypeEnum.TypeCompound));

                comList.SetCollectionSequence();
                this.Model.Components = new ObservableCollection<UncertaintyComponent>(comList);
            }
        }

        public IDelegateCommand NewComponentCommand { get; private set; }

        public void NewComponent()
        {
        }

        public IDelegateCommand EditComponentCommand { get; private set; }

        public void EditComponent()
        {
            if (this.SelectedComponent == null) return;

            // Reloads the component by ID from the DAO; the second argument is the inverse of the
            // selected component's IsCustom flag.
            UncertaintyComponent data = UncertaintyComponentDAO.GetDataByID(this.SelectedComponent.ID, !this.SelectedComponent.IsCustom);
            
            NewComponentViewModel vmNewComponent = new NewComponentViewModel(data, this.IsView);

            bool? result = _uiVisualizer.ShowDialog("CalUI_NewComponentView", vmNewComponent);
            if (result.HasValue && result.Value)
            {
            }
        }

        public IDelegateCommand RemoveComponentCommand { get; private set; }

        public void RemoveComponent()
        {
            if (this.SelectedComponent == null) return;

            // Removes the component only if it is in the model's current collection and the user
            // answers Yes.
            if (Model.Components.Contains(this.SelectedComponent))
            {
                if (ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MODULE_CERTIFICATE_DELECTDATA") == MessageBoxResult.Yes)
                {
                    this.Model.Components.Remove(this.SelectedComponent);
                }
            }
        }

        public IDelegateCommand DoubleEditComponentCommand { get; private set; }

        /// <summary>
        /// The double-click path reuses EditComponent, including its null-selection guard.
        /// </summary>
        public void DoubleEditComponent()
        {
            this.EditComponent();
        }

        public IDelegateCommand UUTTypeSelectionChangedCommand { get; private set; }

        /// <summary>
        /// Refreshes the configuration list in the same way as InitializeModel does for a new
        /// model. It then rebuilds the calibration item types for Model.UUTType, in the order
        /// IndicationError, SetPointDeviation, DifferentialGap, IndicationErrorOfLow,
        /// IndicationErrorOfHumidity.
        /// </summary>
        public void UUTTypeSelectionChanged()
        {
            if (this.Model == null || this.Model.UUTType == null) return;

            UUTConfiguration defaultConfig;

            // 標檔產品結構 (v不確定度手冊 2.產品結構會一併存入不確定度手冊，所以此處不篩選量測類型是否為壓力)
            this.UUTConfigurationList = new ObservableCollection<UUTConfiguration>(UUTProfileDAO.GetDifferentialUUTProfile(this.Model.UUTType, this.IsNew, out defaultConfig) );
            if (UUTConfigurationList != null && UUTConfigurationList.Count > 0)
            {
                this.SelectedUUTConfiguration = defaultConfig;
                if (SelectedUUTConfiguration == null)
                {
                    this.SelectedUUTConfiguration = UUTConfigurationList[0];
                }
            }

            // Cal Item Type
            this.CalItemTypeList = new ObservableCollection<UncertaintyCalibrationItemType>();
            // Reset before the rebuild; the final assignment below replaces this value with the
            // first entry of the rebuilt list.
            this.Model.CalItemType = UncertaintyCalibrationItemType.Unknown;
            this.IsShowCalItemType = true;

            // typeA is false only for the three listed IDs, and each of those also appears in the
            // typeB or typeB600 list. So every type adds at least one entry, and the First() call
            // at the end has a value to return.
            bool typeA = new List<int>() { 
               100400, // 智能壓力指示器
               220020,
               600040
            }.All(t => t != Model.UUTType.UUTTypeID);

            // Example: 100105 is not excluded from typeA and is in this list, so the item types
            // are IndicationError, SetPointDeviation and DifferentialGap. The selector is shown
            // because the count is 3, and the model takes IndicationError.
            bool typeB = new List<int>(){
                100105, // 壓力轉換模組
                100400, // 智能壓力指示器
                220020,
                220000, // 分流電阻箱
                210010, // 交流電流錶
                210020, // DC 電流錶
                210040, // 數位自動掃描模組
                210060, // AC 功率計
            }.Any(t => t == this.Model.UUTType.UUTTypeID);

            // Example: 600040 is excluded from typeA and is in this list, so
            // IndicationErrorOfHumidity is the only entry. The selector is then hidden and that
            // entry is assigned to the model.
            bool typeB600 = new List<int>() { 
                600010, // 智能型數位濕度指示器
                600020, // 數位濕度轉換模組
                600030, // 溫濕度數位校正器
                600040, // 含隔離器智能型數位濕度指示器
            }.Any(t => t == this.Model.UUTType.UUTTypeID);

            // 量測誤差包含參照器主導和外掛模組量測值
            if (typeA)
            {
                this.CalItemTypeList.Add(UncertaintyCalibrationItemType.IndicationError);
            }

            // 差壓訊號採用設定點偏移和回滯；其餘受測端採用顯示誤差
            if (typeB)
            {
                this.CalItemTypeList.Add(UncertaintyCalibrationItemType.SetPointDeviation);
                this.CalItemTypeList.Add(UncertaintyCalibrationItemType.DifferentialGap);
            }

            // 低差壓校正
            if (this.Model.UUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATOR)
            {
                this.CalItemTypeList.Add(UncertaintyCalibrationItemType.IndicationErrorOfLow);
            }

            // 濕度類
            if (typeB600)
            {
                this.CalItemTypeList.Add(UncertaintyCalibrationItemType.IndicationErrorOfHumidity);
            }

            // 量測類型如果沒有計算量級，則不需顯示計算量級選項
            this.IsShowCalItemType = this.CalItemTypeList.Count > 1;

            // 選擇量級
            this.Model.CalItemType = this.CalItemTypeList.First();
        }

        public IDelegateCommand UnitTypeSelectionChangedCommand { get; private set; }

        /// <summary>
        /// Reads the type already stored in the model's unit info, so the flag follows the
        /// selection only after the binding has written it.
        /// </summary>
        public void UnitTypeSelectionChanged()
        {
            this.IsStaticUnit = this.Model.UncertaintyUnitInfo.Type == UnitType.StaticUnit;
        }
    }
}
