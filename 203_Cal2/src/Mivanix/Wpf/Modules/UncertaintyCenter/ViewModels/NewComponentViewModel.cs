/*
 * Backs the dialog that creates or edits one uncertainty component and saves it through
 * UncertaintyComponentDAO. The parameterless constructor builds a new Type B component with
 * default values and a generated code. The other constructor takes an existing component and
 * re-selects its classification and data sources by ID from freshly loaded lists. Command handlers
 * then write the user's choices straight into Component: the evaluation type swaps the
 * ComponentDatas object, the data source and sensitivity choices rebuild parameter lists, and the
 * classification choice reloads the UUT types, data sources and units. OK checks the formulas and
 * that the code is unique, copies the chosen UUT type IDs, saves, and closes the dialog.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Selbera.Domain.Electricity;
using Selbera.ExpressionCal;
using Cal2.DataAccess.DataClass;


using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Controls;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;

using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
using Cal2.DomainModel.Uncertainty.Components;
using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
using Cal2.DomainModel.Uncertainty;
using Cal2.Core.Services;
using Cal2.Core.Extensions;
using Cal2.MetrologyBase;
using Expression = Selbera.ExpressionCal.Expression;

namespace Cal2.Wpf.Modules.UncertaintyCenter.ViewModels
{
    /// <summary>
    /// NonShared makes MEF build a new instance for each import, so each open dialog keeps its own
    /// Component and selections.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class NewComponentViewModel : ViewModel
    {
        #region MyRegion
        private string _Title;
        private bool _IsNew;
        /// <summary>
        /// The component being built or edited. Handlers such as SelectedTypeBDataSourceChanged,
        /// SensitivityTypeSelectionChanged and OK use it without a null check, so it must be set
        /// before any command runs.
        /// </summary>
        private UncertaintyComponent _Component;

        /// <summary>
        /// The evaluation types offered to the user. The edit constructor rebuilds the same three
        /// entries.
        /// </summary>
        private List<EvaluationTypeEnum> _ComponentEvaluationTypeList = new List<EvaluationTypeEnum>()
        {
            EvaluationTypeEnum.TypeA,EvaluationTypeEnum.TypeB,EvaluationTypeEnum.TypeCompound
        };

        /// <summary>
        /// The six distribution shapes offered, in list order; a new component starts at Normal.
        /// </summary>
        private List<DistributionTypeEnum> _DistributionTypeEnumList = new List<DistributionTypeEnum>()
        { 
            DistributionTypeEnum.Trapezium, DistributionTypeEnum.Uniform, DistributionTypeEnum.TwoPoint, DistributionTypeEnum.Triangular, DistributionTypeEnum.Arcsine, DistributionTypeEnum.Normal
        };

        /// <summary>
        /// True for new components (parameterless constructor and CopySet) and false in the edit
        /// constructor. This locks an existing component's evaluation type, and with it the
        /// concrete type of its ComponentDatas.
        /// </summary>
        private bool _IsEnabledChangedEvaluationType;

        /// <summary>
        /// The system data source for Type B data. SelectedTypeBDataSourceChanged uses it to build
        /// parameter "a", and it is set to null whenever the fixed-value option is active.
        /// </summary>
        private ComponentDataSourceBase _SelectedComponentDataSource;

        /// <summary>
        /// The data source for the sensitivity coefficient. SensitivityTypeSelectionChanged reads
        /// it to rebuild Component.Sensitivity.Parameters.
        /// </summary>
        private ComponentDataSourceBase _SelectedSensitivityDataSource;

        private SetPointRepeatabilityData _SelectedRepeatabilityData;

        /// <summary>
        /// Reloaded for the current UUT classification in UUTClassificationSelectionChanged. The
        /// edit constructor looks up the selected source in this list by ID so that the selection
        /// refers to an instance in the list.
        /// </summary>
        private List<ComponentDataSourceBase> _ComponentDataSourceList;

        private List<ComponentDataSourceBase> _SensitivityComponentDataSourceList;

        private List<UUTClassification> _UUTClassificationList;

        /// <summary>
        /// Null until UUTClassificationSelectionChanged builds it from the component's
        /// classification.
        /// </summary>
        private ObservableCollection<string> _UnitList;

        private ObservableCollection<TypeBDataSource> _TypeBDataSourceList = new ObservableCollection<TypeBDataSource>()
        {
            TypeBDataSource.FixedValue, 
            TypeBDataSource.SystemValue
        };

        /// <summary>
        /// Starts at FixedValue, which matches a new TypeBComponentData whose parameters are
        /// cleared.
        /// </summary>
        private TypeBDataSource _SelectedTypeBDataSource = TypeBDataSource.FixedValue;

        private ObservableCollection<SensitivityType> _SensitivityTypes = new ObservableCollection<SensitivityType>()
        {
            SensitivityType.FixedValue, 
            SensitivityType.SystemValue
        };

        private SensitivityType _SelectedSensitivityType = SensitivityType.FixedValue;

        /// <summary>
        /// Mirrors whether Component.Sensitivity.Type is FixedValue. It is recomputed in both
        /// constructors and in SensitivityTypeSelectionChanged, not in a setter.
        /// </summary>
        private bool _IsFixedSensitivityType;

        private ObservableCollection<UnitType> _UnitTypes = new ObservableCollection<UnitType>()
        {
            UnitType.StaticUnit, 
            UnitType.DynamicUnit
        };

        private ObservableCollection<DynamicUnitType> _DynamicUnitTypes = new ObservableCollection<DynamicUnitType>()
        {
            DynamicUnitType.FromDUTMeasureRange, DynamicUnitType.FromDUTOutputRange, DynamicUnitType.FromREFMeasureRange
        };

        /// <summary>
        /// Mirrors whether Component.UncertaintyUnitInfo.Type is StaticUnit.
        /// UnitTypeSelectionChanged keeps it in step.
        /// </summary>
        private bool _IsStaticUnit = true;

        public string Title
        {
            get { return _Title; }
            set
            {
                SetPropertyValue<string>(ref _Title, value, () => Title);
            }
        }

        public bool IsNew
        {
            get { return _IsNew; }
            set
            {
                SetPropertyValue<bool>(ref _IsNew, value, () => IsNew);
            }
        }

        public UncertaintyComponent Component
        {
            get { return _Component; }
            set
            {
                SetPropertyValue<UncertaintyComponent>(ref _Component, value, () => Component);
            }
        }

        public List<EvaluationTypeEnum> ComponentEvaluationTypeList
        {
            get { return _ComponentEvaluationTypeList; }
            set
            {
                SetPropertyValue<List<EvaluationTypeEnum>>(ref _ComponentEvaluationTypeList, value, () => ComponentEvaluationTypeList);
            }
        }

        public bool IsEnabledChangedEvaluationType
        {
            get { return _IsEnabledChangedEvaluationType; }
            set
            {
                SetPropertyValue<bool>(ref _IsEnabledChangedEvaluationType, value, () => IsEnabledChangedEvaluationType);
            }
        }

        public ComponentDataSourceBase SelectedComponentDataSource
        {
            get { return _SelectedComponentDataSource; }
            set
            {
                SetPropertyValue<ComponentDataSourceBase>(ref _SelectedComponentDataSource, value, () => SelectedComponentDataSource);
            }
        }

        public ComponentDataSourceBase SelectedSensitivityDataSource
        {
            get { return _SelectedSensitivityDataSource; }
            set
            {
                SetPropertyValue<ComponentDataSourceBase>(ref _SelectedSensitivityDataSource, value, () => SelectedSensitivityDataSource);
            }
        }

        public SetPointRepeatabilityData SelectedRepeatabilityData
        {
            get { return _SelectedRepeatabilityData; }
            set
            {
                SetPropertyValue<SetPointRepeatabilityData>(ref _SelectedRepeatabilityData, value, () => SelectedRepeatabilityData);
            }
        }

        public List<ComponentDataSourceBase> ComponentDataSourceList
        {
            get { return _ComponentDataSourceList; }
            set
            {
                SetPropertyValue<List<ComponentDataSourceBase>>(ref _ComponentDataSourceList, value, () => ComponentDataSourceList);
            }
        }

        public List<ComponentDataSourceBase> SensitivityComponentDataSourceList
        {
            get { return _SensitivityComponentDataSourceList; }
            set
            {
                SetPropertyValue<List<ComponentDataSourceBase>>(ref _SensitivityComponentDataSourceList, value, () => SensitivityComponentDataSourceList);
            }
        }

        public List<DistributionTypeEnum> DistributionTypeEnumList
        {
            get { return _DistributionTypeEnumList; }
            set
            {
                SetPropertyValue<List<DistributionTypeEnum>>(ref _DistributionTypeEnumList, value, () => DistributionTypeEnumList);
            }
        }
        public List<UUTClassification> UUTClassificationList
        {
            get { return _UUTClassificationList; }
            set
            {
                SetPropertyValue<List<UUTClassification>>(ref _UUTClassificationList, value, () => UUTClassificationList);
            }
        }

        public ObservableCollection<string> UnitList
        {
            get { return _UnitList; }
            set
            {
                SetPropertyValue<ObservableCollection<string>>(ref _UnitList, value, () => UnitList);
            }
        }

        public ObservableCollection<TypeBDataSource> TypeBDataSourceList
        {
            get { return _TypeBDataSourceList; }
            set
            {
                SetPropertyValue<ObservableCollection<TypeBDataSource>>(ref _TypeBDataSourceList, value, () => TypeBDataSourceList);
            }
        }

        public TypeBDataSource SelectedTypeBDataSource
        {
            get { return _SelectedTypeBDataSource; }
            set
            {
                SetPropertyValue<TypeBDataSource>(ref _SelectedTypeBDataSource, value, () => SelectedTypeBDataSource);
            }
        }

        public ObservableCollection<SensitivityType> SensitivityTypes
        {
            get { return _SensitivityTypes; }
            set
            {
                SetPropertyValue<ObservableCollection<SensitivityType>>(ref _SensitivityTypes, value, () => SensitivityTypes);
            }
        }

        public SensitivityType SelectedSensitivityType
        {
            get { return _SelectedSensitivityType; }
            set
            {
                SetPropertyValue<SensitivityType>(ref _SelectedSensitivityType, value, () => SelectedSensitivityType);
            }
        }

        public bool IsFixedSensitivityType
        {
            get { return _IsFixedSensitivityType; }
            set
            {
                SetPropertyValue<bool>(ref _IsFixedSensitivityType, value, () => IsFixedSensitivityType);
            }
        }

        public ObservableCollection<UnitType> UnitTypes
        {
            get { return _UnitTypes; }
            set
            {
                SetPropertyValue<ObservableCollection<UnitType>>(ref _UnitTypes, value, () => UnitTypes);
            }
        }

        public ObservableCollection<DynamicUnitType> DynamicUnitTypes
        {
            get { return _DynamicUnitTypes; }
            set
            {
                SetPropertyValue<ObservableCollection<DynamicUnitType>>(ref _DynamicUnitTypes, value, () => DynamicUnitTypes);
            }
        }

        public bool IsStaticUnit
        {
            get { return _IsStaticUnit; }
            set
            {
                SetPropertyValue<bool>(ref _IsStaticUnit, value, () => IsStaticUnit);
            }
        }

        /// <summary>
        /// Gates OKCommand. Saving needs a named component, edit mode rather than view mode, and
        /// IsCustom set, so a component with IsCustom false can be opened but not saved.
        /// </summary>
        public bool IsCanSave
        {
            get
            {
                return Component != null && !string.IsNullOrEmpty(Component.Name) && !IsView && Component.IsCustom;
            }
        }

        /// <summary>
        /// Holds the UUT types of the current classification, minus those for which
        /// IsLabDeviceTemperatureUUTType is true.
        /// </summary>
        private ObservableCollection<UUTType> _UUTTypeList;
        public ObservableCollection<UUTType> UUTTypeList
        {
            get { return _UUTTypeList; }
            set
            {
                SetPropertyValue<ObservableCollection<UUTType>>(ref _UUTTypeList, value, () => UUTTypeList);
            }
        }

        /// <summary>
        /// Replaced as a whole by CreateUUTTypeComboBoxViewModel. OK and QueryComponent read its
        /// SelectedItemIDList, so it must exist before either of them runs.
        /// </summary>
        private MultiSelectComboBoxViewModel _UUTTypeComboBoxViewModel;
        public MultiSelectComboBoxViewModel UUTTypeComboBoxViewModel
        {
            get { return _UUTTypeComboBoxViewModel; }
            set
            {
                SetPropertyValue<MultiSelectComboBoxViewModel>(ref _UUTTypeComboBoxViewModel, value, () => UUTTypeComboBoxViewModel);
            }
        }

        /// <summary>
        /// View-only mode: it turns IsCanSave off and is passed on to the sub-component query
        /// dialog.
        /// </summary>
        private bool _IsView = false;

        public bool IsView
        {
            get { return _IsView; }
            set
            {
                SetPropertyValue<bool>(ref _IsView, value, () => IsView);
            }
        }

        #region Commands

        /// <summary>
        /// Enabled only while IsCanSave holds, through the predicate given in InitializeCommands.
        /// </summary>
        public IDelegateCommand OKCommand { get; private set; }

        public IDelegateCommand CancelCommand { get; private set; }

        public IDelegateCommand EvaluationTypeSelectionChangedCommand { get; private set; }
        public IDelegateCommand UUTClassificationSelectionChangedCommand { get; private set; }
        public IDelegateCommand AddParameterCommand { get; private set; }

        public IDelegateCommand RemoveParameterCommand { get; private set; }

        public IDelegateCommand AddSensitivityParameterCommand { get; private set; }

        public IDelegateCommand RemoveSensitivityParameterCommand { get; private set; }

        public IDelegateCommand CheckCustomFormulaCommand { get; private set; }

        public IDelegateCommand SelectedTypeBDataSourceChangedCommand { get; private set; }

        public IDelegateCommand EditRepeatabilityDataCommand { get; private set; }

        public IDelegateCommand QueryComponentCommand { get; private set; }
        public IDelegateCommand SensitivityTypeSelectionChangedCommand { get; private set; }

        public IDelegateCommand UnitTypeSelectionChangedCommand { get; private set; }

        public IDelegateCommand EditComponentCommand { get; private set; }

        public IDelegateCommand RemoveComponentCommand { get; private set; }

        public IDelegateCommand DoubleEditComponentCommand { get; private set; }

        #endregion

        #endregion

        #region Constructors
        /// <summary>
        /// Loads the classification and data source lists first, because InitializeComponent takes
        /// the first entry of each for the new component's defaults; commands are created last.
        /// </summary>
        public NewComponentViewModel()
        {
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_UNCERTAINTYCENTER_COMPONENT_NEWCOMPONENT");
            IsEnabledChangedEvaluationType = true;
            ComponentDataSourceList = ComponentDataSourceBase.GetAllComponentDataSources();
            SensitivityComponentDataSourceList = ComponentDataSourceBase.GetSensitivityAllComponentDataSources();
            UUTClassificationList = UUTTypeHelper.GetSupportUncertaintyUUTClassType().ToList();
            InitializeComponent();
            InitializeCommands();
        }

        /// <summary>
        /// Edit path. The option lists and defaults are assigned to the backing fields directly, so
        /// no change notifications fire for them before the component is loaded.
        /// </summary>
        public NewComponentViewModel(UncertaintyComponent component, bool isView = false)
        {
            // Instances built with new receive their visualizer from the caller afterwards;
            // EditComponent copies its own visualizer in right after construction.
            _uiVisualizer = null;

            _ComponentEvaluationTypeList = new List<EvaluationTypeEnum>()
            {
                EvaluationTypeEnum.TypeA,EvaluationTypeEnum.TypeB,EvaluationTypeEnum.TypeCompound
            };

            _DistributionTypeEnumList = new List<DistributionTypeEnum>()
            { 
             DistributionTypeEnum.Trapezium, DistributionTypeEnum.Uniform, DistributionTypeEnum.TwoPoint, DistributionTypeEnum.Triangular,DistributionTypeEnum.Arcsine,DistributionTypeEnum.Normal
            };
            _TypeBDataSourceList = new ObservableCollection<TypeBDataSource>()
            {
                TypeBDataSource.FixedValue, 
                TypeBDataSource.SystemValue
            };

            _SelectedTypeBDataSource = TypeBDataSource.FixedValue;
            _SensitivityTypes = new ObservableCollection<SensitivityType>()
            {
                SensitivityType.FixedValue, 
                SensitivityType.SystemValue
            };

            _SelectedSensitivityType = SensitivityType.FixedValue;
            _UnitTypes = new ObservableCollection<UnitType>()
            {
                UnitType.StaticUnit, 
                UnitType.DynamicUnit
            };

            _DynamicUnitTypes = new ObservableCollection<DynamicUnitType>()
            {
                  DynamicUnitType.FromDUTMeasureRange, DynamicUnitType.FromDUTOutputRange,DynamicUnitType.FromREFMeasureRange
            };

            _IsStaticUnit = true;
            _IsView = false;

            // Assigned after the field reset so that the caller's view flag is the one that
            // sticks, with a notification raised.
            IsView = isView;

            Title = LanguageHelper.Instance.GetString("LANG_MODULE_UNCERTAINTYCENTER_COMPONENT_EDITCOMPONENT");
 
            // An existing component keeps its evaluation type, since changing it would replace
            // ComponentDatas.
            IsEnabledChangedEvaluationType = false;

            ComponentDataSourceList = ComponentDataSourceBase.GetAllComponentDataSources();
            SensitivityComponentDataSourceList = ComponentDataSourceBase.GetSensitivityAllComponentDataSources();
            UUTClassificationList = UUTTypeHelper.GetSupportUncertaintyUUTClassType().ToList();
            Component = component;
            // Swaps the stored classification for the instance in the fresh list with the same
            // ClassID, so selection bindings find it by reference. The result is null when no
            // class matches.
            Component.UUTClassificationType = UUTClassificationList.FirstOrDefault(t => t.ClassID == Component.UUTClassificationType.ClassID);
            // For Type B data the UI state is rebuilt from IsFixedValue: a fixed value clears both
            // the data source and the parameters, and a system value re-selects the source of its
            // system parameter.
            if (Component.ComponentDatas is TypeBComponentData)
            {
                SelectedTypeBDataSource = (Component.ComponentDatas as TypeBComponentData).IsFixedValue ? TypeBDataSource.FixedValue : TypeBDataSource.SystemValue;
                if ((Component.ComponentDatas as TypeBComponentData).IsFixedValue)
                {
                    SelectedComponentDataSource = null;
                    (Component.ComponentDatas as TypeBComponentData).Parameters = null;
                }
                else
                {
                    //注册事件
                    (Component.ComponentDatas as TypeBComponentData).Parameters.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler((Component.ComponentDatas as TypeBComponentData).SetCollectionSequence);
                    // SystemParameter may be null, and then no source is selected.
                    SelectedComponentDataSource = (Component.ComponentDatas as TypeBComponentData).SystemParameter?.DataSource;

                    //将Data选中
                    if (SelectedComponentDataSource != null)
                        SelectedComponentDataSource = ComponentDataSourceList.FirstOrDefault(t => t.ID == SelectedComponentDataSource.ID);
                }
            }

            // Only non-fixed sensitivities restore a data source. Any type other than FixedValue
            // shows as SystemValue in the selector.
            if (Component.Sensitivity.Type != SensitivityType.FixedValue)
            {
                SelectedSensitivityDataSource = Component.Sensitivity.SystemParameter?.DataSource;
                SelectedSensitivityType = Component.Sensitivity.Type == SensitivityType.FixedValue ? SensitivityType.FixedValue : SensitivityType.SystemValue;
                //将Data选中
                if (SelectedSensitivityDataSource != null)
                    SelectedSensitivityDataSource = SensitivityComponentDataSourceList.FirstOrDefault(t => t.ID == SelectedSensitivityDataSource.ID);
            }

            // Renumbers the stored sub-components so that their sequence values follow the
            // collection order.
            if (component.ComponentDatas is TypeCompoundComponentData)
            {
                SequencingService.SetCollectionSequence((Component.ComponentDatas as TypeCompoundComponentData).SubComponents);
            }
            // Reloads the UUT types, data sources and units for the matched classification. It
            // also creates a combo with nothing selected, which the next step replaces when saved
            // IDs exist.
            UUTClassificationSelectionChanged();

            if (!string.IsNullOrEmpty(Component.UUTTypeIDList))
            {
                // Rebuilds the combo so that the component's saved UUT type IDs appear selected.
                CreateUUTTypeComboBoxViewModel(UUTTypeList, string.Join(",", Component.UUTTypeIDList));
            }

            IsFixedSensitivityType = Component.Sensitivity.Type == SensitivityType.FixedValue;
            IsStaticUnit = Component.UncertaintyUnitInfo.Type == UnitType.StaticUnit;
            // Keeps the sensitivity parameters renumbered on change. The handler is tied to this
            // collection instance, which SensitivityTypeSelectionChanged later replaces.
            Component.Sensitivity.Parameters.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(Component.Sensitivity.SetCollectionSequence);
            InitializeCommands();
        }

        /// <summary>
        /// Both constructors call this last. Each call creates fresh command objects, and OK's
        /// can-execute predicate reads IsCanSave each time it is queried.
        /// </summary>
        public void InitializeCommands()
        {
            OKCommand = new DelegateCommand(OK, () => IsCanSave);
            CancelCommand = new DelegateCommand(Cancel);
            EvaluationTypeSelectionChangedCommand = new DelegateCommand(EvaluationTypeSelectionChanged);
            AddParameterCommand = new DelegateCommand(AddParameter);
            RemoveParameterCommand = new DelegateCommand(RemoveParameter);
            AddSensitivityParameterCommand = new DelegateCommand(AddSensitivityParameter);
            RemoveSensitivityParameterCommand = new DelegateCommand(RemoveSensitivityParameter);
            // The string parameter picks which formula to test; see CheckCustomFormula.
            CheckCustomFormulaCommand = new DelegateCommand<string>(CheckCustomFormula);
            UUTClassificationSelectionChangedCommand = new DelegateCommand(UUTClassificationSelectionChanged);
            SelectedTypeBDataSourceChangedCommand = new DelegateCommand(SelectedTypeBDataSourceChanged);
            EditRepeatabilityDataCommand = new DelegateCommand(EditRepeatabilityData);
            SensitivityTypeSelectionChangedCommand = new DelegateCommand(SensitivityTypeSelectionChanged);
            UnitTypeSelectionChangedCommand = new DelegateCommand(UnitTypeSelectionChanged);
            QueryComponentCommand = new DelegateCommand(QueryComponent);
            EditComponentCommand = new DelegateCommand(EditComponent);
            RemoveComponentCommand = new DelegateCommand(RemoveComponent);
            DoubleEditComponentCommand = new DelegateCommand(DoubleEditComponent);
        }

        /// <summary>
        /// Filled in by MEF when the instance is composed. It is needed by every handler that opens
        /// a dialog: AddParameter, QueryComponent and EditComponent.
        /// </summary>
        [Import]
        protected IUIVisualizer _uiVisualizer = null;

        #endregion

        #region Methods
        /// <summary>
        /// 初始化
        /// </summary>
        public void InitializeComponent()
        {
            Component = new UncertaintyComponent(EvaluationTypeEnum.TypeB);
            Component.DistributionType = DistributionTypeEnum.Normal;
            Component.UUTClassificationType = UUTClassificationList.FirstOrDefault();
            Component.Sensitivity = new SensitivityInfo()
            {
                Type = SensitivityType.FixedValue
            };

            IsFixedSensitivityType = Component.Sensitivity.Type == SensitivityType.FixedValue;
            IsStaticUnit = Component.UncertaintyUnitInfo.Type == UnitType.StaticUnit;

            SelectedComponentDataSource = ComponentDataSourceList.FirstOrDefault();
            SelectedSensitivityDataSource = SensitivityComponentDataSourceList.FirstOrDefault();

            InitializeComponentCode();
            UUTClassificationSelectionChanged();
        }

        /// <summary>
        /// Turns the loaded component into a new one: it restores the "new" title, unlocks the
        /// evaluation type, clears the ID and assigns a fresh code. With an empty ID, OK's
        /// duplicate check rejects any stored component that already has the same code.
        /// </summary>
        public void CopySet()
        {
            Title = LanguageHelper.Instance.GetString("LANG_MODULE_UNCERTAINTYCENTER_COMPONENT_NEWCOMPONENT");
            IsEnabledChangedEvaluationType = true;
            if (Component != null)
                Component.ID = string.Empty;
            InitializeComponentCode();
        }

        /// <summary>
        /// 初始化组件Code
        /// </summary>
        public void InitializeComponentCode()
        {
            if (Component != null)
            {
                // The code comes from the number of stored components, not from existing codes:
                // with 12 stored components the result is "C13". Uniqueness is not checked here;
                // OK rejects the code if CheckRepetitionCode finds it on a different component.
                int index = UncertaintyComponentDAO.GetData().Count();
                Component.Code = string.Format("C{0}", index + 1);
            }
        }

        /// <summary>
        /// OK
        /// </summary>
        public void OK()
        {
            // The Type B formula is checked only when more than one parameter exists. A single
            // system parameter needs no formula, and the cast assumes that a TypeB evaluation type
            // always carries TypeBComponentData.
            if (Component.EvaluationBaseType == EvaluationTypeEnum.TypeB)
            {
                if ((Component.ComponentDatas as TypeBComponentData).Parameters != null && (Component.ComponentDatas as TypeBComponentData).Parameters.Count > 1)
                {
                    if (!CheckComponentParametersFormula())
                    {
                        ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_UNCERTAINTYCENTER_COMPONENT_COMPONENTFORMULAERROR"));
                        return;
                    }
                }
            }

            // Sensitivity types are compared by ID here. The same rule applies: one parameter
            // skips the formula check.
            if (Component.Sensitivity.Type.ID == SensitivityType.SystemValue.ID)
            {
                if (Component.Sensitivity.Parameters != null && Component.Sensitivity.Parameters.Count > 1)
                {
                    if (!CheckSensitivityFormula())
                    {
                        ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_UNCERTAINTYCENTER_COMPONENT_SENSITIVITYFORMULAERROR"));
                        return;
                    }
                }
            }

            // A code is required before the duplicate check runs.
            if (string.IsNullOrEmpty(Component.Code))
            {
                ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_UNCERTAINTYCENTER_COMPONENT_COMPONENTNOISEMPTY"));
                return;
            }

            UncertaintyComponent isrepetition = UncertaintyComponentDAO.CheckRepetitionCode(Component.Code);
            // A component found with the same code passes only when it is the one being edited,
            // which means it has the same ID.
            if (isrepetition != null && isrepetition.ID != Component.ID)
            {
                ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_UNCERTAINTYCENTER_COMPONENT_COMPONENTNOISREPEAT"));
                return;
            }

            // The sensitivity is stored in text form next to the object before saving.
            Component.SensitivityToString = Component.Sensitivity.ToString();
            // Copies the combo's current selection into the component; nothing writes
            // UUTTypeIDList before this point.
            Component.UUTTypeIDList = UUTTypeComboBoxViewModel.SelectedItemIDList;
            UncertaintyComponentDAO.Save(Component);
            // A true result tells the opener that the component was saved.
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// Cancel
        /// </summary>
        public void Cancel()
        {
            // Only closes with a false result. Edits already written into Component by the
            // handlers are not rolled back here.
            RaiseCloseRequest(false);
        }

        /// <summary>
        /// 评估类型 变化了
        /// </summary>
        public void EvaluationTypeSelectionChanged()
        {
            // Each change creates fresh data for the new type, so anything entered under the
            // previous type is discarded.
            if (Component == null)
                return;

            if (Component.EvaluationBaseType == EvaluationTypeEnum.TypeA)
            {
                // Type A data starts out reading its values from the data itself (FromData).
                Component.ComponentDatas = new TypeAComponentData();
                (Component.ComponentDatas as TypeAComponentData).DataSource = TypeAComponentDataSource.FromData;
            }
            else if (Component.EvaluationBaseType == EvaluationTypeEnum.TypeB)
            {
                Component.ComponentDatas = new TypeBComponentData();
            }
            else if (Component.EvaluationBaseType == EvaluationTypeEnum.TypeCompound)
            {
                Component.ComponentDatas = new TypeCompoundComponentData();
            }
        }

        /// <summary>
        /// Keeps IsFixedValue in step with the selector. Switching to a fixed value clears both the
        /// source and the parameters.
        /// </summary>
        public void SelectedTypeBDataSourceChanged()
        {
            if (Component.EvaluationBaseType == EvaluationTypeEnum.TypeB)
            {
                (Component.ComponentDatas as TypeBComponentData).IsFixedValue = SelectedTypeBDataSource == TypeBDataSource.FixedValue;
                if ((Component.ComponentDatas as TypeBComponentData).IsFixedValue)
                {
                    SelectedComponentDataSource = null;
                    (Component.ComponentDatas as TypeBComponentData).Parameters = null;
                }

                // Runs only when a system source is selected. If SystemValue is chosen with no
                // source, the parameters stay as they were, which may be null after a fixed value.
                if (SelectedComponentDataSource != null)
                {
                    TypeBComponentData data = Component.ComponentDatas as TypeBComponentData;
                    data.Parameters = new ObservableCollection<ComponentCalParameter>();
                    // The system value always becomes the first parameter, with code "a" and
                    // IsSystem set, so formulas refer to it as a.
                    ComponentCalParameter parameter = new ComponentCalParameter()
                    {
                        DataSource = SelectedComponentDataSource,
                        Name = SelectedComponentDataSource.Name,
                        ResxName = SelectedComponentDataSource.ResxName,
                        Code = "a",
                        IsSystem = true
                    };

                    data.Parameters.Add(parameter);
                    if (SelectedComponentDataSource.Parameters != null && SelectedComponentDataSource.Parameters.Count > 0)
                    {
                        // The source's own extra parameters follow "a". With a source that defines
                        // parameter b, the list becomes a, b.
                        data.Parameters.AddRange(SelectedComponentDataSource.Parameters);
                    }
                    // The formula comes from the source, replacing any formula typed earlier.
                    data.CustomFormula = SelectedComponentDataSource.CustomFormula;
                }
            }
        }
        /// <summary>
        /// Runs on a classification change and from both constructors. The UUT type selection is
        /// reset to none each time.
        /// </summary>
        public void UUTClassificationSelectionChanged()
        {
            if (Component != null)
            {
                //获取任务类型表单种的被校表类型
                UUTTypeList = new ObservableCollection<UUTType>(UUTTypeHelper.GetUUTTypes(Component.UUTClassificationID).Where(t => !t.IsLabDeviceTemperatureUUTType()));
                CreateUUTTypeComboBoxViewModel(UUTTypeList, "");
                // Both data source lists are narrowed to the classification. Selections made
                // earlier may no longer be in the new lists.
                ComponentDataSourceList = ComponentDataSourceBase.GetAllComponentDataSourcesByUUTClassID(Component.UUTClassificationID);
                SensitivityComponentDataSourceList = ComponentDataSourceBase.GetSensitivityAllComponentDataSourcesByUUTClassID(Component.UUTClassificationID);

                //改变单位组件
                if (Component.UUTClassificationID == UUTClassificationConstant.PRESSURE_INSTRUMENTS)
                {
                    // Pressure instruments list the pressure unit values; temperature instruments
                    // list the temperature unit names.
                    UnitList = new ObservableCollection<string>(PressureUnit.GetPressureUnitValues().ToList());
                }
                else if (Component.UUTClassificationID == UUTClassificationConstant.TEMPERATURE_INSTRUMENTS)
                {
                    UnitList = new ObservableCollection<string>(Cal2.MetrologyBase.Unit.GetTemperatureUnits().Select(t => t.Name).ToList());
                }
                else if (Component.UUTClassificationID == UUTClassificationConstant.THERMOHYGROMETER_INSTRUMENTS)
                {
                    // Thermohygrometers get only °C and %RH and skip the electrical units added
                    // below.
                    UnitList = new ObservableCollection<string>(new List<string>() { TemperatureUnit.C.Display, HumidityUnit.RH.Display });
                }

                // For the other classifications handled above, the four electrical units follow
                // the physical units; a pressure list, for example, ends with mV, uV, mA and Ohm.
                if (Component.UUTClassificationID != UUTClassificationConstant.THERMOHYGROMETER_INSTRUMENTS)
                {
                    UnitList.Add(VoltageUnit.mV.Display);
                    UnitList.Add(VoltageUnit.uV.Display);
                    UnitList.Add(CurrentUnit.mA.Display);
                    UnitList.Add(ResistanceUnit.Ohm.Display);
                }

                //改变单位值
                if (Component.UncertaintyUnitInfo != null)
                {
                    //如果是静态单位，并且Unit值不存在，那么取单位列表第一个
                    //如果Unit值存在，那么下面有可能取列表第一个值

                    if (Component.UncertaintyUnitInfo.Type == UnitType.StaticUnit)
                    {
                        // An empty static unit takes the first unit in the list.
                        if (string.IsNullOrEmpty(Component.UncertaintyUnitInfo.StaticUnitString))
                        {
                            Component.UncertaintyUnitInfo.StaticUnitString = UnitList.FirstOrDefault();
                        }
                        else
                        {
                            // A stored unit is matched by its parsed value rather than its text,
                            // so the stored string is replaced by the list's spelling of the same
                            // unit. It becomes null when the new list has no equal unit.
                            Selbera.Domain.Unit unit = Selbera.Domain.Unit.Parse(Component.UncertaintyUnitInfo.StaticUnitString);
                            if (!unit.IsEmpty())
                            {
                                Component.UncertaintyUnitInfo.StaticUnitString = UnitList.FirstOrDefault(t => Selbera.Domain.Unit.Parse(t) == unit);
                            }
                            else
                            {
                                // Text that parses to an empty unit falls back to the first unit
                                // in the list.
                                Component.UncertaintyUnitInfo.StaticUnitString = UnitList.FirstOrDefault();
                            }
                        }
                    }
                    else
                    {
                        // Dynamic units also get the first list entry as their static fallback.
                        Component.UncertaintyUnitInfo.StaticUnitString = UnitList.FirstOrDefault();
                    }
                }
            }
        }

        /// <summary>
        /// 增加参数
        /// </summary>
        public void AddParameter()
        {
            if (Component == null)
                return;

            // Type A adds a set point through a dialog. Every other evaluation type takes the
            // branch that adds a Type B calculation parameter.
            if (Component.EvaluationBaseType == EvaluationTypeEnum.TypeA)
            {
                TypeAComponentData data = Component.ComponentDatas as TypeAComponentData;
                // The new set point starts at 0 and takes the component's test group, collection
                // time and decimal digits.
                SetPointRepeatabilityData t = new SetPointRepeatabilityData(0, "", data.TestGroup, data.CollectionTime, data.DecimalDigit);
                NewSetPointRepeatabilityDataViewModel viewModel = new NewSetPointRepeatabilityDataViewModel(t);
                bool? result = _uiVisualizer.ShowDialog("CalUI_NewSetPointRepeatabilityDataView", viewModel);
                if (result.HasValue && result.Value)
                {
                    data.SetPointDatas.Add(viewModel.SetPointData);
                    // After the add, the set points are sorted by value into a new collection and
                    // then renumbered, so their sequence follows the set point order.
                    data.SetPointDatas = new ObservableCollection<SetPointRepeatabilityData>(data.SetPointDatas.OrderBy(p => p.SetPoint));
                    SequencingService.SetCollectionSequence(data.SetPointDatas);
                }
            }
            else
            {
                (Component.ComponentDatas as TypeBComponentData).Parameters.Add(
                    new ComponentCalParameter()
                    {
                        DataSource = ComponentDataSourceList.FirstOrDefault()
                    }
                );
            }
        }

        /// <summary>
        /// 删除参数
        /// </summary>
        public void RemoveParameter()
        {
            if (Component == null)
                return;

            if ((Component.ComponentDatas as TypeBComponentData).Parameters.Count > 1)
            {
            }
        }

        /// <summary>
        /// 添加一个灵敏系数参数
        /// </summary>
        public void AddSensitivityParameter()
        {
            // The new sensitivity parameter defaults to the first entry of
            // ComponentDataSourceList.
            Component.Sensitivity.Parameters.Add(
                new ComponentCalParameter()
                {
                    DataSource = ComponentDataSourceList.FirstOrDefault()
                }
            );
        }

        /// <summary>
        /// 删除一个灵敏系数参数
        /// </summary>
        public void RemoveSensitivityParameter()
        {
            if (Component == null)
                return;

            if (Component.Sensitivity.Parameters.Count > 1)
            {
            }
        }

        /// <summary>
        /// 计算参数公式是否正确
        /// </summary>
        public bool CheckComponentParametersFormula()
        {
            // Returns false unless the data is Type B. With one parameter or fewer, no formula is
            // needed and the check passes.
            if (Component == null || !(Component.ComponentDatas is TypeBComponentData))
                return false;
            if (!((Component.ComponentDatas as TypeBComponentData).Parameters.Count > 1))
                return true;

            string formula = (Component.ComponentDatas as TypeBComponentData).CustomFormula;
            // More than one parameter requires a formula, so an empty one fails.
            if (string.IsNullOrEmpty(formula))
                return false;

            // Parse errors fail before any evaluation is tried.
            Expression exp = new Expression(formula);
            if (exp.HasErrors())
            {
                return false;
            }
            else
            {
                try
                {
                    // Each parameter code is bound to 1 and the formula is evaluated once. For
                    // example, parameters a and b with "a*b" evaluate to 1 and pass. Any exception
                    // is shown as a message and the check fails.
                    foreach (ComponentCalParameter p in (Component.ComponentDatas as TypeBComponentData).Parameters)
                    {
                        exp.Parameters.Add(p.Code, 1);
                    }

                    exp.Evaluate();
                    return true;
                }
                catch (System.Exception ex)
                {
                    ACalMessageBox.ShowError(ex.Message);
                    return false;
                }
            }
        }

        /// <summary>
        /// 计算灵敏系数参数公式是否正确
        /// </summary>
        public bool CheckSensitivityFormula()
        {
            // Same steps as the component check, but a fixed sensitivity passes at once and the
            // formula is not tested for emptiness first.
            if (Component == null)
                return false;
            if (Component.Sensitivity.Type == SensitivityType.FixedValue)
                return true;
            if (!(Component.Sensitivity.Parameters.Count > 1))
                return true;

            string formula = Component.Sensitivity.CustomFormula;
            Expression exp = new Expression(formula);
            if (exp.HasErrors())
            {
                return false;
            }
            else
            {
                try
                {
                    foreach (ComponentCalParameter p in Component.Sensitivity.Parameters)
                    {
                        exp.Parameters.Add(p.Code, 1);
                    }

                    exp.Evaluate();
                    return true;
                }
                catch (System.Exception ex)
                {
                    ACalMessageBox.ShowError(ex.Message);
                    return false;
                }
            }
        }

        /// <summary>
        /// The parameter is matched case-insensitively by substring. "COMPONENT" is tested first,
        /// and text that matches neither word shows no message at all.
        /// </summary>
        public void CheckCustomFormula(string type)
        {
            bool result = true;

            if (type.ToUpper().Contains("COMPONENT"))
                result = CheckComponentParametersFormula();
            else if (type.ToUpper().Contains("SENSITIVITY"))
                result = CheckSensitivityFormula();
            else
                return;

            // Reports the result to the user; the check methods themselves only show a message
            // when an exception occurs.
            if (result)
                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MODULE_UNCERTAINTYCENTER_COMPONENT_FORMULARIGHT"));
            else
                ACalMessageBox.ShowError(LanguageHelper.Instance.GetString("LANG_MODULE_UNCERTAINTYCENTER_COMPONENT_FORMULAERROR"));
        }

        public void SensitivityTypeSelectionChanged()
        {
            // The selector's value is written into the component first, so the flag and the
            // rebuild below see the new type.
            Component.Sensitivity.Type = SelectedSensitivityType;
            IsFixedSensitivityType = Component.Sensitivity.Type == SensitivityType.FixedValue;
            if (SelectedSensitivityDataSource != null)
            {
                // The sensitivity parameters are rebuilt from the selected source whenever one is
                // set, even if the type just became FixedValue. The system parameter takes code
                // "a".
                Component.Sensitivity.Parameters = new ObservableCollection<ComponentCalParameter>();
                var par = new ComponentCalParameter()
                {
                    DataSource = SelectedSensitivityDataSource,
                    Name = SelectedSensitivityDataSource.Name,
                    ResxName = SelectedSensitivityDataSource.ResxName,
                    Code = "a",
                    IsSystem = true
                };
                Component.Sensitivity.Parameters.Add(par);

                // The source's own parameters follow the system parameter "a", in the source's
                // order.
                if (SelectedSensitivityDataSource.Parameters != null && SelectedSensitivityDataSource.Parameters.Count > 0)
                {
                    Component.Sensitivity.Parameters.AddRange(SelectedSensitivityDataSource.Parameters);
                }

                // The sensitivity formula is replaced by the source's formula.
                Component.Sensitivity.CustomFormula = SelectedSensitivityDataSource.CustomFormula;
            }
        }

        public void UnitTypeSelectionChanged()
        {
            // Reads the type from the component rather than from a selection property; the unit
            // type selector is expected to write it directly.
            IsStaticUnit = Component.UncertaintyUnitInfo.Type == UnitType.StaticUnit;
        }

        public void EditRepeatabilityData()
        {
            if (Component == null || !(Component.ComponentDatas is TypeAComponentData))
                return;
        }

        /// <summary>
        /// 查询组件
        /// </summary>
        public void QueryComponent()
        {
            // Only compound components have sub-components to choose.
            if (Component.EvaluationBaseType != EvaluationTypeEnum.TypeCompound)
                return;

            // The query dialog receives the classification, the current sub-component IDs, the
            // selected UUT type IDs and the view flag.
            QueryComponentViewModel viewModel = new QueryComponentViewModel(Component.UUTClassificationID, (Component.ComponentDatas as TypeCompoundComponentData).SubComponents.Select(t => t.ID).ToList(), UUTTypeComboBoxViewModel.SelectedItemIDList, IsView);

            bool? result = _uiVisualizer.ShowDialog("CalUI_QueryComponentView", viewModel);
            if (result.HasValue && result.Value)
            {
                // On confirmation, the chosen components are renumbered and replace SubComponents
                // as a new collection.
                SequencingService.SetCollectionSequence(viewModel.SelectedComponentIDlList);
                (Component.ComponentDatas as TypeCompoundComponentData).SubComponents = new ObservableCollection<UncertaintyComponent>(viewModel.SelectedComponentIDlList);
            }
        }

        /// <summary>
        /// Opens the selected sub-component in a nested edit dialog and does nothing when none is
        /// selected.
        /// </summary>
        public void EditComponent()
        {
            if ((Component.ComponentDatas as TypeCompoundComponentData).SelectedComponent == null)
                return;

            //老组件
            UncertaintyComponent selectedComponent = UncertaintyComponentDAO.GetDataByID((Component.ComponentDatas as TypeCompoundComponentData).SelectedComponent.ID, !(Component.ComponentDatas as TypeCompoundComponentData).SelectedComponent.IsCustom);
            // The sub-component is reloaded by ID; the second argument is the negation of its
            // IsCustom flag.
            NewComponentViewModel viewModel = new NewComponentViewModel(selectedComponent);
            viewModel._uiVisualizer = _uiVisualizer;
            // The nested dialog's result is not used, and the sub-component in this list is not
            // reloaded afterwards.
            _uiVisualizer.ShowDialog("CalUI_NewComponentView", viewModel);
        }

        /// <summary>
        /// Removes a selected sub-component after the user confirms with Yes.
        /// </summary>
        public void RemoveComponent()
        {
            if ((Component.ComponentDatas as TypeCompoundComponentData).SelectedComponent == null)
                return;

            if ((Component.ComponentDatas as TypeCompoundComponentData).SubComponents.Contains((Component.ComponentDatas as TypeCompoundComponentData).SelectedComponent))
            {
                // Any answer other than Yes leaves the list unchanged.
                if (ACalMessageBox.ShowResxQuestion("LANG_MESSAGE_INFORMATION", "LANG_MODULE_CERTIFICATE_DELECTDATA") != MessageBoxResult.Yes)
                    return;

                (Component.ComponentDatas as TypeCompoundComponentData).SubComponents.Remove((Component.ComponentDatas as TypeCompoundComponentData).SelectedComponent);
                (Component.ComponentDatas as TypeCompoundComponentData).SubComponentIDList = new ObservableCollection<string>((Component.ComponentDatas as TypeCompoundComponentData).SubComponents.Select(t => t.ID));
            }
        }

        /// <summary>
        /// Lets a double-click do the same as the edit button.
        /// </summary>
        public void DoubleEditComponent()
        {
            EditComponent();
        }

        /// <summary>
        /// 创建UUT类型选择控件的数据源
        /// </summary>
        public void CreateUUTTypeComboBoxViewModel(ObservableCollection<UUTType> uutTypeList, string selectedIDString)
        {
            // Each UUT type becomes a tuple of its ID as text, its display text and the object
            // itself.
            List<Tuple<string, string, object>> ttsList = new List<Tuple<string, string, object>>();
            // All is used only to visit every element: the lambda always returns true, so no
            // element is skipped.
            uutTypeList.All(t =>
            {
                ttsList.Add(new Tuple<string, string, object>(t.UUTTypeID.ToString(), t.ToString(), t));
                return true;
            });

            // The selection string marks the pre-selected IDs; an empty string, as passed on a
            // classification change, selects nothing.
            UUTTypeComboBoxViewModel = new MultiSelectComboBoxViewModel(ttsList, selectedIDString);
        }
        #endregion
    }
}
