/*
 * Backs a dialog that creates or edits a MeasuringUncertainty record. In it the user picks an
 * instrument class and type, a configuration, graduation types, test solutions, reference devices
 * and multimeters, units, and a list of set points with uncertainty values. The constructor wires
 * the commands and title, then Initialize loads the settings and drives the selection cascade:
 * class, then type list, type, configuration lists, combo boxes and units. Older
 * TemperatureMeasuringUncertaintySettings are converted to DUTMeasuringUncertaintySettings when
 * needed. Device and solution lists are cached per class ID. OK writes the selections back onto
 * Uncertainty and closes the dialog only when MeasuringUncertaintyDAO.Save succeeds.
 */
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.Device.Base;
using Cal2.Core.Extensions;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.Uncertainty;
using Cal2.DomainModel.Conditions;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Core.Services;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Controls;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace Cal2.Wpf.Modules.UncertaintyCenter.ViewModels
{
    /// <summary>
    /// Holds the editing state for one record; the record and the working settings object
    /// tmuSettings are shared by the save path and the set point commands.
    /// </summary>
    public class NewMeasuringUncertaintyViewModel : ViewModel
    {
        public IDelegateCommand OKCommand { get; private set; }

        public IDelegateCommand CancelCommand { get; private set; }

        public IDelegateCommand UUTTypeSelectionChangedCommand { get; private set; }

        public IDelegateCommand UUTConfigurationSelectionChangedCommand { get; private set; }

        public IDelegateCommand AddSetPointCommand { get; private set; }

        public IDelegateCommand InsertSetPointCommand { get; private set; }

        public IDelegateCommand DeleteSetPointCommand { get; private set; }

        public IDelegateCommand OutputSignalTypeSelectionChangedCommand { get; private set; }

        /// <summary>
        /// Gates OKCommand: the record needs a non-empty Name, and tmuSettings must exist and pass
        /// IsValid. tmuSettings is null when the stored settings could not be converted, and then
        /// OK stays disabled.
        /// </summary>
        private bool CanSave
        {
            get
            {
                return Uncertainty != null && !string.IsNullOrEmpty(Uncertainty.Name)
                    && tmuSettings != null && tmuSettings.IsValid();
            }
        }

        public string Title { get; set; }

        /// <summary>
        /// Differs from Uncertainty.IsNew used in OK. This one is true when no record exists or its
        /// ID is empty, and it is passed to UUTProfileDAO.GetDifferentialUUTProfile when listing
        /// configurations.
        /// </summary>
        private bool IsNew
        {
            get { return _Uncertainty == null || string.IsNullOrEmpty(_Uncertainty.ID) ; }
        }

        private ObservableCollection<UUTClassification> _UUTClassTypeList;
        /// <summary>被校仪表类型分类清单。</summary>
        public ObservableCollection<UUTClassification> UUTClassTypeList
        {
            get { return _UUTClassTypeList; }
            set { this.SetPropertyValue(ref _UUTClassTypeList, value, () => UUTClassTypeList); }
        }


        /// <summary>
        /// Selected instrument class; changing it resets everything that depends on the class.
        /// </summary>
        private UUTClassification _SelectedUUTClassType;
        /// <summary>已选定的被校仪表类型分类。</summary>
        public UUTClassification SelectedUUTClassType
        {
            get { return _SelectedUUTClassType; }
            set
            {
                // When SetPropertyValue returns true, the type list is rebuilt for the new
                // ClassID, leaving out types for which IsLabDeviceTemperatureUUTType is true.
                // Through the UUTTypeList setter this also resets SelectedUUTType to the first
                // remaining type.
                if (SetPropertyValue(ref _SelectedUUTClassType, value, () => SelectedUUTClassType))
                    UUTTypeList = new ObservableCollection<UUTType>(UUTTypeHelper.GetUUTTypes(value.ClassID).Where(
                        t => t.IsLabDeviceTemperatureUUTType() == false));
            }
        }

        /// <summary>
        /// True only when the selected class ID equals 200; SaveUncertaintyCalibrationItem uses it
        /// to decide whether the saved settings object is rebuilt.
        /// </summary>
        private bool isTemperature
        {
            get { return SelectedUUTClassType.ClassID == 200; }
        }

        private ObservableCollection<UUTType> _UUTTypeList;
        /// <summary>被校仪表类型清单。</summary>
        public ObservableCollection<UUTType> UUTTypeList
        {
            get { return _UUTTypeList; }
            set
            {
                // Every new list selects its first element, or null when the list is empty. This
                // is why Initialize assigns the stored type only after it has assigned the class.
                if (SetPropertyValue(ref _UUTTypeList, value, () => UUTTypeList))
                    SelectedUUTType = UUTTypeList.FirstOrDefault();
            }
        }

        private UUTType _SelectedUUTType;
        /// <summary>已选定的被校仪表类型。</summary>
        public UUTType SelectedUUTType
        {
            get { return _SelectedUUTType; }
            set { SetPropertyValue(ref _SelectedUUTType, value, () => SelectedUUTType); }
        }

        private ObservableCollection<UUTConfiguration> _UUTConfigurationList;
        /// <summary>被校仪表标准配置清单。</summary>
        public ObservableCollection<UUTConfiguration> UUTConfigurationList
        {
            get { return _UUTConfigurationList; }
            set { SetPropertyValue(ref _UUTConfigurationList, value, () => UUTConfigurationList); }
        }

        private UUTConfiguration _SelectedUUTConfiguration;
        /// <summary>已选定的被校仪表标准配置。</summary>
        public UUTConfiguration SelectedUUTConfiguration
        {
            get { return _SelectedUUTConfiguration; }
            set 
            {
                // Only a real change updates IsShowCalItemType. When the new value or its
                // CalibrationItemList is null, the flag keeps its previous value.
                if (SetPropertyValue(ref _SelectedUUTConfiguration, value, () => SelectedUUTConfiguration))
                {
                    if (value != null && value.CalibrationItemList != null)
                    {
                        //关键项目（偏差、回差）使用校准器示值显示
                        if(value.CalibrationItemList.Any(t=>t.Code == "SetPointDeviation")
                            || value.CalibrationItemList.Any(t=>t.Code == "DifferentialGap"))
                            IsShowCalItemType =true;
                        else
                            IsShowCalItemType =false;
                    }
                }
            }
        }

        /// <summary>
        /// Replaced by SetPressureUnit, SetTemperaureUnit and OutputSignalTypeSelectionChanged with
        /// the signal types of transmitter-like instruments. Outside those branches it keeps
        /// whatever list was set last.
        /// </summary>
        private List<SignalType> _OutputSignalTypeList;
        /// <summary>输出信号类型清单。</summary>
        public List<SignalType> OutputSignalTypeList
        {
            get { return _OutputSignalTypeList; }
            set
            {
                SetPropertyValue(ref _OutputSignalTypeList, value, () => OutputSignalTypeList);
            }
        }

        private SignalType _SelectedOutputSignalType;
        /// <summary>已选定的输出信号类型。</summary>
        public SignalType SelectedOutputSignalType
        {
            get { return _SelectedOutputSignalType; }
            set { SetPropertyValue(ref _SelectedOutputSignalType, value, () => SelectedOutputSignalType); }
        }

        private ObservableCollection<string> _SetpointUnitList;
        /// <summary>设定点单位清单。</summary>
        public ObservableCollection<string> SetpointUnitList
        {
            get { return _SetpointUnitList; }
            set { SetPropertyValue(ref _SetpointUnitList, value, () => SetpointUnitList); }
        }

        private string _SetpointUnit;
        /// <summary>已选定的设定点单位。</summary>
        public string SetpointUnit
        {
            get { return _SetpointUnit; }
            set { SetPropertyValue(ref _SetpointUnit, value, () => SetpointUnit); }
        }


        /// <summary>
        /// Units offered for the uncertainty values. It is cleared and refilled whenever the output
        /// signal type or the instrument type changes.
        /// </summary>
        private ObservableCollection<string> _UnitList;
        /// <summary>单位清单。</summary>
        public ObservableCollection<string> UnitList
        {
            get { return _UnitList; }
            set { SetPropertyValue(ref _UnitList, value, () => UnitList); }
        }


        private ObservableCollection<string> _OperatorList;
        /// <summary>操作员清单。</summary>
        public ObservableCollection<string> OperatorList
        {
            get { return _OperatorList; }
            set { SetPropertyValue(ref _OperatorList, value, () => OperatorList); }
        }

        /// <summary>
        /// Unit applied to the uncertainty side of every calibration item by UpdateSetPointUnit
        /// during OK.
        /// </summary>
        private string _UncertaintyUnit;
        /// <summary>已选定的 不确定度单位。</summary>
        public string UncertaintyUnit
        {
            get { return _UncertaintyUnit; }
            set { SetPropertyValue(ref _UncertaintyUnit, value, () => UncertaintyUnit); }
        }

        /// <summary>
        /// Set by InitByDUTType from a fixed list of type IDs.
        /// </summary>
        private bool _IsOutputDUTType;
        /// <summary>是否带输出的变送器。</summary>
        public bool IsOutputDUTType
        {
            get { return _IsOutputDUTType; }
            set { SetPropertyValue(ref _IsOutputDUTType, value, () => IsOutputDUTType); }
        }

        /// <summary>
        /// Set by InitByDUTType from a second fixed list of type IDs. A type ID in neither list
        /// leaves both flags false.
        /// </summary>
        private bool _IsSwitchDUTType;
        /// <summary>是否开关型的变送器。</summary>
        public bool IsSwitchDUTType
        {
            get { return _IsSwitchDUTType; }
            set { SetPropertyValue(ref _IsSwitchDUTType, value, () => IsSwitchDUTType); }
        }

        /// <summary>
        /// True only for a new record; an existing record opens with EditEnable false.
        /// </summary>
        private bool _EditEnable;
        /// <summary>能否编辑。</summary>
        public bool EditEnable
        {
            get { return _EditEnable; }
            set { SetPropertyValue(ref _EditEnable, value, () => EditEnable); }
        }

        private bool _IsShowGraduationType;
        /// <summary>
        /// True only when the selected type has sub types and is a thermocouple (IsTC) or T_RTD;
        /// set in UUTTypeSelectionChanged.
        /// </summary>
        public bool IsShowGraduationType
        {
            get { return _IsShowGraduationType; }
            set { SetPropertyValue(ref _IsShowGraduationType, value, () => IsShowGraduationType); }
        }

        private ObservableCollection<UUTType> _GraduationTypeList;
        /// <summary>分度体制类型列表。</summary>
        public ObservableCollection<UUTType> GraduationTypeList
        {
            get { return _GraduationTypeList; }
            set { SetPropertyValue(ref _GraduationTypeList, value, () => GraduationTypeList); }
        }


        private MultiSelectComboBoxViewModel _GraduationTypeComboBoxViewModel;
        public MultiSelectComboBoxViewModel GraduationTypeComboBoxViewModel
        {
            get { return _GraduationTypeComboBoxViewModel; }
            set { SetPropertyValue(ref _GraduationTypeComboBoxViewModel, value, () => GraduationTypeComboBoxViewModel); }
        }


        /// <summary>
        /// Keyed by class ID and filled the first time a type of that class is selected. Entries
        /// are only ever added, so each class is queried once per dialog instance.
        /// </summary>
        private Dictionary<int, ObservableCollection<NewTestSolution>> _CacheTestSolutions;
        /// <summary>缓存的校准解决方案。</summary>
        public Dictionary<int, ObservableCollection<NewTestSolution>> CacheTestSolutions
        {
            get { return _CacheTestSolutions; }
            set { SetPropertyValue(ref _CacheTestSolutions, value, () => CacheTestSolutions); }
        }


        private MultiSelectComboBoxViewModel _TestSolutionComboBoxViewModel;
        public MultiSelectComboBoxViewModel TestSolutionComboBoxViewModel
        {
            get { return _TestSolutionComboBoxViewModel; }
            set { SetPropertyValue(ref _TestSolutionComboBoxViewModel, value, () => TestSolutionComboBoxViewModel); }
        }


        /// <summary>
        /// Gets entries only for class IDs 100 and 200. For any other class no entry exists, and
        /// the reference combo box keeps its previous contents.
        /// </summary>
        private Dictionary<int, ObservableCollection<LabDeviceView>> _CacheReferences;
        /// <summary>缓存的标准装置。</summary>
        public Dictionary<int, ObservableCollection<LabDeviceView>> CacheReferences
        {
            get { return _CacheReferences; }
            set { SetPropertyValue(ref _CacheReferences, value, () => CacheReferences); }
        }


        private MultiSelectComboBoxViewModel _LabDeviceComboBoxViewModel;
        public MultiSelectComboBoxViewModel LabDeviceComboBoxViewModel
        {
            get { return _LabDeviceComboBoxViewModel; }
            set { SetPropertyValue(ref _LabDeviceComboBoxViewModel, value, () => LabDeviceComboBoxViewModel); }
        }

        /// <summary>
        /// Filled per class with the same set of device types for every class, but stored under
        /// each class ID separately.
        /// </summary>
        private Dictionary<int, ObservableCollection<LabDeviceView>> _CacheMultimeters;
        /// <summary>缓存的高精度测量设备。</summary>
        public Dictionary<int, ObservableCollection<LabDeviceView>> CacheMultimeters
        {
            get { return _CacheMultimeters; }
            set { SetPropertyValue(ref _CacheMultimeters, value, () => CacheMultimeters); }
        }

        private MultiSelectComboBoxViewModel _MultimeterComboBoxViewModel;
        public MultiSelectComboBoxViewModel MultimeterComboBoxViewModel
        {
            get { return _MultimeterComboBoxViewModel; }
            set { SetPropertyValue(ref _MultimeterComboBoxViewModel, value, () => MultimeterComboBoxViewModel); }
        }

        private MeasuringUncertainty _Uncertainty;
        public MeasuringUncertainty Uncertainty
        {
            get { return _Uncertainty; }
            set { SetPropertyValue(ref _Uncertainty, value, () => Uncertainty); }
        }

        /// <summary>
        /// Working settings edited by the dialog. It is either the record's own
        /// DUTMeasuringUncertaintySettings, or a converted copy of older
        /// TemperatureMeasuringUncertaintySettings, or null when neither applies.
        /// </summary>
        private DUTMeasuringUncertaintySettings tmuSettings;

        /// <summary>
        /// The IndicationError item of tmuSettings; it is the only calibration item this dialog
        /// reads set points from.
        /// </summary>
        private DUTMeasuringUncertaintyCalibrationItem _IndicatorUCalItem;
        /// <summary>示值偏差的不确定度。</summary>
        public DUTMeasuringUncertaintyCalibrationItem IndicatorUCalItem
        {
            get { return _IndicatorUCalItem; }
            set { SetPropertyValue(ref _IndicatorUCalItem, value, () => IndicatorUCalItem); }
        }

        private ObservableCollection<DUTMeasuringUncertaintySetPoint> _Points;
        public ObservableCollection<DUTMeasuringUncertaintySetPoint> Points
        {
            get { return _Points; }
            set
            {
                // Replacing the collection renumbers its points at once.
                if (SetPropertyValue(ref _Points, value, () => Points))
                    RefreshSetPointsSequenceNumber();
            }
        }

        private DUTMeasuringUncertaintySetPoint _SelectedSetPoint;
        public DUTMeasuringUncertaintySetPoint SelectedSetPoint
        {
            get { return _SelectedSetPoint; }
            set { SetPropertyValue(ref _SelectedSetPoint, value, () => SelectedSetPoint); }
        }

        #region 校准项目类型

        private ObservableCollection<UncertaintyCalibrationItemType> _CalItemTypeList;
        /// <summary>校准项目类型清单。</summary>
        public ObservableCollection<UncertaintyCalibrationItemType> CalItemTypeList
        {
            get { return _CalItemTypeList; }
            set
            {
                SetPropertyValue(ref _CalItemTypeList, value, () => CalItemTypeList);
            }
        }


        private bool _IsShowCalItemType;
        /// <summary>是否显示校准项目类型。</summary>
        public bool IsShowCalItemType
        {
            get { return _IsShowCalItemType; }
            set { SetPropertyValue(ref _IsShowCalItemType, value, () => IsShowCalItemType); }
        }
        #endregion

        /// <summary>
        /// Class ID for which the three device and solution combo boxes were last built; 0 means
        /// they have not been built yet. Example: opening with a class 100 type builds them with
        /// the record's stored IDs and sets this field to 100. Switching to a class 200 type
        /// rebuilds them with nothing selected. Switching back to class 100 also starts empty,
        /// because the field is no longer 0.
        /// </summary>
        private int _MatchingArgsClassID = 0;

        public NewMeasuringUncertaintyViewModel(MeasuringUncertainty uncertainty)
        {
            // OK stays disabled until CanSave holds. Insert and Delete need a selected set point,
            // so their handlers can rely on SelectedSetPoint being non-null.
            OKCommand = new DelegateCommand(OK, () => CanSave);
            CancelCommand = new DelegateCommand(Cancel);
            UUTTypeSelectionChangedCommand = new DelegateCommand(UUTTypeSelectionChanged);
            UUTConfigurationSelectionChangedCommand = new DelegateCommand(UUTConfigurationSelectionChanged);
            AddSetPointCommand = new DelegateCommand(AddSetPoint);
            InsertSetPointCommand = new DelegateCommand(InsertSetPoint, () => SelectedSetPoint != null);
            DeleteSetPointCommand = new DelegateCommand(DeleteSetPoint, () => SelectedSetPoint != null);
            OutputSignalTypeSelectionChangedCommand = new DelegateCommand(OutputSignalTypeSelectionChanged);
            // A null argument means a new record; the title key is chosen here, and Initialize
            // then creates the record itself.
            if (uncertainty == null)
            {
                Title = LanguageHelper.Instance.GetString("MODULE_SETTINGS_UNCERTAINTY_NEW");
            }
            else
            {
                Title = LanguageHelper.Instance.GetString("MODULE_SETTINGS_UNCERTAINTY_EDIT");
            }

            Uncertainty = uncertainty;
            Initialize();
        }

        private void Initialize()
        {
            // Both lists must exist before UnitsInitialization runs, because it clears and refills
            // them.
            UnitList = new ObservableCollection<string>();
            SetpointUnitList = new ObservableCollection<string>();

            CalItemTypeList = new ObservableCollection<UncertaintyCalibrationItemType>(UncertaintyCalibrationItemType.GetItems());
            OperatorList = new ObservableCollection<string>(UserHelper.Operators);

            // A new record starts disabled and takes the first operator, or null when there are no
            // operators.
            if (Uncertainty == null)
            {
                EditEnable = true;
                Uncertainty = new MeasuringUncertainty() { IsEnable = false };
                Uncertainty.Operator = OperatorList.FirstOrDefault();
            }
            else
            {
                EditEnable = false;
                //如果Operator不在操作员列表中，则要加到该列表中
                if (!string.IsNullOrEmpty(Uncertainty.Operator) && !OperatorList.Contains(Uncertainty.Operator))
                    OperatorList.Add(Uncertainty.Operator);
            }

            // A record without settings gets the default set, which holds only the IndicationError
            // item.
            if (Uncertainty.UncertaintySettings == null)
                Uncertainty.UncertaintySettings = InitializeUncertaintySettings();
            //先尝试将不确定度设置按当前格式转换
            tmuSettings = Uncertainty.UncertaintySettings as DUTMeasuringUncertaintySettings;
            //如果失败，则再尝试用老格式转换到当前格式
            if (tmuSettings != null)
                InitializeUncertaintyCalItems();
            else
            {
                tmuSettings = CompatibleUncertaintySettingsData
                    (Uncertainty.UncertaintySettings as TemperatureMeasuringUncertaintySettings);
                InitializeUncertaintyCalItems();
            }

            // Shows the indication item's set points and selects the first one when there is any.
            Points = IndicatorUCalItem.Points;
            if (Points != null && Points.Count > 0)
                SelectedSetPoint = Points[0];


            UUTClassTypeList = UUTTypeHelper.GetSupportUncertaintyUUTClassType();

            // Uses the stored class, else the first supported class. Either assignment rebuilds
            // UUTTypeList and preselects its first type.
            if (Uncertainty.CurrentUUTClassification != null)
                SelectedUUTClassType = Uncertainty.CurrentUUTClassification;
            else
                SelectedUUTClassType = this.UUTClassTypeList.FirstOrDefault();

            // The stored type must be applied after the class, or the class setter would overwrite
            // it with the first type in the list.
            if (Uncertainty.CurrentUUTType != null)
                SelectedUUTType = Uncertainty.CurrentUUTType;
            else
                SelectedUUTType = UUTTypeList[0];
            // Fills the unit lists for the chosen class once here. UUTTypeSelectionChanged runs
            // UnitsInitialization again at its end.
            UnitsInitialization();                       
            UUTTypeSelectionChanged();//需先执行主界面的UUT类型显示，否则出现开关型时，分度体制中拿不到自已的ID（只有1200）造成错误

            // Restores the stored configuration from the list that UUTTypeSelectionChanged just
            // built. The result is null when the ID is no longer in the filtered list.
            if (!string.IsNullOrEmpty(Uncertainty.UUTConfigurationID))
                SelectedUUTConfiguration = UUTConfigurationList.FirstOrDefault(t => t.ID == Uncertainty.UUTConfigurationID);
            UUTConfigurationSelectionChanged();

        }

        private DUTMeasuringUncertaintySettings InitializeUncertaintySettings()
        {
            // Default settings built from a single calibration item type.
            return new DUTMeasuringUncertaintySettings(
                new List<UncertaintyCalibrationItemType>()
                {//通用校准项目就是 示值偏差
                    UncertaintyCalibrationItemType.IndicationError
                }
            );
        }

        /// <summary>
        /// Picks the first calibration item of type IndicationError, or null if there is none. It
        /// does nothing when tmuSettings or its item list is null.
        /// </summary>
        private void InitializeUncertaintyCalItems()
        {
            //只读取示值偏差的数据
            if (tmuSettings != null && tmuSettings.CalibrationItems != null)
            {
                IndicatorUCalItem = tmuSettings.CalibrationItems.Where(t => t.CalibrationItemType == UncertaintyCalibrationItemType.IndicationError).FirstOrDefault();
                Points = IndicatorUCalItem.Points;
            }

        }

        /// <summary>
        /// Returns null when the record's settings are not TemperatureMeasuringUncertaintySettings,
        /// because the as cast then yields null, or when they have no CalibrationItems. Otherwise
        /// it returns what CompatibleSettings produces from a fresh default settings object.
        /// </summary>
        private DUTMeasuringUncertaintySettings CompatibleUncertaintySettingsData(TemperatureMeasuringUncertaintySettings settings)
        {
            if (settings != null && settings.CalibrationItems != null) {
                return settings.CompatibleSettings(InitializeUncertaintySettings());
            }
            return null;
        }

        /// <summary>
        /// Pushes the dialog's set point and uncertainty units into each calibration item, skipping
        /// null items and items whose IsValid returns false.
        /// </summary>
        private void UpdateSetPointUnit()
        {
            foreach (var item in tmuSettings.CalibrationItems)
            {
                if (item == null || !item.IsValid()) continue;
                item.SetUnit(SetpointUnit, UncertaintyUnit);
            }
        }

        /// <summary>
        /// Only for class 200 is the record's settings object replaced, with a new
        /// TemperatureMeasuringUncertaintySettings that takes the parsed set point unit and the
        /// items from tmuSettings. For other classes the record keeps the settings object it was
        /// loaded or initialized with.
        /// </summary>
        private void SaveUncertaintyCalibrationItem()
        {
            if (isTemperature)
            {
                Uncertainty.UncertaintySettings = new TemperatureMeasuringUncertaintySettings();
                var sett = Uncertainty.UncertaintySettings as TemperatureMeasuringUncertaintySettings;
                sett.SetPointUnit = Selbera.Domain.Unit.Parse(SetpointUnit);
                sett.SaveCalibrationItemSettings(tmuSettings);
            }
        }


        /// <summary>
        /// Copies the selections onto the record in order. Units must be applied before
        /// SaveUncertaintyCalibrationItem, so that the items handed on already carry them, and
        /// SetProfileData runs after the settings are final.
        /// </summary>
        private void OK()
        {
            Uncertainty.CurrentUUTType = SelectedUUTType;
            Uncertainty.CurrentUUTConfiguration = SelectedUUTConfiguration;

            // Each combo box yields its selected IDs as one string. These are the same strings
            // later fed back as selectedIDString when the boxes are rebuilt.
            Uncertainty.SubTypeIDList = GraduationTypeComboBoxViewModel.SelectedItemIDList;
            Uncertainty.UUTSubTypeText = GraduationTypeComboBoxViewModel.SelectedItemText;
            Uncertainty.TestSolutionIDList = TestSolutionComboBoxViewModel.SelectedItemIDList;
            Uncertainty.ReferenceIDList = LabDeviceComboBoxViewModel.SelectedItemIDList;
            Uncertainty.MultimeterIDList = MultimeterComboBoxViewModel.SelectedItemIDList;
            UpdateSetPointUnit();

            SaveUncertaintyCalibrationItem();

            Uncertainty.SetProfileData();

            // CreateDate is set only when the record reports itself as new; UpdateDate is set on
            // every save.
            if (Uncertainty.IsNew)
                Uncertainty.CreateDate = DateTime.Now;
            Uncertainty.UpdateDate = DateTime.Now;

            // When Save returns false the dialog stays open with all edits intact.
            if (MeasuringUncertaintyDAO.Save(Uncertainty))
                RaiseCloseRequest(true);
        }

        private void Cancel()
        {
            RaiseCloseRequest(false);
        }

        /// <summary>
        /// Runs on each instrument type change and once from Initialize. It refreshes graduation
        /// types, configurations, cached device and solution lists, the combo boxes, the type flags
        /// and the units.
        /// </summary>
        private void UUTTypeSelectionChanged()
        {
            if (SelectedUUTType == null) return;
            // The graduation combo box is rebuilt on every type change and always preselects the
            // record's stored SubTypeIDList.
            GraduationTypeList = SelectedUUTType.SubUUTTypeList;
            CreateGraduationTypeComboBoxViewModel(GraduationTypeList, Uncertainty.SubTypeIDList);
            IsShowGraduationType = GraduationTypeList != null && GraduationTypeList.Count > 0 && (SelectedUUTType.IsTC() || SelectedUUTType.UUTTypeID == UUTTypeConstant.T_RTD);
            // Configurations are fetched for the type, then narrowed to those whose ID
            // UUTConfigurationIDManager.IsMeasuringUncertaintyConfiguration accepts.
            UUTConfigurationList =new ObservableCollection<UUTConfiguration>(UUTProfileDAO.GetDifferentialUUTProfile(SelectedUUTType, IsNew));
            if (UUTConfigurationList != null && UUTConfigurationList.Count > 0)
            {
                UUTConfigurationList = new ObservableCollection<UUTConfiguration>(UUTConfigurationList.Where(t => UUTConfigurationIDManager.IsMeasuringUncertaintyConfiguration(t.ID)));
                if (UUTConfigurationList != null && UUTConfigurationList.Count > 0)
                {
                    // The default configuration comes from the industry standard setting for this
                    // type ID, falling back to the first configuration. Without any setting for
                    // the type, SelectedUUTConfiguration is left as it was.
                    var iss = GlobalParam.Instance.IndustryStandardSettings.FirstOrDefault(t => t.UUTTypeID == SelectedUUTType.UUTTypeID);
                    if (iss != null)
                    {
                        var cfg = UUTConfigurationList.FirstOrDefault(t => t.ID == iss.DefaultIndustryStandardID);
                        if (cfg != null)
                            SelectedUUTConfiguration = cfg;
                        else
                            SelectedUUTConfiguration = UUTConfigurationList.FirstOrDefault();
                    }
                }
            }

            if (_CacheTestSolutions == null)
                CacheTestSolutions = new Dictionary<int, ObservableCollection<NewTestSolution>>();
            // Test solutions are fetched once per class ID through GetEnableTestSolutions.
            if (!_CacheTestSolutions.ContainsKey(SelectedUUTType.ClassID))
            {
                _CacheTestSolutions.Add(SelectedUUTType.ClassID,
                    NewTestSolutionDAO.GetEnableTestSolutions(SelectedUUTType.ClassID, null));
            }

            if (CacheReferences == null)
                CacheReferences = new Dictionary<int, ObservableCollection<LabDeviceView>>();
            if (!CacheReferences.ContainsKey(SelectedUUTType.ClassID))
            {
                // Class 100 gets digital pressure gauges, pressure calibrators and piston gauges.
                // Class 200 gets temperature sensors and temperature gauges. No other class gets
                // reference devices.
                if (SelectedUUTType.ClassID == 100)
                    CacheReferences.Add(SelectedUUTType.ClassID, LabDeviceViewDAO.GetLabDeviceViews(new DeviceType[] { DeviceType.DigitalPressureGauge, DeviceType.PressureCalibrator, DeviceType.PistonGauge }));
                else if (SelectedUUTType.ClassID == 200)
                    CacheReferences.Add(SelectedUUTType.ClassID, LabDeviceViewDAO.GetLabDeviceViews(new DeviceType[] { DeviceType.TemperatureSensor, DeviceType.TemperatureGauge }));
            }

            if (CacheMultimeters == null)
                CacheMultimeters = new Dictionary<int, ObservableCollection<LabDeviceView>>();
            if (!CacheMultimeters.ContainsKey(SelectedUUTType.ClassID))
            {
                // Multimeters, multi-channel temperature collectors and process calibrators are
                // listed for whatever class is selected.
                CacheMultimeters.Add(SelectedUUTType.ClassID,
                    LabDeviceViewDAO.GetLabDeviceViews(new DeviceType[] { DeviceType.Multimeter, DeviceType.MultiChannelTemperatureCollector, DeviceType.ProcessCalibrator }));
            }

            // The combo boxes are rebuilt only when the class differs from the last one built.
            // Only the first build, while the field is still 0, restores the record's stored
            // selections; later builds pass an empty selection.
            if (_MatchingArgsClassID != SelectedUUTType.ClassID)
            {
                if (_CacheTestSolutions.ContainsKey(SelectedUUTType.ClassID))
                    CreateTestSolutionComboBoxViewModel(_CacheTestSolutions[SelectedUUTType.ClassID], _MatchingArgsClassID == 0 ? Uncertainty.TestSolutionIDList : "");
                if (CacheReferences.ContainsKey(SelectedUUTType.ClassID))
                    CreateLabDeviceComboBoxViewModel(CacheReferences[SelectedUUTType.ClassID], _MatchingArgsClassID == 0 ? Uncertainty.ReferenceIDList : "");
                if (CacheMultimeters.ContainsKey(SelectedUUTType.ClassID))
                    CreateMultimeterComboBoxViewModel(CacheMultimeters[SelectedUUTType.ClassID], _MatchingArgsClassID == 0 ? Uncertainty.MultimeterIDList : "");
                _MatchingArgsClassID = SelectedUUTType.ClassID;
            }

            // The type flags and units depend on the newly selected type, so they are refreshed
            // last.
            InitByDUTType();

            UnitsInitialization();
        }

        private void UUTConfigurationSelectionChanged()
        {
        }

        /// <summary>
        /// Sets the two flags from fixed lists of UUTTypeID values. No ID appears in both lists, so
        /// at most one flag is true.
        /// </summary>
        private void InitByDUTType()
        {
            var lst = new List<int>
            {
                100300,
                100600,
                220010,
                200400,
                400020,
                330030
            };
            IsOutputDUTType = lst.Any(t => t == SelectedUUTType.UUTTypeID);
            lst = new List<int>
            {
                100105,
                100400,
                220020,
                220000,
                210010,
                210020,
                210040,
                210060,
                400030
            };
            IsSwitchDUTType = lst.Any(t => t == SelectedUUTType.UUTTypeID);
        }

        /// <summary>
        /// Class 200 uses temperature units. Class 100 and every other class fall back to pressure
        /// units.
        /// </summary>
        private void UnitsInitialization()
        {
            if (SelectedUUTClassType.ClassID == 100)
                SetPressureUnit();
            else if (SelectedUUTClassType.ClassID == 200)
                SetTemperaureUnit();
            else
                SetPressureUnit();
        }

        /// <summary>
        /// Builds set point and uncertainty units for pressure. It prefers the units stored on the
        /// first set point when they appear in the lists, and otherwise takes the first list entry.
        /// </summary>
        private void SetPressureUnit()
        {
            SetpointUnitList.Clear();
            Unit.GetPressureUnits().All(t =>
            {
                SetpointUnitList.Add(t.Name);
                return true;
            });
            // The set point unit keeps the first point's Unit when it is a known pressure unit;
            // otherwise it becomes the first pressure unit.
            if (Points != null && Points.Count > 0 && SetpointUnitList.Contains(Points.FirstOrDefault().Unit))
                SetpointUnit = Points.FirstOrDefault().Unit;
            else
                SetpointUnit = SetpointUnitList.FirstOrDefault();

            // Both are reset so that the empty check further down can tell whether the electric
            // branch chose a unit.
            SelectedOutputSignalType = null;
            UncertaintyUnit = string.Empty;
            // For pressure transmitters and sensors the uncertainty is given in electric units
            // with output ElectricSignal. Example: if the first point's EUnit is not among the
            // electric unit names, UncertaintyUnit becomes the first electric unit, and the output
            // is still ElectricSignal.
            if (SelectedUUTType.UUTTypeID == UUTTypeConstant.P_TRANSMITTER
                || SelectedUUTType.UUTTypeID == UUTTypeConstant.P_SENSOR)
            {
                UnitList.Clear();
                OutputSignalTypeList = SignalType.GetGeneralPressureTransmitterSignalTypes();
                ElectricSignalUnit.GetUnits().All(t =>
                {
                    UnitList.Add(t.Name);
                    return true;
                });
                if (Points != null && Points.Count > 0 && UnitList.Contains(Points.FirstOrDefault().EUnit))
                {
                    UncertaintyUnit = Points.FirstOrDefault().EUnit;
                    SelectedOutputSignalType = SignalType.ElectricSignal;
                }
                else
                {
                    SelectedOutputSignalType = SignalType.ElectricSignal;
                    UncertaintyUnit = UnitList.FirstOrDefault();
                }

            }
            // Runs for every other type, and for transmitters whose electric branch left
            // UncertaintyUnit empty. It switches the lists to pressure units and the output to
            // Pressure.
            if (string.IsNullOrEmpty(UncertaintyUnit))
            {
                UnitList.Clear();
                Unit.GetPressureUnits().All(t =>
                {
                    UnitList.Add(t.Name);
                    return true;
                });
                if (Points != null && Points.Count > 0 && UnitList.Contains(Points.FirstOrDefault().EUnit))
                    UncertaintyUnit = Points.FirstOrDefault().EUnit;
                else
                    UncertaintyUnit = UnitList.FirstOrDefault();

                SelectedOutputSignalType = SignalType.Pressure;
            }
        }

        /// <summary>
        /// Temperature counterpart of SetPressureUnit. T_TRANSMITTER uses electric units, and all
        /// other types use temperature units with output Temperature.
        /// </summary>
        private void SetTemperaureUnit()
        {
            SetpointUnitList.Clear();
            Unit.GetTemperatureUnits().All(t =>
            {
                SetpointUnitList.Add(t.Name);
                return true;
            });
            // The set point unit keeps the first point's Unit when it is a known temperature unit,
            // otherwise the first temperature unit.
            if (Points != null && Points.Count > 0 && SetpointUnitList.Contains(Points.FirstOrDefault().Unit))
                SetpointUnit = Points.FirstOrDefault().Unit;
            else
                SetpointUnit = SetpointUnitList.FirstOrDefault();

            SelectedOutputSignalType = null;
            UncertaintyUnit = string.Empty;
            if (SelectedUUTType.UUTTypeID == UUTTypeConstant.T_TRANSMITTER)
            {
                UnitList.Clear();
                OutputSignalTypeList = SignalType.GetGeneralTemperatureTransmitterSignalTypes();
                ElectricSignalUnit.GetUnits().All(t =>
                {
                    UnitList.Add(t.Name);
                    return true;
                });
                if (Points != null && Points.Count > 0 && UnitList.Contains(Points.FirstOrDefault().EUnit))
                {
                    UncertaintyUnit = Points.FirstOrDefault().EUnit;
                    SelectedOutputSignalType = SignalType.ElectricSignal;
                }
                else
                {
                    SelectedOutputSignalType = SignalType.ElectricSignal;
                    UncertaintyUnit = UnitList.FirstOrDefault();
                }
            }
            // Reached for non-transmitter types, or when the transmitter branch produced no unit;
            // it falls back to temperature units.
            if (string.IsNullOrEmpty(UncertaintyUnit))
            {
                UnitList.Clear();
                Unit.GetTemperatureUnits().All(t =>
                {
                    UnitList.Add(t.Name);
                    return true;
                });
                if (Points != null && Points.Count > 0 && UnitList.Contains(Points.FirstOrDefault().EUnit))
                    UncertaintyUnit = Points.FirstOrDefault().EUnit;
                else
                    UncertaintyUnit = UnitList.FirstOrDefault();

                SelectedOutputSignalType = SignalType.Temperature;
            }
        }


        /// <summary>
        /// Rebuilds the uncertainty unit list for the newly chosen output signal, then always
        /// resets UncertaintyUnit to the first entry, discarding the previous choice.
        /// </summary>
        private void OutputSignalTypeSelectionChanged()
        {
            UnitList.Clear();
            if (SelectedOutputSignalType == SignalType.Pressure)
            {
                Unit.GetPressureUnits().All(t =>
                {
                    UnitList.Add(t.Name);
                    return true;
                });
            }
            else if (SelectedOutputSignalType == SignalType.Temperature)
            {
                Unit.GetTemperatureUnits().All(t =>
                {
                    UnitList.Add(t.Name);
                    return true;
                });
            }
            else if (SelectedOutputSignalType == SignalType.Humidity)
            {
                // Humidity offers the single unit "%RH".
                UnitList.Add("%RH");
            }
            else
            {
                // Any other signal is treated as electric. The signal list is refreshed for class
                // 200, 100 or 600, and electric units are offered. For any other class UnitList
                // stays empty and UncertaintyUnit becomes null.
                if (SelectedUUTClassType.ClassID == 200)
                {
                    OutputSignalTypeList = SignalType.GetGeneralTemperatureTransmitterSignalTypes();
                    ElectricSignalUnit.GetUnits().All(t =>
                    {
                        UnitList.Add(t.Name);
                        return true;
                    });
                }
                else if (SelectedUUTClassType.ClassID == 100)
                {
                    OutputSignalTypeList = SignalType.GetGeneralPressureTransmitterSignalTypes();
                    ElectricSignalUnit.GetUnits().All(t =>
                    {
                        UnitList.Add(t.Name);
                        return true;
                    });
                }
                else if (SelectedUUTClassType.ClassID == 600)
                {
                    OutputSignalTypeList = SignalType.GetHumidityTransmitterSignalTypes();
                    ElectricSignalUnit.GetUnits().All(t =>
                    {
                        UnitList.Add(t.Name);
                        return true;
                    });
                }
            }
            UncertaintyUnit = UnitList.FirstOrDefault();
        }

        /// <summary>
        /// Each entry is a tuple of ID string, display text and the item itself. UUTTypeID is
        /// converted with ToString, so the stored SubTypeIDList must hold the same text for a
        /// preselection to match.
        /// </summary>
        public void CreateGraduationTypeComboBoxViewModel(ObservableCollection<UUTType> tsList, string selectedIDString)
        {
            var ttsList = new List<Tuple<string, string, object>>();
            tsList.All(t =>
            {
                ttsList.Add(new Tuple<string, string, object>(t.UUTTypeID.ToString(), t.Name, t));
                return true;
            }
            );
            GraduationTypeComboBoxViewModel = new MultiSelectComboBoxViewModel(ttsList, selectedIDString);
        }

        /// <summary>
        /// Same tuple shape, using the solution's own string ID and Name.
        /// </summary>
        public void CreateTestSolutionComboBoxViewModel(ObservableCollection<NewTestSolution> tsList, string selectedIDString)
        {
            var ttsList = new List<Tuple<string, string, object>>();
            tsList.All(t =>
            {
                ttsList.Add(new Tuple<string, string, object>(t.ID, t.Name, t));
                return true;
            }
            );
            TestSolutionComboBoxViewModel =
                new MultiSelectComboBoxViewModel(ttsList, selectedIDString);
        }

        /// <summary>
        /// Devices are shown as name and device number joined by a slash, and keyed by DeviceID,
        /// which ReferenceIDList stores on OK.
        /// </summary>
        public void CreateLabDeviceComboBoxViewModel(ObservableCollection<LabDeviceView> references, string selectedIDString)
        {
            var ttsList = new List<Tuple<string, string, object>>();
            references.All(t =>
            {
                ttsList.Add(new Tuple<string, string, object>(t.DeviceID, string.Format("{0}/{1}", t.DeviceName, t.DeviceNo), t));
                return true;
            }
            );
            LabDeviceComboBoxViewModel =
                new MultiSelectComboBoxViewModel(ttsList, selectedIDString);
        }

        /// <summary>
        /// Same format as the reference devices; the selected IDs end up in MultimeterIDList on OK.
        /// </summary>
        public void CreateMultimeterComboBoxViewModel(ObservableCollection<LabDeviceView> multimeterList, string selectedIDString)
        {
            var ttsList = new List<Tuple<string, string, object>>();
            multimeterList.All(t =>
            {
                ttsList.Add(new Tuple<string, string, object>(t.DeviceID, string.Format("{0}/{1}", t.DeviceName, t.DeviceNo), t));
                return true;
            }
            );
            MultimeterComboBoxViewModel =
                new MultiSelectComboBoxViewModel(ttsList, selectedIDString);
        }


        /// <summary>
        /// Appends a point with zero set point and zero uncertainty, renumbers the list and selects
        /// the new last point. It does nothing while Points is null.
        /// </summary>
        private void AddSetPoint()
        {
            if (Points == null) return;
            Points.Add(new DUTMeasuringUncertaintySetPoint{SetPoint = 0,UncertaintyValue=0 });
            RefreshSetPointsSequenceNumber();
            SelectedSetPoint = Points.LastOrDefault();
        }

        /// <summary>
        /// Inserts a clone of the selected point at the selected index, so the copy lands before
        /// the original and becomes the selection. Example: A, B, C with B selected (index 1)
        /// becomes A, B', B, C with B' selected.
        /// </summary>
        private void InsertSetPoint()
        {
            int index = Points.IndexOf(SelectedSetPoint);
            var t = ObjectCloner.Clone(SelectedSetPoint);
            Points.Insert(index, t);
            RefreshSetPointsSequenceNumber();
            SelectedSetPoint = Points[index];
        }

        /// <summary>
        /// After removal the selection moves to the point that slid into the old index; if the last
        /// point was removed, it moves to the new last point. Example: deleting C from A, B, C
        /// gives index 2, which is not below count 2, so the index drops to 1 and B is selected.
        /// Deleting B instead selects C.
        /// </summary>
        private void DeleteSetPoint()
        {
            int index = Points.IndexOf(SelectedSetPoint);
            Points.Remove(SelectedSetPoint);
            if (Points.Count == 0)
            {
                SelectedSetPoint = null;
            }
            else
            {
                while (true)
                {
                    if (index == 0)
                    {
                        SelectedSetPoint = Points[0];
                        break;
                    }
                    else if (index < Points.Count)
                    {
                        SelectedSetPoint = Points[index];
                        break;
                    }
                    else
                        --index;
                    if (index < 0)
                        break;
                }
            }
            RefreshSetPointsSequenceNumber();
        }

        /// <summary>
        /// Called after every add, insert and delete, and whenever Points is replaced, so any
        /// sequence numbers set here follow the current order of the list.
        /// </summary>
        private void RefreshSetPointsSequenceNumber()
        {
            SequencingService.SetCollectionSequence(Points);
        }
    }
}
