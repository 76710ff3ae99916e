/*
 * Edits the temperature calibration profile of one UUT. Up to three test items (indicator, switch,
 * thermal simulation) are each wrapped in a TemperatureCalibrationItemViewModel, and the UUT type
 * decides which of their tabs are visible, required or enabled. The constructor resolves the
 * profile, builds the item view models and then may seed the indicator's set points, either from
 * the SPRT fixed-point list or by auto-division. Commands add, insert, delete, reset or
 * auto-divide the set points of the item passed to them and renumber the points after each change.
 * Save parses every enabled item's set-point text, stamps the current unit, replaces the profile's
 * TestItems and then stores the indicator's auto-divide point profile through the DAO.
 */
using Cal2.Core.Services;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.CalibrationPoint.Temperatures;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Common;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.Modules.UUT.ViewModels.TemperatureFeature;
using Cal2.Windows.Interfaces;
using Cal2.Windows.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Selbera.Domain.Thermology;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.UUT.ViewModels.Profile
{
    /// <summary>
    /// The base class's Profile holds a TemperatureDUTCalibrationProfile. TestItemOfIndicator is
    /// used without null checks by most methods, so InitializeTestItemProfile must have run before
    /// any of them.
    /// </summary>
    public class TemperatureCalibrationProfileViewModel : CalibrationProfileBaseViewModel
    {
        /// <summary>
        /// 是否是新建策略
        /// </summary>
        bool IsNew = false;

        #region Properties

        #region Commands

        /// <summary>
        /// Each set-point command takes the tab's TemperatureCalibrationItemViewModel as its
        /// parameter. Add can execute only for a non-null, enabled item; Insert and Delete have no
        /// execute condition and instead return early when nothing is selected.
        /// </summary>
        public IDelegateCommand AddTestItemSetPointCommand { get; private set; }
        public IDelegateCommand InsertTestItemSetPointCommand { get; private set; }
        public IDelegateCommand DeleteTestItemSetPointCommand { get; private set; }

        /// <summary>
        /// Reset throws away the item's points and set-point config entries, then rebuilds them
        /// from the UUT's default profile. It can execute under the same rule as Add.
        /// </summary>
        public IDelegateCommand SetDefaultTestItemSetPointCommand { get; private set; }

        /// <summary>
        /// Both current-point commands cast the item's TestItem to
        /// ThermalSimulationCalibrationItem, so the parameter must wrap that item type.
        /// </summary>
        public IDelegateCommand AddTestItemCurrentSetPointCommand { get; private set; }
        public IDelegateCommand DeleteTestItemCurrentSetPointCommand { get; private set; }

        /// <summary>
        /// Opens the glass-liquid thermometer dialog and replaces the indicator's points with the
        /// chosen thermometer's calibration points.
        /// </summary>
        public IDelegateCommand QueryGlassLiquidThermometerCommand { get; private set; }
        /// <summary>
        /// Opening the menu only sets IsOpenAutoDivideSetPointMenu. The execute command regenerates
        /// the indicator's points directly, and the save-tools command copies the menu's
        /// auto-divide points into the indicator.
        /// </summary>
        public IDelegateCommand OpenAutoDivideIndicatorSetPointMenuCommand { get; private set; }

        public IDelegateCommand ExecuteAutoDevisionIndicatorSetPointCommand { get; private set; }

        public IDelegateCommand SaveAutoDividRangeToolsCommand { get; private set; }

        /// <summary>
        /// Recomputes IsHasHighAndLowType from the switch item's current points.
        /// </summary>
        public IDelegateCommand SwitchControlTypeChangedCommand { get; private set; }

        #endregion Commands

        /// <summary>
        /// InitializeTestItemProfile fills this with the indicator, switch and thermal simulation
        /// view models in that order, matching their indices 0, 1 and 2. Save walks it to rebuild
        /// the profile's TestItems.
        /// </summary>
        private ObservableCollection<TemperatureCalibrationItemViewModel> _TestItemViewModels;

        /// <summary>
        /// 设定点VM的集合
        /// </summary>
        public ObservableCollection<TemperatureCalibrationItemViewModel> TestItemViewModels
        {
            get { return _TestItemViewModels; }
            set
            {
                if (SetPropertyValue(ref _TestItemViewModels, value, () => TestItemViewModels))
                {
                }
            }
        }

        /// <summary>
        /// The indicator item is the target of auto-division, the glass-thermometer query, SPRT
        /// fixed-point seeding and the history point-profile lookup.
        /// </summary>
        private TemperatureCalibrationItemViewModel _TestItemOfIndicator;

        public TemperatureCalibrationItemViewModel TestItemOfIndicator
        {
            get { return _TestItemOfIndicator; }
            set
            {
                SetPropertyValue(ref _TestItemOfIndicator, value, () => TestItemOfIndicator);
            }
        }

        /// <summary>
        /// SwitchControlTypeChanged casts each of this item's points to
        /// TemperatureSwitchCalPointInfo.
        /// </summary>
        private TemperatureCalibrationItemViewModel _TestItemOfSwitch;

        public TemperatureCalibrationItemViewModel TestItemOfSwitch
        {
            get { return _TestItemOfSwitch; }
            set
            {
                SetPropertyValue(ref _TestItemOfSwitch, value, () => TestItemOfSwitch);
            }
        }

        /// <summary>
        /// Only this item's view model is passed to SynCurrentPoints during Save.
        /// </summary>
        private TemperatureCalibrationItemViewModel _TestItemOfThermalSimulation;

        public TemperatureCalibrationItemViewModel TestItemOfThermalSimulation
        {
            get { return _TestItemOfThermalSimulation; }
            set
            {
                SetPropertyValue(ref _TestItemOfThermalSimulation, value, () => TestItemOfThermalSimulation);
            }
        }

        /// <summary>
        /// True only when more than one test-item tab is visible; it is set together with
        /// TabItemHeight.
        /// </summary>
        private bool _IsShowTestItem;

        public bool IsShowTestItem
        {
            get { return _IsShowTestItem; }
            set { SetPropertyValue(ref _IsShowTestItem, value, () => IsShowTestItem); }
        }

        /// <summary>
        /// Either 30 or 0. It is 0 when at most one tab is visible, which collapses the tab strip.
        /// </summary>
        private int _TabItemHeight = 0;

        /// <summary>
        /// 设定点不是必选的可以隐藏TabItem
        /// </summary>
        public int TabItemHeight
        {
            get { return _TabItemHeight; }
            set { SetPropertyValue(ref _TabItemHeight, value, () => TabItemHeight); }
        }

        /// <summary>
        /// Holds one of the Index values 0 to 2 given to the item view models. It changes when an
        /// item is enabled or when UpdateSelectedTestItemPage finds the first visible, enabled
        /// item.
        /// </summary>
        private int _SelectedTestIndex;

        public int SelectedTestIndex
        {
            get { return _SelectedTestIndex; }
            set { SetPropertyValue(ref _SelectedTestIndex, value, () => SelectedTestIndex); }
        }

        /// <summary>
        /// Filled once in the constructor from TemperatureSwitchControlType.GetData().
        /// </summary>
        private List<TemperatureSwitchControlType> _SwitchControlTypeList;

        /// <summary>
        /// 开关控制条件list
        /// </summary>
        public List<TemperatureSwitchControlType> SwitchControlTypeList
        {
            get { return _SwitchControlTypeList; }
            set
            {
                SetPropertyValue(ref _SwitchControlTypeList, value, () => SwitchControlTypeList);
            }
        }

        #region AutomaticDivide

        /// <summary>
        /// This total and the positive and negative counts below are always passed together to
        /// AutoDevisionIndicatorSetPoint. The starting values are 3, 3 and 2.
        /// </summary>
        private int _NumbersOfIndicatorSetPoint = 3;

        /// <summary>
        /// 设置默认的自动划分的设定点个数
        /// </summary>
        public int NumbersOfIndicatorSetPoint
        {
            get { return _NumbersOfIndicatorSetPoint; }
            set { SetPropertyValue(ref _NumbersOfIndicatorSetPoint, value, () => NumbersOfIndicatorSetPoint); }
        }

        private int _PostiveNumbersOfIndicatorSetPoint = 3;

        /// <summary>
        /// 正温区设定点个数
        /// </summary>
        public int PostiveNumbersOfIndicatorSetPoint
        {
            get { return _PostiveNumbersOfIndicatorSetPoint; }
            set { SetPropertyValue(ref _PostiveNumbersOfIndicatorSetPoint, value, () => PostiveNumbersOfIndicatorSetPoint); }
        }

        private int _NegativeNumbersOfIndicatorSetPoint = 2;

        /// <summary>
        /// 负温区自动分配设定点个数
        /// </summary>
        public int NegativeNumbersOfIndicatorSetPoint
        {
            get { return _NegativeNumbersOfIndicatorSetPoint; }
            set { SetPropertyValue(ref _NegativeNumbersOfIndicatorSetPoint, value, () => NegativeNumbersOfIndicatorSetPoint); }
        }

        #endregion AutomaticDivide

        #region UUTProperties

        /// <summary>
        /// Starts as the UUT's InputSignalUnit. CreateTestItemProfile can overwrite the field
        /// directly with the display form of a default point's unit, which bypasses the property's
        /// change notification. Save writes this unit onto every point it keeps.
        /// </summary>
        private string _Unit;

        public string Unit
        {
            get { return _Unit; }
            set { SetPropertyValue(ref _Unit, value, () => Unit); }
        }

        /// <summary>
        /// Kept for the commands and for Save. Its UUTTypeID selects both the history point
        /// profiles and the DAO record.
        /// </summary>
        private DomainModel.UUT uut;

        private TemperatureRange _TemperatureMeasureRange;

        public TemperatureRange TemperatureMeasureRange
        {
            get { return _TemperatureMeasureRange; }
            set
            {
                // The constructor assigns this after InitializeTestItemProfile, so the indicator
                // exists and receives the range as its auto-divide range.
                SetPropertyValue(ref _TemperatureMeasureRange, value, () => TemperatureMeasureRange);
                // The null check covers assignments made before the indicator view model is built.
                if (TestItemOfIndicator != null) TestItemOfIndicator.AutoDividePointProfile.AutoDivideSetPointRange = value;
            }
        }

        /// <summary>
        /// When true, default points are copied whole rather than rebuilt, empty indicator points
        /// are seeded with fixed points, and Save renumbers the indicator's points.
        /// </summary>
        private bool _IsSPRT;

        public bool IsSPRT
        {
            get { return _IsSPRT; }
            set { SetPropertyValue(ref _IsSPRT, value, () => IsSPRT); }
        }

        private bool _IsJJG = false;

        public bool IsJJG
        {
            get { return _IsJJG; }
            set { SetPropertyValue(ref _IsJJG, value, () => IsJJG); }
        }

        /// <summary>
        /// Set only when the UUT's measure range is not empty; otherwise it keeps its false
        /// default.
        /// </summary>
        private bool _IsDoubleRange = false;

        /// <summary>
        /// 是双量程的
        /// </summary>
        public bool IsDoubleRange
        {
            get { return _IsDoubleRange; }
            set { SetPropertyValue(ref _IsDoubleRange, value, () => IsDoubleRange); }
        }

        private bool _IsShowGlassLiquidThermometer;

        public bool IsShowGlassLiquidThermometer
        {
            get { return _IsShowGlassLiquidThermometer; }
            // This setter raises the notification by name string, so the string must be kept in
            // step with the property name if it is renamed.
            set { SetPropertyValue(ref _IsShowGlassLiquidThermometer, value, "IsShowGlassLiquidThermometer"); }
        }

        /// <summary>
        /// Copied from the UUT's TemperatureProfile_IsShowSetDefaultSetPointButton. When the
        /// profile passed in is not a temperature profile, this flag also decides whether the
        /// constructor falls back to the default profile.
        /// </summary>
        private bool _IsShowSetDefaultSetPointButton = false;

        /// <summary>
        /// 是否显示默认设置按钮
        /// </summary>
        public bool IsShowSetDefaultSetPointButton
        {
            get { return _IsShowSetDefaultSetPointButton; }
            set { SetPropertyValue(ref _IsShowSetDefaultSetPointButton, value, () => IsShowSetDefaultSetPointButton); }
        }

        /// <summary>
        /// Copied from the UUT in the constructor. It is one of the conditions for auto-dividing
        /// empty indicator points on open.
        /// </summary>
        private bool _IsShowAutoDivideSetPointButton = false;

        /// <summary>
        /// 是否显示自动分配Button
        /// </summary>
        public bool IsShowAutoDivideSetPointButton
        {
            get { return _IsShowAutoDivideSetPointButton; }
            set { SetPropertyValue(ref _IsShowAutoDivideSetPointButton, value, () => IsShowAutoDivideSetPointButton); }
        }

        /// <summary>
        /// Save checks this first. While the menu is open, Save only applies the menu's points and
        /// does not close the view.
        /// </summary>
        private bool _IsOpenAutoDivideSetPointMenu = false;

        /// <summary>
        /// 是否打开自动划分设定点
        /// </summary>
        public bool IsOpenAutoDivideSetPointMenu
        {
            get { return _IsOpenAutoDivideSetPointMenu; }
            set { SetPropertyValue(ref _IsOpenAutoDivideSetPointMenu, value, () => IsOpenAutoDivideSetPointMenu); }
        }

        private bool _IsHasHighAndLowType = false;

        /// <summary>
        /// 有参考点且是上升下降的
        /// </summary>
        public bool IsHasHighAndLowType
        {
            get { return _IsHasHighAndLowType; }
            set { SetPropertyValue(ref _IsHasHighAndLowType, value, () => IsHasHighAndLowType); }
        }

        #endregion UUTProperties

        /// <summary>
        /// The import is satisfied through MEF composition, so the field stays null until the
        /// instance is composed. QueryGlassLiquidThermometer calls ShowDialog on it.
        /// </summary>
        [Import]
        protected IUIVisualizer _uiVisualizer = null;

        #endregion Properties

        /// <summary>
        /// The order of work matters here. Commands and UUT flags come first. The profile is
        /// resolved and IsNew is set before InitializeTestItemProfile, because that method disables
        /// every item of a new profile. The measure range is assigned only once the indicator
        /// exists.
        /// </summary>
        public TemperatureCalibrationProfileViewModel(DomainModel.UUT UUT, CalibrationProfileBase profile, bool isCanSave)
        {
            // The commands are created before any state is set up.
            InitializeProfileCommand();
            Unit = UUT.InputSignalUnit;

            this.uut = UUT;
            SwitchControlTypeList = TemperatureSwitchControlType.GetData();
            IsSPRT = uut.UUTTypeID == UUTTypeConstant.T_SPRT;
            IsShowGlassLiquidThermometer = uut.UUTTypeID == UUTTypeConstant.T_GLASS_LIQUID_THERMOMETER;
            IsShowSetDefaultSetPointButton = uut.TemperatureProfile_IsShowSetDefaultSetPointButton;
            IsShowAutoDivideSetPointButton = uut.TemperatureProfile_IsShowAutoDivideSetPointButton;
            // IsDoubleRange is read only from a non-empty range.
            if (!UUT.TemperatureMeasureRange.IsEmpty())
            {
                IsDoubleRange = UUT.TemperatureMeasureRange.IsDoubleRange();
            }
            this.ViewKey = "Cal2.Wpf.Modules.UUT.Views.Profile.TemperatureCalibrationProfileView";
            this.IsEnableSave = isCanSave;
            // The "as" cast yields null for a profile of any other type, and that is handled the
            // same way as no profile at all.
            TemperatureDUTCalibrationProfile p = profile as TemperatureDUTCalibrationProfile;

            //增加初始化配置
            if (p == null)
            {
                // The default profile is looked up only when the UUT shows the default button.
                // Otherwise p stays null.
                if (IsShowSetDefaultSetPointButton) p = TemperatureDUTCalibrationProfile.GetDefaultCalibrationProfile(UUT);
            }
            // 无测试项、无测试点情况
            if (p == null || p.TestItems == null || p.TestItems.Count == 0)
            {
                // An empty or item-less profile is replaced by a blank one and marked new.
                // Example: a default profile whose TestItems has Count 0 still ends up here.
                p = new TemperatureDUTCalibrationProfile();
                p.TestItems = new List<TemperatureCalibrationItem>();
                IsNew = true;
            }

            // Profile is assigned before the item view models are built from p.TestItems.
            Profile = p;
            InitializeTestItemProfile(p, UUT.CurrentUUTType);
            // Computes IsHasHighAndLowType from whatever switch points were loaded.
            SwitchControlTypeChanged();
            // The chained assignment sets the property first, which forwards the range to the
            // indicator's auto-divide profile, and then stores the same range on the profile.
            p.TemperatureMeasureRange = TemperatureMeasureRange = UUT.TemperatureMeasureRange;
            //若是SPRT 则直接去设定点配置列表读取策略
            if (IsSPRT && (TestItemOfIndicator.TestItem.Points == null || TestItemOfIndicator.TestItem.Points.Count == 0))
            {
                // SPRT fixed points are chosen by the UUT's LRType, HRType, calibration level ID
                // and Unit. An empty string is passed when the UUT has no calibration level.
                TestItemOfIndicator.TestItem.Points = new ObservableCollection<GeneralTemperatureTaskCalPointInfo>
                 (SPRTFixedCalPointInfo.GetSPRTFixedCalPoints(UUT.LRType, UUT.HRType, UUT.TemperatureCalibrationLevel != null ? UUT.TemperatureCalibrationLevel.LevelID : "", Unit));
            } //若是其他则判断设定点是否为空自动配置设定点
            else
            {
                //增加是否自动分配设定点个数的属性
                if (IsShowAutoDivideSetPointButton && TestItemOfIndicator.TestItem.IsEnable &&
                    (TestItemOfIndicator.TestItem.Points == null || TestItemOfIndicator.TestItem.Points.Count == 0)
                    && !IsSPRT)
                {
                    // Runs only when the auto-divide button is shown, the indicator is enabled and
                    // it has no points. Existing points are never overwritten on open.
                    ExecuteAutoDevisionIndicatorSetPoint();
                }

            }
        }

        #region InitCommands

        /// <summary>
        /// Called first in the constructor so that every command property is non-null before the
        /// view binds.
        /// </summary>
        private void InitializeProfileCommand()
        {
            // Add is the only set-point command here with an execute condition besides SetDefault.
            // The item must be non-null and its TestItem enabled.
            AddTestItemSetPointCommand = new DelegateCommand<TemperatureCalibrationItemViewModel>
              (AddTestItemSetPoint,
              item => item != null && item.TestItem.IsEnable);
            InsertTestItemSetPointCommand = new DelegateCommand<TemperatureCalibrationItemViewModel>(InsertTestItemSetPoint);
            DeleteTestItemSetPointCommand = new DelegateCommand<TemperatureCalibrationItemViewModel>(DeleteTestItemSetPoint);
            SetDefaultTestItemSetPointCommand = new DelegateCommand<TemperatureCalibrationItemViewModel>
                (SetDefaultTestItemSetPoint, item => item != null && item.TestItem.IsEnable);

            // The current-point commands get no execute condition and rely on being given a
            // thermal simulation item.
            AddTestItemCurrentSetPointCommand = new DelegateCommand<TemperatureCalibrationItemViewModel>(AddTestItemCurrentSetPoint);
            DeleteTestItemCurrentSetPointCommand = new DelegateCommand<TemperatureCalibrationItemViewModel>(DeleteTestItemCurrentSetPoint);

            QueryGlassLiquidThermometerCommand = new DelegateCommand(QueryGlassLiquidThermometer);
            OpenAutoDivideIndicatorSetPointMenuCommand = new DelegateCommand(OpenAutoDivideIndicatorSetPointMenu);
            ExecuteAutoDevisionIndicatorSetPointCommand = new DelegateCommand(ExecuteAutoDevisionIndicatorSetPoint);
            SaveAutoDividRangeToolsCommand = new DelegateCommand(SaveAutoDividRangeTools);
            SwitchControlTypeChangedCommand = new DelegateCommand(SwitchControlTypeChanged);
        }

        #endregion InitCommands

        /// <summary>
        /// Does nothing unless Profile is a TemperatureDUTCalibrationProfile. Otherwise it asks the
        /// indicator for history point profiles, passing the UUT type ID as an int.
        /// </summary>
        public override void GetCalibrationPointProfile()
        {
            if (!(Profile is TemperatureDUTCalibrationProfile)) return;
            HistoryCalPointProfiles = TestItemOfIndicator.GetCalibrationPointProfiles((int)uut.UUTTypeID);
        }

        /// <summary>
        /// Delegates entirely to the indicator item's view model.
        /// </summary>
        public override void InitPointProfileVM()
        {
            TestItemOfIndicator.InitPointProfileVM();
        }

        #region SetPoint Commands

        /// <summary>
        /// Appends one point and selects it. The first point is a new point at set point 0 in the
        /// current unit; any later point is a copy of the last one. Example: with points [A, B], a
        /// copy of B becomes point 3 and is selected.
        /// </summary>
        private void AddTestItemSetPoint(TemperatureCalibrationItemViewModel testItemVM)
        {
            // Returns when the item, its TestItem or its Points collection is null.
            if (!IsInitiaizedTestItemViewModel(testItemVM)) return;

            var lastPoint = testItemVM.TestItem.Points.LastOrDefault();
            GeneralTemperatureTaskCalPointInfo newPoint = null;
            //新开的第一个点复制到计量箱变每个值，否则按克隆的原则
            if (lastPoint == null)
            {
                newPoint = testItemVM.NewPoint(0, _Unit);
            }
            else
            {
                newPoint = lastPoint.NewCopy();
                // A copied SPRT fixed point is excluded from indexing and has its item name
                // blanked, so it is not carried over as the same named fixed point.
                if (newPoint is SPRTFixedCalPointInfo)
                {
                    newPoint.IsParticipateInIndexing = false;
                    (newPoint as SPRTFixedCalPointInfo).ItemName = "";
                }
            }
            testItemVM.TestItem.Points.Add(newPoint);
            // Sequence numbers are refreshed before the selection moves to the new point.
            RefreshCalPointsSequenceNumber(testItemVM);
            testItemVM.SelectedCalPoint = testItemVM.TestItem.Points.LastOrDefault();
        }

        /// <summary>
        /// Inserts a copy of the selected point at the selected point's index, so the copy comes
        /// before it. Example: with c selected in [a, b, c, d], the list becomes [a, b, c′, c, d]
        /// and c′ is selected.
        /// </summary>
        private void InsertTestItemSetPoint(TemperatureCalibrationItemViewModel testItemVM)
        {
            if (testItemVM == null || testItemVM.SelectedCalPoint == null) return;

            //找到当前选择点的索引
            var index = testItemVM.TestItem.Points.IndexOf(testItemVM.SelectedCalPoint);
            var newPoint = testItemVM.SelectedCalPoint.NewCopy();
            // The copy takes the view model's current unit rather than the source point's unit.
            newPoint.Unit = _Unit;
            testItemVM.TestItem.Points.Insert(index, newPoint);
            RefreshCalPointsSequenceNumber(testItemVM);
            testItemVM.SelectedCalPoint = testItemVM.TestItem.Points[index];
        }

        /// <summary>
        /// Removes the selected point and moves the selection to a neighbour. The point at the same
        /// index is chosen if one exists, otherwise the one before it. Example: deleting c at index
        /// 2 of [a, b, c] leaves two points, so the index drops to 1 and b is selected.
        /// </summary>
        private void DeleteTestItemSetPoint(TemperatureCalibrationItemViewModel testItemVM)
        {
            if (testItemVM == null || testItemVM.SelectedCalPoint == null) return;

            var index = testItemVM.TestItem.Points.IndexOf(testItemVM.SelectedCalPoint);
            // The point's entry in SetPointConfigDicts, keyed by its InnerID, is removed together
            // with the point.
            if (testItemVM.TestItem.SetPointConfigDicts.ContainsKey(testItemVM.SelectedCalPoint.InnerID))
                testItemVM.TestItem.SetPointConfigDicts.Remove(testItemVM.SelectedCalPoint.InnerID);
            testItemVM.TestItem.Points.Remove(testItemVM.SelectedCalPoint);
            if (testItemVM.TestItem.Points.Count == 0)
            {
                testItemVM.SelectedCalPoint = null;
            }
            else
            {
                do
                {
                    // With index 0 the new first point is selected; this case is only reached when
                    // at least one point remains.
                    if (index == 0)
                    {
                        testItemVM.SelectedCalPoint = testItemVM.TestItem.Points[0];
                        break;
                    }
                    if (index < testItemVM.TestItem.Points.Count)
                    {
                        testItemVM.SelectedCalPoint = testItemVM.TestItem.Points[index];
                        break;
                    }
                    index--;
                }
                while (index >= 0);
            }
            // Renumbering runs in both branches, including when the list is now empty.
            RefreshCalPointsSequenceNumber(testItemVM);
        }

        /// <summary>
        /// The existing collections are cleared before CreateTestItemProfile assigns new ones. If
        /// the default profile has no item of this type, the item ends up with no points.
        /// </summary>
        private void SetDefaultTestItemSetPoint(TemperatureCalibrationItemViewModel testItemVM)
        {
            testItemVM.TestItem.Points.Clear();
            testItemVM.TestItem.SetPointConfigDicts.Clear();
            CreateTestItemProfile(testItemVM, uut);
        }

        private void AddTestItemCurrentSetPoint(TemperatureCalibrationItemViewModel testItemVM)
        {
            // Each new current point is built from the same fixed constructor arguments; it is not
            // copied from an existing point.
            ThermalSimulationCurrentPointInfo newPoint = new ThermalSimulationCurrentPointInfo(1d * 1440, CurrentUnit.mA, 38);
            (testItemVM.TestItem as ThermalSimulationCalibrationItem).CurrentPoints.Add(newPoint);
            // Renumbers the current points and then raises each point's sequence-number
            // notification, matching what RefreshCalPointsSequenceNumber does for set points.
            SequencingService.SetCollectionSequence((testItemVM.TestItem as ThermalSimulationCalibrationItem).CurrentPoints);
            (testItemVM.TestItem as ThermalSimulationCalibrationItem).CurrentPoints.All(point =>
            {
                point.RaiseSequenceNumberPropertyChanged();
                return true;
            });
        }

        private void DeleteTestItemCurrentSetPoint(TemperatureCalibrationItemViewModel testItemVM)
        {
            // Removal happens only when the selected current point is actually in the collection.
            // The renumbering below runs either way.
            if ((testItemVM.TestItem as ThermalSimulationCalibrationItem).CurrentPoints.Contains((testItemVM.TestItem as ThermalSimulationCalibrationItem).SelectedCurrentCalPoint))
                (testItemVM.TestItem as ThermalSimulationCalibrationItem).CurrentPoints.Remove((testItemVM.TestItem as ThermalSimulationCalibrationItem).SelectedCurrentCalPoint);
            SequencingService.SetCollectionSequence((testItemVM.TestItem as ThermalSimulationCalibrationItem).CurrentPoints);
            (testItemVM.TestItem as ThermalSimulationCalibrationItem).CurrentPoints.All(point =>
            {
                point.RaiseSequenceNumberPropertyChanged();
                return true;
            });
        }

        #endregion SetPoint Commands

        /// <summary>
        /// 创建测试项
        /// </summary>
        private void CreateTestItemProfile(TemperatureCalibrationItemViewModel testItemVM, DomainModel.UUT uutInfo)
        {
            testItemVM.TestItem.Points = new ObservableCollection<GeneralTemperatureTaskCalPointInfo>();
            testItemVM.TestItem.SetPointConfigDicts = new Dictionary<string, List<string>>();

            //从配置文件里应该匹配出来的
            var profile = TemperatureDUTCalibrationProfile.GetDefaultCalibrationProfile(uutInfo);
            if (profile != null && profile.TestItems != null)
            {
                var item = profile.TestItems.FirstOrDefault(t => t.Type == testItemVM.TestItem.Type);
                if (item != null && item.Points != null && item.Points.Count > 0)
                {
                    foreach (var point in item.Points)
                    {
                        if (testItemVM.TestItem.Points.Count == 0)
                        {
                            // On the first point only, the view model's unit becomes the display
                            // form of that point's parsed unit, and every later point is built in
                            // this unit.
                            _Unit = Selbera.Domain.Thermology.TemperatureUnit.Parse(point.Unit).Display;
                        }
                        GeneralTemperatureTaskCalPointInfo newPoint;
                        // SPRT points are copied whole. Other points are rebuilt from their set
                        // point alone, using the item's NewPoint and the current unit.
                        if (IsSPRT)
                            newPoint = point.NewCopy();
                        else
                            newPoint = testItemVM.NewPoint(point.SetPoint, _Unit);
                        testItemVM.TestItem.Points.Add(newPoint);
                    }
                }
            }

            if (testItemVM.TestItem.Points.Count > 0)
            {
                // Points receives a new collection instance holding the same points, then these
                // are renumbered and the first one is selected.
                testItemVM.TestItem.Points = new ObservableCollection<GeneralTemperatureTaskCalPointInfo>(testItemVM.TestItem.Points);
                RefreshCalPointsSequenceNumber(testItemVM);
                testItemVM.SelectedCalPoint = testItemVM.TestItem.Points[0];
            }
        }

        #region GlassLiquidThermometer
        /// <summary>
        /// Acts only when the dialog returns true and the selected thermometer has a non-null
        /// Number. The indicator's points are replaced by the thermometer's calibration points,
        /// created in the display unit of the UUT's measure range.
        /// </summary>
        private void QueryGlassLiquidThermometer()
        {
            var vm = new GetDefaultGlassLiquidThermometerInfoViewModel(uut.UUTSubType);
            var uiRes = _uiVisualizer.ShowDialog("Cal2UI_Temperature_GetDefaultGlassLiquidThermometerInfoView", vm);
            if (uiRes != null && uiRes.GetValueOrDefault() && vm.SelectedThermometer.Number != null)
            {
                TestItemOfIndicator.TestItem.Points = new ObservableCollection<GeneralTemperatureTaskCalPointInfo>();
                #region 自动求涵盖
                // The auto-division result serves only as a gate: when it returns no points, the
                // indicator is left with the empty collection assigned just above.
                var points = TestItemOfIndicator.AutoDevisionIndicatorSetPoint(uut.TemperatureMeasureRange, NumbersOfIndicatorSetPoint, PostiveNumbersOfIndicatorSetPoint, NegativeNumbersOfIndicatorSetPoint);
                #endregion

                if (points.Count > 0)
                {
                    foreach (var sp in vm.SelectedThermometer.CalibrationPoints)
                    {
                        var point = TestItemOfIndicator.NewPoint(sp, uut.TemperatureMeasureRange.Unit.Display);
                        TestItemOfIndicator.TestItem.Points.Add(point);
                    }
                    if (TestItemOfIndicator.TestItem.Points.Count > 0)
                    {
                        // The points are rewrapped in a new collection, renumbered, and the last
                        // one is selected.
                        TestItemOfIndicator.TestItem.Points = new ObservableCollection<GeneralTemperatureTaskCalPointInfo>(TestItemOfIndicator.TestItem.Points);
                        RefreshCalPointsSequenceNumber(TestItemOfIndicator);
                        TestItemOfIndicator.SelectedCalPoint = TestItemOfIndicator.TestItem.Points.LastOrDefault();
                    }
                }
            }
        }
        #endregion

        #region AutomaticDivide
        /// <summary>
        /// Only opens the menu. The points change only when SaveAutoDividRangeTools runs.
        /// </summary>
        private void OpenAutoDivideIndicatorSetPointMenu()
        {
            IsOpenAutoDivideSetPointMenu = true;
        }

        /// <summary>
        /// Replaces the indicator's points with new points built from each auto-divide point's set
        /// point and unit, renumbers them, selects the last one and closes the menu. Save also
        /// calls this whenever the menu is open.
        /// </summary>
        private void SaveAutoDividRangeTools()
        {
            TestItemOfIndicator.TestItem.Points.Clear();
            foreach (var autoPoint in TestItemOfIndicator.AutoDividePointProfile.Points)
            {
                var point = TestItemOfIndicator.NewPoint(autoPoint.SetPoint, autoPoint.Unit);
                TestItemOfIndicator.TestItem.Points.Add(point);
            }
            RefreshCalPointsSequenceNumber(TestItemOfIndicator);
            TestItemOfIndicator.SelectedCalPoint = TestItemOfIndicator.TestItem.Points.LastOrDefault();
            IsOpenAutoDivideSetPointMenu = false;
        }

        /// <summary>
        /// 执行自动分配设定点
        /// </summary>
        private void ExecuteAutoDevisionIndicatorSetPoint()
        {
            TestItemOfIndicator.TestItem.Points = TestItemOfIndicator.AutoDevisionIndicatorSetPoint(TemperatureMeasureRange, NumbersOfIndicatorSetPoint, PostiveNumbersOfIndicatorSetPoint, NegativeNumbersOfIndicatorSetPoint);
        }
        #endregion

        #region Switch
        /// <summary>
        /// 切换开关类型时判断是否有参考点且是上升下降的
        /// </summary>
        private void SwitchControlTypeChanged()
        {
            // False when the switch item, its TestItem or its Points is null. Otherwise it is true
            // if any point's IsHighAndLowControlType is set, with each point cast to
            // TemperatureSwitchCalPointInfo.
            IsHasHighAndLowType = TestItemOfSwitch != null && TestItemOfSwitch.TestItem != null && TestItemOfSwitch.TestItem.Points != null && TestItemOfSwitch.TestItem.Points.Any(t => (t as TemperatureSwitchCalPointInfo).IsHighAndLowControlType);
        }
        #endregion

        #region Save and Cancel

        /// <summary>
        /// 保存
        /// </summary>
        public override void Save()
        {
            // With the menu open, Save only applies the menu's points and leaves the view open.
            // TestItems are not rebuilt in that case.
            if (IsOpenAutoDivideSetPointMenu)
            {
                SaveAutoDividRangeTools();
            }
            else
            {
                var p = Profile as TemperatureDUTCalibrationProfile;
                // TestItems is rebuilt from the enabled items only, so disabled items are dropped
                // from the saved profile. The new list replaces TestItems only after every check has
                // passed, so a check that returns early leaves the profile's items as they were.
                var testItems = new List<TemperatureCalibrationItem>();

                foreach (var tiVM in TestItemViewModels)
                {
                    if (tiVM.TestItem.IsEnable)
                    {
                        // The current points are copied onto every thermal simulation point before
                        // those points are parsed and kept.
                        if (tiVM.TestItem.Type == TemperatureCalibrationItemType.ThermalSimulation)
                        {
                            SynCurrentPoints(tiVM);
                        }
                        // 自动升级高温金属级固定点更新
                        if (IsSPRT && tiVM.TestItem.Type == TemperatureCalibrationItemType.Indicator)
                        {
                            // For SPRT UUTs the indicator's points are renumbered before they are
                            // saved.
                            SequencingService.SetCollectionSequence(tiVM.TestItem.Points);
                        }
                        foreach (var tp in tiVM.TestItem.Points)
                        {
                            Double point_d = double.NaN;
                            // BindingSetPoint holds the user's text. Any entry that does not parse
                            // shows an error naming that text and ends the whole save, including
                            // the DAO call at the end. double.TryParse without a provider uses the
                            // current culture.
                            if (!double.TryParse(tp.BindingSetPoint, out point_d))
                            {
                                ACalMessageBox.ShowError(string.Format(LanguageHelper.Instance.GetString("LANG_PROFILE_SETPOINTERROR"), tp.BindingSetPoint));
                                return;
                            }
                            // The parsed number and the view model's current unit are written onto
                            // the point, whatever unit it had before.
                            tp.SetPoint = point_d;
                            // 温度仪增加温度转换按钮保存时，单位自动变为设备当前的温度单位
                            tp.Unit = _Unit; 
                            if (tiVM.TestItem.Type == TemperatureCalibrationItemType.Switch)
                            {
                                // A switch point missing either action-recognition bound ends the
                                // save with no message. Points already processed keep the values
                                // and unit written above.
                                if ((tp as TemperatureSwitchCalPointInfo).ActionRecognizationLRV == null || (tp as TemperatureSwitchCalPointInfo).ActionRecognizationURV == null)
                                    return;
                            }
                        }
                        testItems.Add(tiVM.TestItem);
                    }
                }
                // Only enabled items reach this list, so disabled items disappear from the saved
                // profile.
                p.TestItems = testItems;
                this.RaiseCloseRequest(true);
            }
            // Runs after both branches, but not after an early return from a failed check.
            CalibrationPointProfileDAO.NewSaveForTemperature(TestItemOfIndicator.AutoDividePointProfile, uut.UUTTypeID);
        }

        /// <summary>
        /// 取消
        /// </summary>
        public override void Cancel()
        {
            this.RaiseCloseRequest(false);
        }

        #endregion Save and Cancel

        /// <summary>
        /// 初始化测试项Profile(保存时用于区分测试项)
        /// </summary>
        public void InitializeTestItemProfile(TemperatureDUTCalibrationProfile profile, UUTType uutType)
        {
            TestItemOfIndicator = new TemperatureCalibrationItemViewModel(profile.TestItems.FirstOrDefault(t => t != null && t.Type == TemperatureCalibrationItemType.Indicator) ?? new TemperatureIndicatorCalibrationItem(), 0);
            TestItemOfSwitch = new TemperatureCalibrationItemViewModel(profile.TestItems.FirstOrDefault(t => t != null && t.Type == TemperatureCalibrationItemType.Switch) ?? new TemperatureSwitchCalibrationItem(), 1);
            TestItemOfThermalSimulation = new TemperatureCalibrationItemViewModel(profile.TestItems.FirstOrDefault(t => t != null && t.Type == TemperatureCalibrationItemType.ThermalSimulation) ?? new ThermalSimulationCalibrationItem(), 2);

            TestItemViewModels = new ObservableCollection<TemperatureCalibrationItemViewModel>
            {
                TestItemOfIndicator,
                TestItemOfSwitch,
                TestItemOfThermalSimulation
            };

            // All is used as a for-each loop: the lambda always returns true, so every item is
            // visited.
            TestItemViewModels.All(item =>
            {
                //自动跳转
                item.PropertyObserver.RegisterHandler(t => t.IsEnable, item2 =>
                    {
                        // Enabling an item switches to its tab. Disabling one moves the selection
                        // to the first visible, enabled item.
                        if (item2.IsEnable)
                            SelectedTestIndex = item.Index;
                        else
                            UpdateSelectedTestItemPage();
                    });

                //默认隐藏，在下面判断类型的时候是必选/可选
                item.IsVisible = item.IsNecessary = false;
                // A new profile starts with every item disabled, and the branches below enable the
                // ones each UUT type needs.
                if (IsNew)
                    item.TestItem.IsEnable = false;
                return true;
            });

            //根据UUT类型，控制tab的显示
            if (uutType.UUTTypeID == UUTTypeConstant.T_PRESSURE_FILLED_THERMOMETER || uutType.UUTTypeID == UUTTypeConstant.T_BIMETAL_THERMOMETER || uutType.UUTTypeID == UUTTypeConstant.T_DIGITAL_THERMOMETER)
            {
                //如果新策略，也是第一次则默认选中
                if (IsNew)
                    TestItemOfIndicator.TestItem.IsEnable = true;
                //这个控制器必选，其他可选
                TestItemOfIndicator.IsNecessary = TestItemOfIndicator.IsVisible = true;
                // For pressure-filled, bimetal and digital thermometers the indicator is required
                // and the switch tab is visible but optional.
                TestItemOfSwitch.IsVisible = true;
            }
            else if (uutType.UUTTypeID == UUTTypeConstant.T_SWITCHES)
            {
                //类型等于比较特殊，开关特有，如果新策略，也是第一次则默认选中
                if (IsNew)
                    TestItemOfSwitch.TestItem.IsEnable = true;
                // For switches the indicator is still marked necessary but not made visible, so
                // only the switch tab is shown.
                TestItemOfIndicator.IsNecessary = TestItemOfSwitch.IsVisible = true;
            }
            else if (uutType.UUTTypeID == UUTTypeConstant.T_TRANSFORMER_WINDING_THERMOMETER)
            {
                //如果新策略，也是第一次则默认选中
                if (IsNew)
                {
                    TestItemOfIndicator.TestItem.IsEnable = true;
                    TestItemOfSwitch.TestItem.IsEnable = true;
                    TestItemOfThermalSimulation.TestItem.IsEnable = true;
                }
                //上述类型特有的三个tab的第一个tab，必选，其他tab可选
                TestItemOfIndicator.IsNecessary = TestItemOfIndicator.IsVisible = true;
                TestItemOfSwitch.IsVisible = true;
                TestItemOfThermalSimulation.IsVisible = true;
            }
            else if (uutType.UUTTypeID == UUTTypeConstant.T_INDICATOR)
            {
                TestItemOfIndicator.IsNecessary = TestItemOfIndicator.IsVisible = true;
                // The switch tab is offered only when the UUT's indicator controller includes a
                // controller.
                if (uut.ContainControllerInTemperatureIndicatorController()) //如果探头标配了控制器
                    TestItemOfSwitch.IsVisible = true;//则可以选择开关类型测试
                if (IsNew)
                {
                    TestItemOfIndicator.TestItem.IsEnable = true;
                }
            }
            else
            {
                //隐藏项只有第一个controller又标志，必选默认选中，其余不显示
                TestItemOfIndicator.IsNecessary = TestItemOfIndicator.IsVisible = true;
                if (IsNew)
                {
                    TestItemOfIndicator.TestItem.IsEnable = true;
                }
            }

            // Example: with the indicator and switch visible the count is 2, so the tab strip is
            // 30 high and shown. With only the indicator visible it is 0 and hidden.
            int visibleCount = TestItemViewModels.Count(t => t.IsVisible);

            //大于1个tab可见时才显示tabControl
            TabItemHeight = visibleCount > 1 ? 30 : 0;
            IsShowTestItem = visibleCount > 1;

            // The tab finally selected is the first visible, enabled item, if there is one.
            UpdateSelectedTestItemPage();
        }

        /// <summary>
        /// 检查测试项位否
        /// </summary>
        /// <param name="vm"></param>
        /// <returns></returns>
        private bool IsInitiaizedTestItemViewModel(TemperatureCalibrationItemViewModel vm)
        {
            if (vm == null || vm.TestItem == null || vm.TestItem.Points == null) return false;
            return true;
        }

        /// <summary>
        /// 刷新设定点的西列号
        /// </summary>
        /// <param name="testItem"></param>
        public void RefreshCalPointsSequenceNumber(TemperatureCalibrationItemViewModel testItem)
        {
            SequencingService.SetCollectionSequence(testItem.TestItem.Points);
            testItem.TestItem.Points.All(point =>
            {
                point.RaiseSequenceNumberPropertyChanged();
                return true;
            });
        }

        /// <summary>
        /// 更新选择的测试项
        /// </summary>
        public void UpdateSelectedTestItemPage()
        {
            if (TestItemViewModels == null || TestItemViewModels.Count == 0) return;
            var testItemVM = TestItemViewModels.FirstOrDefault(t => t.IsVisible && t.TestItem.IsEnable);
            if (testItemVM != null)
            {
                SelectedTestIndex = testItemVM.Index;
            }
        }

        /// <summary>
        /// 自动保存的时候，由于使用独立绑定类型，所以需要以此将电流数据传递过去
        /// </summary>
        /// <param name="tiVM">热电阻模拟的测试项类型</param>
        public void SynCurrentPoints(TemperatureCalibrationItemViewModel tiVM)
        {
            foreach (var p in tiVM.TestItem.Points)
            {
                (p as ThermalSimulationCalPointInfo).CurrentPoints = (tiVM.TestItem as ThermalSimulationCalibrationItem).CurrentPoints;
            }
        }
    }
}
