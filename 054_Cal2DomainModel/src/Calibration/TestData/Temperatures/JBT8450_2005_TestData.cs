/*
 * Holds one calibration record made of six test items: a pass/fail appearance check, three
 * composite items (indicator, switch, thermal simulation) that own set-point data and sub-results,
 * a valued insulation resistance and a pass/fail insulation strength. The constructor creates or
 * refreshes every item from the calibration settings and then pushes decimal digits into the three
 * composite items, so those items must exist before Initialize runs. Calculate clears old results,
 * lets each composite item append its failure text to one shared builder, adds text for failed
 * plain items, and derives the overall TestResult from every item's status. Clearing, validity
 * checks, data mapping and the uncertainty repeatability sources are all passed on to the
 * composite items, which are built with this record as their parent.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Domain;

namespace Cal2.DomainModel.Calibration.TestData.Temperatures
{
    /// <summary>
    /// The Serializable attribute covers the private item fields below, so every item type held
    /// here must itself be serializable for runtime serialization of the record to succeed.
    /// </summary>
    [Serializable]
    public class JBT8450_2005_TestData : TemperatureTestData
    {
        #region 字段

        #region 项目测试项

        /// <summary>
        /// Plain pass/fail item with no set-point data; Calculate only reads its status and note.
        /// </summary>
        private TestResultItemWithBool _TestItemOfAppearanceCheck;
        /// <summary>
        /// Composite item built with this record as parent; it owns the reading, hysteresis and
        /// data-difference sub-results and the indicator set points.
        /// </summary>
        private JBT8450_2005_IndicatorTestDataItem _TestItemOfIndicator;
        /// <summary>
        /// Composite item holding the set-point deviation and differential gap sub-results; it is
        /// also the source for both switch repeatability data sets.
        /// </summary>
        private JBT8450_2005_SwitchTestDataItem _TestItemOfSwitch;
        /// <summary>
        /// Composite item holding the thermal simulation error and time constant sub-results.
        /// </summary>
        private JBT8450_2005_ThermalSimulationTestDataItem _TestItemOfThermalSimulation;

        /// <summary>
        /// Valued item whose pass/fail decision is made by JudgeInsulationResistance, passed in
        /// when the item is created.
        /// </summary>
        private TestResultItemWithValue _TestItemOfInsulationResistance;
        private TestResultItemWithBool _TestItemOfInsulationStrength;
        #endregion

        #endregion

        #region 构造函数

        /// <summary>
        /// Both calls must stay in this order: Initialize pushes decimal digits into the composite
        /// items, which only exist after InitialCalibrationItems has created them.
        /// </summary>
        public JBT8450_2005_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, ObservableCollection<CalibrationItem> calItemsSetting)
            : base(uutInfo, profile)
        {
            InitialCalibrationItems(calItemsSetting);
            Initialize();
        }

        #endregion

        #region 属性

        /// <summary>
        /// 测试项
        /// </summary>
        public override ObservableCollection<TestItemBase> TestItems
        {
            get
            {
                // A new collection is built on every read in a fixed order, so adding to or
                // removing from the result never changes the record; Calculate and IsValidData
                // iterate it to judge all six items.
                return new ObservableCollection<TestItemBase>
                           {
                               TestItemOfAppearanceCheck, TestItemOfIndicator, TestItemOfSwitch, TestItemOfThermalSimulation,
                               TestItemOfInsulationResistance, TestItemOfInsulationStrength 
                           };
            }
        }

        /// <summary>
        /// Only the three items entered without set-point data are listed here, again as a fresh
        /// collection on each read.
        /// </summary>
        public override ObservableCollection<TestItemBase> VisualTestItems
        {
            get
            {
                return
                    new ObservableCollection<TestItemBase>
                        {
                            TestItemOfAppearanceCheck, TestItemOfInsulationResistance, TestItemOfInsulationStrength                            
                        };
            }
        }

        #region 项目测试项

        /// <summary>
        /// 外观检查
        /// </summary>
        public TestResultItemWithBool TestItemOfAppearanceCheck
        {
            get { return _TestItemOfAppearanceCheck; }
            // Every item property below follows this same setter pattern through SetPropertyValue
            // with a property expression.
            set { SetPropertyValue(ref _TestItemOfAppearanceCheck, value, () => TestItemOfAppearanceCheck); }
        }

        /// <summary>
        /// 示值误差
        /// </summary>
        public JBT8450_2005_IndicatorTestDataItem TestItemOfIndicator
        {
            get { return _TestItemOfIndicator; }
            set { SetPropertyValue(ref _TestItemOfIndicator, value, () => TestItemOfIndicator); }
        }

        /// <summary>
        /// 开关节点误差
        /// </summary>
        public JBT8450_2005_SwitchTestDataItem TestItemOfSwitch
        {
            get { return _TestItemOfSwitch; }
            set { SetPropertyValue(ref _TestItemOfSwitch, value, () => TestItemOfSwitch); }
        }

        /// <summary>
        /// 热模拟
        /// </summary>
        public JBT8450_2005_ThermalSimulationTestDataItem TestItemOfThermalSimulation
        {
            get { return _TestItemOfThermalSimulation; }
            set { SetPropertyValue(ref _TestItemOfThermalSimulation, value, () => TestItemOfThermalSimulation); }
        }

        /// <summary>
        /// 绝缘电阻
        /// </summary>
        public TestResultItemWithValue TestItemOfInsulationResistance
        {
            get { return _TestItemOfInsulationResistance; }
            set { SetPropertyValue(ref _TestItemOfInsulationResistance, value, () => TestItemOfInsulationResistance); }
        }

        /// <summary>
        /// 绝缘强度
        /// </summary>
        public TestResultItemWithBool TestItemOfInsulationStrength
        {
            get { return _TestItemOfInsulationStrength; }
            set { SetPropertyValue(ref _TestItemOfInsulationStrength, value, () => TestItemOfInsulationStrength); }
        }

        #endregion

        #endregion

        #region 方法

        #region 初始化


        /// <summary>
        /// 根据绑定的检定项目实例化检定对象(如：电阻误差、重复性、稳定性等)
        /// </summary>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            // Each item below looks up its own setting in this filtered list by code;
            // FirstOrDefault hands null to Initialize when no setting has that code.
            ObservableCollection<CalibrationItem> calItems = GetCurrentCalItemsSetting(calItemsSetting);

            #region 外观检查

            // Items are created only when missing, so calling this again keeps the existing
            // objects and their data while Initialize is rerun with the current setting.
            if (TestItemOfAppearanceCheck == null)
                TestItemOfAppearanceCheck = new TestResultItemWithBool("AppearanceCheck");
            TestItemOfAppearanceCheck.Initialize(calItems.Where(t => t.Code == TestItemOfAppearanceCheck.CalibrationItemCode).FirstOrDefault());

            #endregion

            #region 示值误差

            if (TestItemOfIndicator == null)
                TestItemOfIndicator = new JBT8450_2005_IndicatorTestDataItem(this);
            // IsCheck decides the branch: a checked item keeps and reinitializes its sub-results,
            // an unchecked one gets fresh empty ones.
            if (TestItemOfIndicator.IsCheck)
            {
                // The reading error is created already checked and in calibration, and unlike the
                // two sub-results below it is never passed to Initialize.
                if (TestItemOfIndicator.TestItemOfReadingError == null)
                    TestItemOfIndicator.TestItemOfReadingError = new TestResultItemWithError("ReadingError") { IsCheck = true, TestItemStatus = CalibrationRecordTestItemStatus.InCalibration };
                if (TestItemOfIndicator.TestItemOfHysteresisError == null)
                    TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError");
                // The hysteresis sub-result is enabled only when IsRoundTrip is true.
                TestItemOfIndicator.TestItemOfHysteresisError.Initialize(calItems, IsRoundTrip);
                if (TestItemOfIndicator.TestItemOfDataDifference == null)
                    TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("RepeatabilityError");
                // The data-difference sub-result is enabled only with more than one group: Groups
                // = 1 passes false, Groups = 2 passes true.
                TestItemOfIndicator.TestItemOfDataDifference.Initialize(calItems, TestItemOfIndicator.CalibrationItemProfile.Groups > 1);
            }
            else
            {
                // Unconditional replacement discards any earlier sub-result data of an unchecked
                // item.
                TestItemOfIndicator.TestItemOfReadingError = new TestResultItemWithError("ReadingError");
                TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError");
                TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("RepeatabilityError");
            }
            #endregion

            #region 开关节点误差

            if (TestItemOfSwitch == null)
                TestItemOfSwitch = new JBT8450_2005_SwitchTestDataItem(this);
            if (TestItemOfSwitch.IsCheck)
            {
                if (TestItemOfSwitch.TestItemOfSetPointError == null)
                    TestItemOfSwitch.TestItemOfSetPointError = new TestResultItemWithError("SetPointDeviation");
                // Both switch sub-results are always enabled when the switch item is checked.
                TestItemOfSwitch.TestItemOfSetPointError.Initialize(calItems, true);
                if (TestItemOfSwitch.TestItemOfDifferentialGap == null)
                    TestItemOfSwitch.TestItemOfDifferentialGap = new TestResultItemWithError("DifferentialGap");
                TestItemOfSwitch.TestItemOfDifferentialGap.Initialize(calItems, true);
            }
            else
            {
                // As for the indicator, an unchecked switch item gets new sub-results, dropping
                // old ones.
                TestItemOfSwitch.TestItemOfSetPointError = new TestResultItemWithError("SetPointDeviation");
                TestItemOfSwitch.TestItemOfDifferentialGap = new TestResultItemWithError("DifferentialGap");
            }
            #endregion

            #region 热模拟

            if (TestItemOfThermalSimulation == null)
                TestItemOfThermalSimulation = new JBT8450_2005_ThermalSimulationTestDataItem(this);
            if (TestItemOfThermalSimulation.IsCheck)
            {
                if (TestItemOfThermalSimulation.TestItemOfThermalSimulationError == null)
                    TestItemOfThermalSimulation.TestItemOfThermalSimulationError = new TestResultItemWithError("ThermalSimulationError");
                // Both thermal simulation sub-results are always enabled when the item is checked.
                TestItemOfThermalSimulation.TestItemOfThermalSimulationError.Initialize(calItems, true);
                if (TestItemOfThermalSimulation.TestItemOfTimeConstant == null)
                    TestItemOfThermalSimulation.TestItemOfTimeConstant = new TestResultItemWithError("TimeConstant");
                TestItemOfThermalSimulation.TestItemOfTimeConstant.Initialize(calItems, true);
            }
            else
            {
                // An unchecked thermal simulation item loses its earlier sub-results here.
                TestItemOfThermalSimulation.TestItemOfThermalSimulationError = new TestResultItemWithError("ThermalSimulationError");
                TestItemOfThermalSimulation.TestItemOfTimeConstant = new TestResultItemWithError("TimeConstant");
            }
            #endregion

            #region 绝缘电阻
            // Created once with the unit text "MΩ" and JudgeInsulationResistance as its judging
            // method; later runs only reinitialize it.
            if (TestItemOfInsulationResistance == null)
                TestItemOfInsulationResistance = new TestResultItemWithValue("InsulationResistance", "MΩ", 21, JudgeInsulationResistance);
            TestItemOfInsulationResistance.Initialize(calItems.Where(t => t.Code == TestItemOfInsulationResistance.CalibrationItemCode).FirstOrDefault());

            #endregion

            #region 绝缘强度

            // Same create-once-then-initialize pattern as the appearance check.
            if(TestItemOfInsulationStrength==null)
                TestItemOfInsulationStrength = new TestResultItemWithBool("InsulationStrength");
            TestItemOfInsulationStrength.Initialize(calItems.Where(t => t.Code == TestItemOfInsulationStrength.CalibrationItemCode).FirstOrDefault());
            #endregion
        }

        /// <summary>
        /// Only decimal digits are set up here, which needs UUTInfo and the composite items already
        /// in place.
        /// </summary>
        public override void Initialize()
        {
            InitializeDecimalDigits();
        }

        /// <summary>
        /// 初始化检定方案
        /// </summary>
        public override void InitilizeProfile(CalibrationProfileBase profile)
        {
            // A null profile is ignored and the current Profile is kept.
            if (profile == null) return;
            Profile = profile;

            // Each item is null-checked, so this can run whether or not the items have been
            // created yet.
            if (TestItemOfIndicator != null)
                TestItemOfIndicator.Initialize(profile);
            if (TestItemOfSwitch != null)
                TestItemOfSwitch.Initialize(profile);
            if (TestItemOfThermalSimulation != null)
                TestItemOfThermalSimulation.Initialize(profile);
        }

        /// <summary>
        /// 更新检定方案
        /// </summary>
        public override void UpdateProfile(TemperatureCalibrationProfile profile)
        {
            // Same as InitilizeProfile but calls Update on each existing item; null items are
            // skipped by the null-conditional calls.
            if (profile == null) return;
            Profile = profile;

            TestItemOfIndicator?.Update(profile);
            TestItemOfSwitch?.Update(profile);
            TestItemOfThermalSimulation?.Update(profile);
        }

        public override void InitializeDecimalDigits()
        {
            // Without UUTInfo both digit fields and the three items are left as they are.
            if (UUTInfo == null) return;
            var uut = UUTInfo as TransformerWindingThermometerInfo;
            // One digit more than the resolution carries: if GetDataDigits gives 1 for the
            // resolution, both digit fields become 2.
            UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(uut.Resolution) + 1;
            UUTDecimalDigits_T = UUTDecimalDigits;
            // The items are refreshed only after both record-level digit fields have been
            // assigned.
            TestItemOfIndicator.InitializeDecimalDigits();
            TestItemOfSwitch.InitializeDecimalDigits();
            TestItemOfThermalSimulation.InitializeDecimalDigits();
        }

        #endregion

        #region 计算

        public override bool Calculate()
        {
            var noPassContentStringBuilder = new StringBuilder();

            // Resets TestResult to InCalibration, empties NoPassContent and clears results of
            // checked composite items before anything is recomputed.
            ClearResultData();

            #region 不计算不通过内容的测试项目

            // Plain items are not computed here; their status is already set and is only read to
            // add a failure line with its note.
            if (TestItemOfAppearanceCheck.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED") + TestItemOfAppearanceCheck.AdditionalNote);
            #endregion

            // Each composite item computes itself and appends its own failure lines, so
            // NoPassContent lists failures in item order: appearance, indicator, switch, thermal
            // simulation, insulation resistance, insulation strength.
            TestItemOfIndicator.Calculate(noPassContentStringBuilder);
            TestItemOfSwitch.Calculate(noPassContentStringBuilder);
            TestItemOfThermalSimulation.Calculate(noPassContentStringBuilder);

            if (TestItemOfInsulationResistance.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSOLUTEDRESUNQUALIFIED") + TestItemOfInsulationResistance.AdditionalNote);

            if (TestItemOfInsulationStrength.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSULATIONSTRENGTHUNQUALIFIED") + TestItemOfInsulationStrength.AdditionalNote);

            NoPassContent = noPassContentStringBuilder.ToString();
            // Pass needs every item to be Pass or NotCalibration; any InCalibration or UnPass item
            // fails the record, and a record with all six items NotCalibration counts as passed.
            var pass = TestItems.All(t =>
                t.TestItemStatus == CalibrationRecordTestItemStatus.Pass ||
                t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration
                );
            if (pass)
            {
                TestResult = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                TestResult = CalibrationRecordTestItemStatus.UnPass;
            }
            return pass;
        }
        #endregion

        /// <summary>
        /// Threshold is inclusive: 20 returns true, 19.9 returns false.
        /// </summary>
        bool JudgeInsulationResistance(double value)
        {
            if (value >= 20)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Recomputes only the three composite items into the caller's builder and leaves
        /// TestResult and NoPassContent unchanged; true when each of the three is Pass or
        /// NotCalibration.
        /// </summary>
        public override bool CalculateAllSetpoints(StringBuilder noPassContentStringBuilder)
        {
            TestItemOfIndicator.Calculate(noPassContentStringBuilder);
            TestItemOfSwitch.Calculate(noPassContentStringBuilder);
            TestItemOfThermalSimulation.Calculate(noPassContentStringBuilder);

            var indicator=
                TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.Pass||
                TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration;
            var switchOfIndicator=
                TestItemOfSwitch.TestItemStatus == CalibrationRecordTestItemStatus.Pass||
                TestItemOfSwitch.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration;
            var simulation=
                TestItemOfThermalSimulation.TestItemStatus == CalibrationRecordTestItemStatus.Pass||
                TestItemOfThermalSimulation.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration;
            
            return indicator && switchOfIndicator && simulation;

        }

        /// <summary>
        /// Clears measured data of checked composite items through ClearData; unchecked items and
        /// the three plain items keep their state.
        /// </summary>
        public override void Clear()
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;
            if (TestItemOfIndicator != null && TestItemOfIndicator.IsCheck)
            {
                TestItemOfIndicator.ClearData();
            }
            if (TestItemOfSwitch != null && TestItemOfSwitch.IsCheck)
            {
                TestItemOfSwitch.ClearData();
            }
            if (TestItemOfThermalSimulation != null && TestItemOfThermalSimulation.IsCheck)
            {
                TestItemOfThermalSimulation.ClearData();
            }
        }

        /// <summary>
        /// Like Clear, but calls ClearResultData on checked composite items, which Calculate uses
        /// before recomputing.
        /// </summary>
        public override void ClearResultData()
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;
            if (TestItemOfIndicator != null && TestItemOfIndicator.IsCheck)
            {
                TestItemOfIndicator.ClearResultData();
            }
            if (TestItemOfSwitch != null && TestItemOfSwitch.IsCheck)
            {
                TestItemOfSwitch.ClearResultData();
            }
            if (TestItemOfThermalSimulation != null && TestItemOfThermalSimulation.IsCheck)
            {
                TestItemOfThermalSimulation.ClearResultData();
            }
        }

        /// <summary>
        /// 当前检定数据是否有效（检定数据是否保存和导出）
        /// </summary>
        /// <returns></returns>
        public override bool IsValidData()
        {
            // A record whose six items are all NotCalibration is invalid, even though Calculate
            // would call it passed.
            if (TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration))//测试项目均为不检定，无效
                return false;

            // When GetIsVisualTestItemPass returns false the record is valid at once and the
            // composite items are not checked at all.
            if (!GetIsVisualTestItemPass())
                return true;

            // Otherwise each composite item must be valid; the first invalid one returns false.
            if (!TestItemOfIndicator.IsValidData()) return false;

            if (!TestItemOfSwitch.IsValidData()) return false;

            if (!TestItemOfThermalSimulation.IsValidData()) return false;

            return true;
        }

        /// <summary>
        /// 数据赋值
        /// </summary>
        public override void AssignmentData()
        {
            // Passes the call to the three composite items in the same order used by Calculate.
            TestItemOfIndicator.AssignmentData();
            TestItemOfSwitch.AssignmentData();
            TestItemOfThermalSimulation.AssignmentData();
        }
        /// <summary>
        /// 数据关联
        /// </summary>
        public override void DataMapping()
        {
            // Base mapping runs first, then each composite item maps against this record.
            base.DataMapping();

            TestItemOfIndicator.DataMapping(this);
            TestItemOfSwitch.DataMapping(this);
            TestItemOfThermalSimulation.DataMapping(this);
        }
        /// <summary>
        /// 将所有点的数据更新到TestData
        /// </summary>
        public override void UpdateAllSetPointDataReferenceToTestData()
        {
            // Base update runs first; then only checked items with a non-null set-point list pass
            // their points on.
            base.UpdateAllSetPointDataReferenceToTestData();
            if (TestItemOfIndicator.IsCheck && TestItemOfIndicator.SetPointDatas != null)
            {
                // The typed foreach casts each element, so an element of another type throws
                // InvalidCastException; for the indicator only the nested round-trip points are
                // passed, not the outer final-result points, and null entries are skipped.
                foreach (TemperatureDUTSetPointDataFinalResultBase setPointData in TestItemOfIndicator.SetPointDatas)
                {
                    if (setPointData != null)
                    {
                        if (setPointData.RoundTripSetPointData != null)
                            foreach (
                                TemperatureDUTRoundTripSetPointDataBase roundSetPointData in
                                    setPointData.RoundTripSetPointData)
                            {
                                UpdateSetPointDataReferenceToTestData(roundSetPointData);
                            }
                    }
                }
            }
            if (TestItemOfSwitch.IsCheck && TestItemOfSwitch.SetPointDatas != null)
            {
                // Switch and thermal simulation points are passed directly, one call per element.
                foreach (TemperatureSwitchSetPointDataBase setPointData in TestItemOfSwitch.SetPointDatas)
                {
                    UpdateSetPointDataReferenceToTestData(setPointData);
                }
            }
            if (TestItemOfThermalSimulation.IsCheck && TestItemOfThermalSimulation.SetPointDatas != null)
            {
                foreach (TemperatureThermalSimulationSetPointDataBase setPointData in TestItemOfThermalSimulation.SetPointDatas)
                {
                    UpdateSetPointDataReferenceToTestData(setPointData);
                }
            }
        }


        #region 重复测量数据
        /// <summary>
        /// 获取示值误差不确定度中重复性效应的数据源
        /// </summary>
        /// <param name="setpoint"></param>
        /// <param name="setpointUnit"></param>
        /// <param name="uncertaintyUnit"></param>
        /// <param name="setpointIndex"></param>
        /// <param name="dataSourceTypeID"></param>
        /// <returns></returns>
        public override ObservableCollection<SingleGroupRepeatabiletyData> GetIndicationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            // Hands off to an overload with the indicator item as data source; setpointIndex is
            // not forwarded.
            return this.GetIndicationRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, dataSourceTypeID, TestItemOfIndicator);
        }

        /// <summary>
        /// Fills Datas for the Type A repeatability component of one indicator set point; the
        /// parsed data source picks UUT readings or reference temperatures, and any other source
        /// adds nothing.
        /// </summary>
        protected override void GetUncertaintyRepTData(int dataSourceTypeID, TemperatureIndicatorSetPointDataBase setPointData, ObservableCollection<SetPointDataValue> Datas,
            Selbera.Domain.Unit targetUnit)
        {
            //单个被检读数
            var DataSource = Cal2.DomainModel.Uncertainty.Components.ComponentDataSources.TypeAComponentDataSource.Parse(dataSourceTypeID);
            // The set point is cast with as, so it must be of that set-point type for its reading
            // lists to be reached.
            if (DataSource == Cal2.DomainModel.Uncertainty.Components.ComponentDataSources.TypeAComponentDataSource.FromData)
            {
                (setPointData as Cal2.DomainModel.Calibration.SetPointData.Temperatures.TransformerWindingThermometerSetPointData).UUTData.All(t =>
                {
                    try
                    {
                        // Each reading is parsed as a quantity in the set point's temperature unit
                        // and converted to targetUnit, keeping the reading's own digits.
                        Datas.Add(new SetPointDataValue { DecimalDigits = t.DecimalDigits, Value = Selbera.Domain.PhysicalQuantity.Parse(t.Value, setPointData.TemperatureSetPoint.Unit).ToUnit(targetUnit).Value });//显示为小数点后的位数
                    }
                    catch
                    {
                        // Any exception during parsing or conversion adds the raw, unconverted
                        // value instead, so Datas always gets one entry per reading.
                        Datas.Add(new SetPointDataValue { DecimalDigits = t.DecimalDigits, Value = t.Value });
                    }
                    // All is used only as a loop: returning true keeps it going over every
                    // reading, and its result is discarded.
                    return true;
                });
            }
            //标准温度数据
            else if (DataSource == Cal2.DomainModel.Uncertainty.Components.ComponentDataSources.TypeAComponentDataSource.FromRefData)
            {
                (setPointData as Cal2.DomainModel.Calibration.SetPointData.Temperatures.TransformerWindingThermometerSetPointData).RefTemperatureData.All(t =>
                {
                    try
                    {
                        // Reference temperatures are converted the same way as the UUT readings
                        // above.
                        Datas.Add(new SetPointDataValue { DecimalDigits = t.DecimalDigits, Value = Selbera.Domain.PhysicalQuantity.Parse(t.Value, setPointData.TemperatureSetPoint.Unit).ToUnit(targetUnit).Value });
                    }
                    catch
                    {
                        // Unconvertible reference values are also added raw, keeping the entry
                        // count equal to the reading count.
                        Datas.Add(new SetPointDataValue { DecimalDigits = t.DecimalDigits, Value = t.Value });
                    }
                    // Returning true makes All visit every reference reading.
                    return true;
                });
            }
        }

        /// <summary>
        /// 获取温度设定偏差不确定度中重复性效应的数据源
        /// </summary>
        /// <param name="setpoint"></param>
        /// <param name="setpointUnit"></param>
        /// <param name="uncertaintyUnit"></param>
        /// <param name="setpointIndex"></param>
        /// <param name="dataSourceTypeID"></param>
        /// <returns></returns>
        public override ObservableCollection<SingleGroupRepeatabiletyData> GetSetPointDeviationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            // Set-point deviation repeatability is drawn from the switch item; setpointIndex is
            // not forwarded.
            return this.GetSetPointDeviationRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, dataSourceTypeID, TestItemOfSwitch);
        }
        /// <summary>
        /// 获取温度偏差不确定度中重复性效应的数据源
        /// </summary>
        /// <param name="setpoint"></param>
        /// <param name="setpointUnit"></param>
        /// <param name="uncertaintyUnit"></param>
        /// <param name="setpointIndex"></param>
        /// <param name="dataSourceTypeID"></param>
        /// <returns></returns>
        public override ObservableCollection<SingleGroupRepeatabiletyData> GetDifferentialGapRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            // The differential gap source is the switch item as well, through the matching
            // overload.
            return this.GetDifferentialGapRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, dataSourceTypeID, TestItemOfSwitch);
        }

        #endregion

        #endregion
    }
}
