/*
 * Builds and manages the per-category test item view models of a temperature calibration task.
 * InitializeTestItemProfile wraps each item of the task's calibration profile in a view model, or
 * wraps a new empty item when the profile lacks one, and collects them into TestItemViewModels. It
 * also links each item's enable state to tab selection. InitializeTestItemByUUTType then sets
 * visibility, necessity and, for new tasks, enablement according to the unit type, and sizes the
 * tab strip. CreateTestItemProfile fills one item's calibration points from the unit's DUT profile
 * or a default profile, then sorts and renumbers them. InitializeTestItemProfile has to run first,
 * because the other methods read TestItemViewModels and the TestItemOf properties it sets.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Business.Base.ViewModels;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.CalibrationPoint.Temperatures;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Wpf.Modules.TestSolutions;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Cal2.Core.Services;
using Selbera.Domain.Thermology;
using Cal2.Wpf.Business.Base;
using Selbera.Domain.Electricity;
using Cal2.DomainModel;
namespace Cal2.Wpf.Modules.TemperatureCalBase.ViewModels
{
    public partial class NewTemperatureCalTaskViewModel : ViewModel
    {
        #region 属性

        /// <summary>
        /// 选中的指示仪表测试
        /// </summary>
        public TemperatureCalibrationItemViewModel TestItemOfIndicator
        {
            get
            {
                return _TestItemOfIndicator;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfIndicator, value, () => TestItemOfIndicator);
            }
        }


        /// <summary>
        /// 选中的开关测试
        /// </summary>
        public TemperatureCalibrationItemViewModel TestItemOfSwitch
        {
            get
            {
                return _TestItemOfSwitch;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfSwitch, value, () => TestItemOfSwitch);
            }
        }

        /// <summary>
        /// 选中的模拟仪信号测试
        /// </summary>
        public TemperatureCalibrationItemViewModel TestItemOfThermalSimulation
        {
            get
            {
                return _TestItemOfThermalSimulation;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfThermalSimulation, value, () => TestItemOfThermalSimulation);
            }
        }

        /// <summary>
        /// 选中的恒温槽信号测试
        /// </summary>
        public TemperatureCalibrationItemViewModel TestItemOfThermostaticBath
        {
            get
            {
                return _TestItemOfThermostaticBath;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfThermostaticBath, value, () => TestItemOfThermostaticBath);
            }
        }

        /// <summary>
        /// 选中的检定炉信号测试
        /// </summary>
        public TemperatureCalibrationItemViewModel TestItemOfCalibrationFurnace
        {
            get
            {
                return _TestItemOfCalibrationFurnace;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfCalibrationFurnace, value, () => TestItemOfCalibrationFurnace);
            }
        }
        /// <summary>
        /// 选中的寄生电势信号测试
        /// </summary>
        public TemperatureCalibrationItemViewModel TestItemOfParasiticPotential
        {
            get
            {
                return _TestItemOfParasiticPotential;
            }
            set
            {

                SetPropertyValue(ref _TestItemOfParasiticPotential, value, () => TestItemOfParasiticPotential);
            }
        }

        /// <summary>
        /// 选中的通道间差值测试
        /// </summary>
        public TemperatureCalibrationItemViewModel TestItemOfChannelCollectDifference
        {
            get
            {
                return _TestItemOfChannelCollectDifference;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfChannelCollectDifference, value, () => TestItemOfChannelCollectDifference);
            }
        }
        //因传送信号需求添加多一个测试类型
        /// <summary>
        /// 选中的传送热电偶（PT信号）指示仪
        /// </summary>
        public TemperatureCalibrationItemViewModel TestItemOfTeletransmissionSignal
        {
            get
            {
                return _TestItemOfTeletransmissionSignal;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfTeletransmissionSignal, value, () => TestItemOfTeletransmissionSignal);
            }
        }
        /// <summary>
        /// 选中的测试项的索引
        /// </summary>
        public int SelectedTestIndex
        {
            get
            {
                return _SelectedTestIndex;
            }
            set
            {
                // Holds the Index passed to an item view model's constructor, not the item's
                // position in TestItemViewModels. The teletransmission item has Index 0 but sits
                // second in the collection, so the two numbers can differ.
                SetPropertyValue(ref _SelectedTestIndex, value, () => SelectedTestIndex);
            }
        }

        /// <summary>
        /// 测试项目视图模型的列表
        /// </summary>
        public ObservableCollection<TemperatureCalibrationItemViewModel> TestItemViewModels
        {
            get
            {
                return _TestItemViewModels;
            }
            // Replacing the collection raises change notification for the binding only. The
            // IsEnable handlers are attached in InitializeTestItemProfile, to the items present at
            // that time.
            set
            {
                //当前任务被创建得到这个属性完成初始化，或者被修改的时候自动刷新界面
                if (SetPropertyValue(ref _TestItemViewModels, value, () => TestItemViewModels))
                {
                }

            }
        }



        /// <summary>
        /// Set by InitializeTestItemByUUTType to true only when more than one test item is visible.
        /// </summary>
        public Boolean IsShowTestItem
        {
            get
            {
                return _IsShowTestItem;
            }
            set
            {
                SetPropertyValue(ref _IsShowTestItem, value, () => IsShowTestItem);
            }
        }

        /// <summary>
        /// Set by InitializeTestItemByUUTType to 30 when more than one test item is visible and to
        /// 0 otherwise.
        /// </summary>
        public int TabItemHeight
        {
            get
            {
                return _TabItemHeight;
            }
            set
            {
                SetPropertyValue(ref _TabItemHeight, value, () => TabItemHeight);
            }
        }
        #endregion

        #region 方法

        /// <summary>
        /// Requires Task.CalProfile to be non-null. For each category it asks GetTestItem for the
        /// saved item and falls back to a new item of the matching class, so all eight view models
        /// always exist. The second constructor argument is the Index later written to
        /// SelectedTestIndex.
        /// </summary>
        public void InitializeTestItemProfile()
        {
            TemperatureCalibrationItem indicatorItem = Task.CalProfile.GetTestItem(TemperatureCalibrationItemType.Indicator);
            if (indicatorItem == null)
            {
                indicatorItem = new TemperatureIndicatorCalibrationItem();
            }

            TestItemOfIndicator = new TemperatureCalibrationItemViewModel(indicatorItem, 0);
            // A Cycles value of 0 is treated as unset and filled from the task settings. If
            // CalSetting is null, Cycles stays 0. Only the indicator and switch items get a
            // default here.
            if (TestItemOfIndicator.TestItem.Cycles == 0 && Task.CalSetting != null)
            {
                //使用默认的数据采集次数
                TestItemOfIndicator.TestItem.Cycles = Task.CalSetting.NumberOfDataAcquistion;
            }
            TemperatureCalibrationItem switchItem = Task.CalProfile.GetTestItem(TemperatureCalibrationItemType.Switch);
            if (switchItem == null)
            {
                switchItem = new TemperatureSwitchCalibrationItem();
            }

            // The switch item takes its default from the separate switch acquisition count, not
            // the general one used for the indicator.
            TestItemOfSwitch = new TemperatureCalibrationItemViewModel(switchItem, 1);
            if (TestItemOfSwitch.TestItem.Cycles == 0 && Task.CalSetting != null)
            {
                TestItemOfSwitch.TestItem.Cycles = Task.CalSetting.NumberOfSwitchDataAcquistion;
            }

            TemperatureCalibrationItem thermalSimulationItem = Task.CalProfile.GetTestItem(TemperatureCalibrationItemType.ThermalSimulation);
            if (thermalSimulationItem == null)
            {
                thermalSimulationItem = new ThermalSimulationCalibrationItem();
            }
            // Thermal simulation, thermostatic bath, calibration furnace, parasitic potential and
            // channel difference items keep whatever Cycles value they were loaded with.
            TestItemOfThermalSimulation = new TemperatureCalibrationItemViewModel(thermalSimulationItem, 2);

            TemperatureCalibrationItem thermostaticBathItem = Task.CalProfile.GetTestItem(TemperatureCalibrationItemType.ThermostaticBath);
            if (thermostaticBathItem == null)
            {
                thermostaticBathItem = new ThermostaticBathCalibrationItem();
            }
            TestItemOfThermostaticBath = new TemperatureCalibrationItemViewModel(thermostaticBathItem, 3);

            TemperatureCalibrationItem calibrationFurnaceItem = Task.CalProfile.GetTestItem(TemperatureCalibrationItemType.CalibrationFurnace);
            if (calibrationFurnaceItem == null)
            {
                calibrationFurnaceItem = new CalibrationFurnaceCalibrationItem();
            }
            TestItemOfCalibrationFurnace = new TemperatureCalibrationItemViewModel(calibrationFurnaceItem, 4);

            TemperatureCalibrationItem parasiticPotentialItem = Task.CalProfile.GetTestItem(TemperatureCalibrationItemType.ParasiticPotential);
            if (parasiticPotentialItem == null)
            {
                parasiticPotentialItem = new ParasiticPotentialCalibrationItem();
            }
            TestItemOfParasiticPotential = new TemperatureCalibrationItemViewModel(parasiticPotentialItem, 5);

            TemperatureCalibrationItem channelCollectDifferenceItem = Task.CalProfile.GetTestItem(TemperatureCalibrationItemType.ChannelCollectDifference);
            if (channelCollectDifferenceItem == null)
            {
                channelCollectDifferenceItem = new ChannelCollectDifferenceCalibrationItem();
            }
            TestItemOfChannelCollectDifference = new TemperatureCalibrationItemViewModel(channelCollectDifferenceItem, 6);
            //因传送信号需求添加多一个测试类型，分别命名为传送指示仪和现场指示仪，个数等其他属性相同
            TemperatureCalibrationItem teletransmissionSignalItem = Task.CalProfile.GetTestItem(TemperatureCalibrationItemType.TeletransmissionSignal);
            // The fallback reuses the indicator item class but is retyped to
            // TeletransmissionSignal. Without the retype, type matching in CreateTestItemProfile
            // would treat it as a second indicator.
            if (teletransmissionSignalItem == null)
            {
                teletransmissionSignalItem = new TemperatureIndicatorCalibrationItem();
                teletransmissionSignalItem.Type = TemperatureCalibrationItemType.TeletransmissionSignal;
            }
            // Shares Index 0 with the indicator item, so enabling either one sets
            // SelectedTestIndex to 0.
            TestItemOfTeletransmissionSignal = new TemperatureCalibrationItemViewModel(teletransmissionSignalItem, 0);

            // This order decides which visible, enabled item UpdateSelectedTestItemPage picks
            // first. For example, when both the indicator and the switch are visible and enabled,
            // the indicator wins.
            TestItemViewModels = new ObservableCollection<TemperatureCalibrationItemViewModel>
            {
                TestItemOfIndicator,
                TestItemOfTeletransmissionSignal,
                TestItemOfSwitch,
                TestItemOfThermalSimulation,
                TestItemOfThermostaticBath,
                TestItemOfCalibrationFurnace,
                TestItemOfParasiticPotential,
                TestItemOfChannelCollectDifference
            };

            // All is used as a loop: the lambda returns true so every item is visited. When an
            // item becomes enabled, its Index is selected. When it becomes disabled, selection
            // moves to the first item that is still visible and enabled.
            TestItemViewModels.All(item =>
            {
                item.PropertyObserver.RegisterHandler(t => t.IsEnable, (item2) =>
                {
                    if (item2.IsEnable)
                        SelectedTestIndex = item.Index;
                    else
                        UpdateSelectedTestItemPage(); //该测试项被关闭时,那么查找到可测试项(可见，并且启用)，然后切换到可测试项的页面
                });
                return true;
            });
        }


        /// <summary>
        /// 根据测试终端的类型初始化项目属性.
        /// </summary>
        /// <param name="uutType"></param>
        public void InitializeTestItemByUUTType(UUTType uutType)
        {
            // Returns early when InitializeTestItemProfile has not yet built the collection.
            if (TestItemViewModels == null || TestItemViewModels.Count == 0)
            {
                return;
            }
            // Resets every item to hidden and not necessary, so the branches below only switch on
            // the items relevant to the unit type. Enable flags are cleared only for new tasks;
            // saved tasks keep their stored enable states.
            TestItemViewModels.All(item =>
            {
                if (IsNew)
                    item.TestItem.IsEnable = false;//注意顺序，先把测试项和主从独立，再决定测试项可不可测
                item.IsVisible = item.IsNecessary = false;
                return true;
            });


            // Pressure-filled, bimetal and digital thermometers require the indicator item. The
            // switch item is shown as optional, except for two specific configuration IDs that
            // hide it. This branch reads SelectedUUTConfiguration.ID, so it needs a selected
            // configuration.
            if (uutType.UUTTypeID == UUTTypeConstant.T_PRESSURE_FILLED_THERMOMETER
                || uutType.UUTTypeID == UUTTypeConstant.T_BIMETAL_THERMOMETER
                || uutType.UUTTypeID == UUTTypeConstant.T_DIGITAL_THERMOMETER)// 传感器选择（配电柜，主从表）
            {
                if (IsNew)
                    TestItemOfIndicator.TestItem.IsEnable = true;
                TestItemOfIndicator.IsVisible = TestItemOfIndicator.IsNecessary = true;
                TestItemOfSwitch.IsVisible = true;
                if (SelectedUUTConfiguration.ID == "F037A49FC65547BAB964216B74653652" || SelectedUUTConfiguration.ID == "558AF893663D4F2DBABBA45BC3478648")
                    TestItemOfSwitch.IsVisible = false;
            }
            else if (uutType.UUTTypeID == UUTTypeConstant.T_SWITCHES)
            {
                if (IsNew)
                    TestItemOfSwitch.TestItem.IsEnable = true;
                TestItemOfSwitch.IsVisible = TestItemOfSwitch.IsNecessary = true;

            }
            else if (uutType.UUTTypeID == UUTTypeConstant.T_TRANSFORMER_WINDING_THERMOMETER)//模拟仪
            {
                // For new tasks, the indicator and teletransmission items are enabled, and switch
                // and thermal simulation start disabled. A null configuration shows both thermal
                // simulation and teletransmission. Each of those two items is hidden by one
                // specific configuration ID. This is the only branch that shows the
                // teletransmission item.
                if (IsNew)
                {
                    TestItemOfIndicator.TestItem.IsEnable = true;
                    TestItemOfTeletransmissionSignal.TestItem.IsEnable = true;
                    TestItemOfSwitch.TestItem.IsEnable = false;
                    TestItemOfThermalSimulation.TestItem.IsEnable = false;
                }

                TestItemOfIndicator.IsVisible = TestItemOfIndicator.IsNecessary = true;
                TestItemOfSwitch.IsVisible = true;
                TestItemOfThermalSimulation.IsVisible = SelectedUUTConfiguration == null || SelectedUUTConfiguration.ID != "A613E339B43643D38331920390454680";
                TestItemOfTeletransmissionSignal.IsVisible = SelectedUUTConfiguration == null || SelectedUUTConfiguration.ID != "D591592EDDD24CDF8DDB12A861FC48E2";
            }
            else if (uutType.UUTTypeID == UUTTypeConstant.T_INDICATOR)
            {
                // The indicator is shown here but not marked necessary, unlike in the thermometer
                // branch and the fallback branch.
                TestItemOfIndicator.IsVisible = true;
                TestItemOfSwitch.IsVisible = true;
                if (IsNew)
                {
                    TestItemOfIndicator.TestItem.IsEnable = true;
                }
            }
            else if (uutType.UUTTypeID == UUTTypeConstant.T_THERMOSTATIC_BATH)//恒温槽
            {
                // Enables the bath item whether or not the task is new, so a saved disabled state
                // is overridden. The furnace branch below does the same.
                TestItemOfThermostaticBath.IsVisible = true;
                TestItemOfThermostaticBath.TestItem.IsEnable = true;

            }
            else if (uutType.UUTTypeID == UUTTypeConstant.T_CALIBRATION_FURNACE)//检定炉
            {
                TestItemOfCalibrationFurnace.IsVisible = true;
                TestItemOfCalibrationFurnace.TestItem.IsEnable = true;
            }
            else if (uutType.UUTTypeID == UUTTypeConstant.T_MULTIPLEX_CHANNEL_SWITCH)//热电偶重复性测试
            {
                // Multiplex channel units show their items according to the selected configuration
                // rather than by type alone.
                InitializeMultiplexItemsByConfiguration();
            }
            else
            {
                // Any unit type not matched above gets only the indicator item, required and, for
                // new tasks, enabled.
                TestItemOfIndicator.IsVisible = TestItemOfIndicator.IsNecessary = true;
                if (IsNew)
                {
                    TestItemOfIndicator.TestItem.IsEnable = true;
                }
            }
            // For example, a transformer winding thermometer with no configuration shows
            // indicator, switch, thermal simulation and teletransmission. That gives a count of 4,
            // so TabItemHeight becomes 30 and IsShowTestItem becomes true. A thermostatic bath
            // shows 1 item, giving 0 and false.
            int visibleTestItemViewModelCount = TestItemViewModels.Count(t => t.IsVisible);
            TabItemHeight = visibleTestItemViewModelCount > 1 ? 30 : 0;
            IsShowTestItem = visibleTestItemViewModelCount > 1;
            // Runs last so that the final selection reflects all the enable and visibility changes
            // made above.
            UpdateSelectedTestItemPage();
        }

        /// <summary>
        /// 根据配置下的测试项目显示多路寄生电势与通道间温升测试
        /// </summary>
        public void InitializeMultiplexItemsByConfiguration()
        {
            // Requires a selected configuration. Each of the two configuration IDs shows one of
            // the two multiplex items and hides the other. For any other ID, neither block runs
            // and both items stay as the reset left them. UpdateCalParameter then runs in every
            // case.
            if (SelectedUUTConfiguration.ID == "16B73314C77A48129938486F321CDAF8")//多路寄生电势
            {
                TestItemOfParasiticPotential.IsVisible = true;
                TestItemOfParasiticPotential.TestItem.IsEnable = true;

                TestItemOfChannelCollectDifference.IsVisible = false;
                TestItemOfChannelCollectDifference.TestItem.IsEnable = false;
            }
            if (SelectedUUTConfiguration.ID == "163F09A4DBDD4D5DA60E1DF749DFFCB6")//通道间差值测量
            {
                TestItemOfParasiticPotential.IsVisible = false;
                TestItemOfParasiticPotential.TestItem.IsEnable = false;

                TestItemOfChannelCollectDifference.IsVisible = true;
                TestItemOfChannelCollectDifference.TestItem.IsEnable = true;
            }
            UpdateCalParameter();
        }
        //初始化测试项
        private Boolean IsInitiaizedTestItemViewModel(TemperatureCalibrationItemViewModel vm)
        {
            // Returns true only when the view model, its TestItem and its Points collection are
            // all non-null. An empty Points collection still counts as initialized.
            if (vm != null && vm.TestItem != null && vm.TestItem.Points != null)
                return true;
            return false;
        }

        /// <summary>
        /// 更新默认TabControl的选中页为某个可见且启用的测试项
        /// </summary>
        public void UpdateSelectedTestItemPage()
        {
            if (TestItemViewModels == null || TestItemViewModels.Count == 0)
                return;
            // Picks the first item, in collection order, that is both visible and enabled. If none
            // qualifies, SelectedTestIndex keeps its previous value.
            TemperatureCalibrationItemViewModel selectedTestItem = TestItemViewModels.FirstOrDefault(t => t.IsVisible && t.TestItem.IsEnable);
            if (selectedTestItem != null)
                SelectedTestIndex = selectedTestItem.Index;
        }

        //根据校准点查试项视图模型对象
        private TemperatureCalibrationItemViewModel GetTestItemViewModel(GeneralTemperatureTaskCalPointInfo cpInfo)
        {
            // Searches every item's points in collection order for one with the same InnerID and
            // returns the first item that contains it, or null. Every item's Points must be
            // non-null.
            foreach (TemperatureCalibrationItemViewModel itemViewModel in TestItemViewModels)
            {
                GeneralTemperatureTaskCalPointInfo item = itemViewModel.TestItem.Points.FirstOrDefault(t => t.InnerID == cpInfo.InnerID);
                if (item != null)
                    return itemViewModel;
            }
            return null;
        }


        /// <summary>
        /// 刷新校准点上的排序号，序号按照设定点的大小排序，用开关点做不同升降温下的连接方式切换时使用的排序，方法不通用
        /// </summary>
        /// <param name="testItem"></param>
        public void RefreshCalPointsSequenceNumber(TemperatureCalibrationItemViewModel testItem)
        {
            // Numbers the points in their current collection order. CreateTestItemProfile sorts by
            // SetPoint before calling this, so the numbers follow set point order there. Each
            // point then raises its own change notification so bound views show the new numbers,
            // and the down-trip calibration states are updated last.
            SequencingService.SetCollectionSequence(testItem.TestItem.Points);
            testItem.TestItem.Points.All(point =>
            {
                point.RaiseSequenceNumberPropertyChanged();
                return true;
            });
            UpdateDownTripCalibrationStates();
        }

        //清空当前任务的所有测试项目的数据
        private void ClearAllTestItemProfile()
        {
            // Empties each point collection in place rather than replacing it, and clears the
            // selected point and the per-point UUT mapping. Every item's Points must be non-null.
            foreach (TemperatureCalibrationItemViewModel testItem in TestItemViewModels)
            {
                testItem.TestItem.Points.Clear();
                testItem.SelectedCalPoint = null;
                testItem.TestItem.SetPointConfigDicts = new Dictionary<string, List<string>>();
            }
        }
        /// <summary>
        /// 根据UUT信息新建或更新校准任务里的测试项的数据
        /// </summary>
        /// <param name="testItemVM"></param>
        /// <param name="uutInfo"></param>
        private void CreateTestItemProfile(TemperatureCalibrationItemViewModel testItemVM, TemperatureUUTInfo uutInfo)
        {
            #region 初始化测试项目的校准点数据
            // Starts from fresh collections, so any points this item held before are dropped
            // rather than merged.
            testItemVM.TestItem.Points = new ObservableCollection<GeneralTemperatureTaskCalPointInfo>();
            testItemVM.TestItem.SetPointConfigDicts = new Dictionary<string, List<string>>();
            TemperatureDUTCalibrationProfile dutProfile = uutInfo.DUTProfile as TemperatureDUTCalibrationProfile;

            // Falls back to the default profile when the DUT profile is missing, is not a
            // temperature profile, or has no items. Repeatability configurations always use the
            // default, even when the DUT profile has items.
            if (dutProfile == null || dutProfile.TestItems == null || dutProfile.TestItems.Count == 0 || UUTConfigurationIDManager.IsRepeatabilityConfiguration(SelectedUUTConfiguration.ID))
            {
                dutProfile = TemperatureDUTCalibrationProfile.GetDefaultCalibrationProfile(uutInfo, SelectedUUTConfiguration, Task.CalSetting);
            }

            //制作当前测试项的校准点
            if (dutProfile != null && dutProfile.TestItems != null && testItemVM.IsVisible)
            {
                // Hidden items receive no points. A visible item copies from the first enabled
                // item of the same Type in the profile.
                TemperatureCalibrationItem uutItem = dutProfile.TestItems.FirstOrDefault(t => t.Type == testItemVM.TestItem.Type && t.IsEnable);
                if (uutItem != null && uutItem.Points != null && uutItem.Points.Count > 0)
                {
                    // The task item is enabled only when the source item actually has points, for
                    // new and saved tasks alike.
                    testItemVM.TestItem.IsEnable = true;
                    foreach (var point in uutItem.Points)
                    {
                        // The unit of the first point sets SelectedSetPointUnit. Later points are
                        // created with that unit's Display, and their own Unit is not read.
                        if (testItemVM.TestItem.Points.Count == 0)
                        {
                            SelectedSetPointUnit = TemperatureUnit.Parse(point.Unit);
                        }

                        GeneralTemperatureTaskCalPointInfo cp;
                        // Fixed-point SPRT points are copied whole. All other points are rebuilt
                        // from their SetPoint alone, plus the switch limits and tolerances copied
                        // below for switch items.
                        if (point is SPRTFixedCalPointInfo)//固定点热电阻
                        {
                            cp = point.NewCopy();
                        }
                        else
                        {
                            cp = testItemVM.NewPoint(point.SetPoint, SelectedSetPointUnit.Display);
                            if (testItemVM.TestItem.Type == TemperatureCalibrationItemType.Switch)//如果是开关仪表，额外保存当前的模式和对于常开、常闭的上下限设定点的设定
                            {
                                TemperatureSwitchCalPointInfo task = cp as TemperatureSwitchCalPointInfo;
                                TemperatureSwitchCalPointInfo item = point as TemperatureSwitchCalPointInfo;
                                if (task != null && item != null)
                                {
                                    task.ControlType = item.ControlType;
                                    task.UpperSetPoint = item.UpperSetPoint;
                                    task.LowerSetPoint = item.LowerSetPoint;
                                    task.ActionRecognizationLRV = item.ActionRecognizationLRV;
                                    task.ActionRecognizationURV = item.ActionRecognizationURV;
                                    task.LowActionRecognizationLRV = item.LowActionRecognizationLRV;
                                    task.LowActionRecognizationURV = item.LowActionRecognizationURV;
                                    task.ToleranceOfLowerLRV = item.ToleranceOfLowerLRV;
                                    task.ToleranceOfLowerURV = item.ToleranceOfLowerURV;
                                    task.ToleranceOfUpperLRV = item.ToleranceOfUpperLRV;
                                    task.ToleranceOfUpperURV = item.ToleranceOfUpperURV;
                                }

                            }
                        }
                        testItemVM.TestItem.Points.Add(cp);
                        // Maps each point's InnerID to the UUT IDs of every unit in the task.
                        // Dictionary.Add throws ArgumentException if two points share an InnerID.
                        testItemVM.TestItem.SetPointConfigDicts.Add(cp.InnerID, Task.UUTList.Select(t => t.UUTID).ToList());
                        InitializeSetPointTestSolutionAndReferenceProfile(cp);
                    }
                    // Thermal simulation items also rebuild their current points in mA, keeping
                    // each point's SetPoint and AdditionTemperature, and then number them in
                    // collection order.
                    if (testItemVM.TestItem.Type == TemperatureCalibrationItemType.ThermalSimulation)//仿真测试项需要初始化电流仿真点集合
                    {

                        ThermalSimulationCalibrationItem simulateItemInfo = testItemVM.TestItem as ThermalSimulationCalibrationItem;
                        ThermalSimulationCalibrationItem simulateItem = uutItem as ThermalSimulationCalibrationItem;

                        if (simulateItemInfo != null && simulateItem != null)
                        {
                            simulateItemInfo.CurrentPoints = new ObservableCollection<ThermalSimulationCurrentPointInfo>();
                            foreach (ThermalSimulationCurrentPointInfo it in simulateItem.CurrentPoints)
                            {
                                simulateItemInfo.CurrentPoints.Add(new ThermalSimulationCurrentPointInfo(it.SetPoint, CurrentUnit.mA, it.AdditionTemperature));
                            }
                            SequencingService.SetCollectionSequence((testItemVM.TestItem as ThermalSimulationCalibrationItem).CurrentPoints);
                        }
                    }
                }
            }
            #endregion



            // Sorting, numbering, profile update and selection happen only when at least one point
            // was created. Otherwise the item is left empty with no selected point.
            if (testItemVM.TestItem.Points.Count > 0)
            {
                //输出校准点
                testItemVM.TestItem.Points = new ObservableCollection<GeneralTemperatureTaskCalPointInfo>(testItemVM.TestItem.Points);
                // OrderBy sorts ascending by SetPoint and keeps ties in their original order. For
                // example, set points 100, 0, 50 become 0, 50, 100 and are numbered 1, 2, 3 in
                // that order by the refresh call.
                testItemVM.TestItem.Points = new ObservableCollection<GeneralTemperatureTaskCalPointInfo>(testItemVM.TestItem.Points.OrderBy(t => t.SetPoint));
                RefreshCalPointsSequenceNumber(testItemVM);
                UpdateTestItemProfile(testItemVM);
                // Selects the point with the lowest set point, since the list is sorted ascending;
                // the switch control type is applied afterwards.
                testItemVM.SelectedCalPoint = testItemVM.TestItem.Points[0];
                SetSwitchControlType();
            }
        }

        #endregion
    }
}
