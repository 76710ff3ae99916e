using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
using Cal2.MetrologyBase;
using System;
using Selbera.Domain;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Collections;
using Cal2.DomainModel.Calibration.UUTInfo.Noise;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using Unit = Selbera.Domain.Unit;

namespace Cal2.DomainModel.Calibration.TestData.Temperatures
{
    /// <summary>
    /// JJF1908-2021,温度仪表校准
    /// </summary>
    [Serializable]
    public class JJF1908_2021_TestData : TemperatureTestData
    {
        #region Constructor

        /// <summary>
        /// The constructor builds the test items before Initialize runs, because
        /// InitializeDecimalDigits dereferences the indicator, switch and angular adjustment items
        /// without null checks.
        /// </summary>
        public JJF1908_2021_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, ObservableCollection<CalibrationItem> calItemsSetting)
            : base(uutInfo, profile)
        {
            InitialCalibrationItems(calItemsSetting);

            Initialize();
        }

        #endregion Constructor

        #region Implementation of ITestData
        public override ObservableCollection<TestItemBase> TestItems
        {
            get
            {
                // This is a new collection on every call. It is the set Calculate and IsValidData
                // judge over, so an item left out here never affects the overall result.
                return new ObservableCollection<TestItemBase> { TestItemOfAppearanceCheck, TestItemOfIndicator,TestItemOfAngularAdjustmentError, TestItemOfSwitch, TestItemOfInsulationResistance };
            }
        }

        public override ObservableCollection<TestItemBase> VisualTestItems
        {
            get
            {
                // The indicator and switch items are left out because they are judged from set
                // point data, not by visual inspection.
                return new ObservableCollection<TestItemBase> { TestItemOfAppearanceCheck, TestItemOfAngularAdjustmentError, TestItemOfInsulationResistance };
            }
        }

        #region 目视检查测试项

        private TestResultItemWithBool _TestItemOfAppearanceCheck;
        /// <summary>
        /// 目视检查测试项
        /// </summary>
        public TestResultItemWithBool TestItemOfAppearanceCheck
        {
            get
            {
                return _TestItemOfAppearanceCheck;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfAppearanceCheck, value, () => TestItemOfAppearanceCheck);
            }
        }

        #endregion

        #region 指标偏差(示值误差、回程误差、重复性)

        private JJF1908_2021_IndicatorTestDataItem _TestItemOfIndicator;
        /// <summary>
        /// 指标偏差(示值误差、回程误差、重复性)
        /// </summary>
        public JJF1908_2021_IndicatorTestDataItem TestItemOfIndicator
        {
            get { return _TestItemOfIndicator; }
            set
            {
                SetPropertyValue(ref _TestItemOfIndicator, value, () => TestItemOfIndicator);
            }
        }
        #endregion

        #region 角度调整误差

        private JJF1908_2021_AngularAdjustmentTestDataItem _TestItemOfAngularAdjustmentError;
        /// <summary>
        /// 角度调整误差测试项
        /// </summary>
        public JJF1908_2021_AngularAdjustmentTestDataItem TestItemOfAngularAdjustmentError
        {
            get { return _TestItemOfAngularAdjustmentError; }
            set
            {
                SetPropertyValue(ref _TestItemOfAngularAdjustmentError, value, () => TestItemOfAngularAdjustmentError);
            }
        }

        public bool AngularAdjustmentWithData
        {
            get
            {
                // This is always true, so angular adjustment is always treated as carrying
                // measured data.
                return true;
            }
        }
        #endregion

        #region 切换示值装置设定点偏差

        private JJF1908_2021_SwitchTestDataItem _TestItemOfSwitch;
        /// <summary>
        /// 切换示值装置设定点偏差:设定点偏差(设定点判定值测试)
        /// </summary>
        public JJF1908_2021_SwitchTestDataItem TestItemOfSwitch
        {
            get { return _TestItemOfSwitch; }
            set
            {
                SetPropertyValue(ref _TestItemOfSwitch, value, () => TestItemOfSwitch);
            }
        }
        #endregion

        #region 绝缘电阻测试项
        private TestResultItemWithValue _TestItemOfInsulationResistance;
        /// <summary>
        /// 绝缘电阻测试项
        /// </summary>
        public TestResultItemWithValue TestItemOfInsulationResistance
        {
            get
            {
                return _TestItemOfInsulationResistance;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfInsulationResistance, value, () => TestItemOfInsulationResistance);
            }
        }

        #endregion
        #endregion Implementation of ITestData

        #region Overrides of TestData

        #region Method

        /// <summary>
        /// 根据设置的校准项初始化<see cref="TestData"/>.
        /// </summary>
        /// <param name="calItemsSetting"></param>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            var allCalItems = GetCurrentCalItemsSetting(calItemsSetting);

            #region 通用
            //目视检查
            if (TestItemOfAppearanceCheck == null)
                TestItemOfAppearanceCheck = new TestResultItemWithBool("AppearanceCheck");
            // FirstOrDefault hands null to Initialize when no configured calibration item has a
            // matching code.
            TestItemOfAppearanceCheck.Initialize(allCalItems.Where(t => t.Code == TestItemOfAppearanceCheck.CalibrationItemCode).FirstOrDefault());
            //指标偏差(示值误差、回程误差、重复性)
            if (TestItemOfIndicator == null)
                TestItemOfIndicator = new JJF1908_2021_IndicatorTestDataItem(this);
            // Sub-items are created only when missing, so their existing results are kept when
            // this method runs again on the same data.
            if (TestItemOfIndicator.IsCheck)
            {
                //示值误差默认勾选
                if (TestItemOfIndicator.TestItemOfReadingError == null)
                    TestItemOfIndicator.TestItemOfReadingError = new TestResultItemWithError("ReadingError")
                    { IsCheck = true, TestItemStatus = CalibrationRecordTestItemStatus.InCalibration };
                if (TestItemOfIndicator.TestItemOfHysteresisError == null)
                    TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError");
                //根据配置项是否有走返程，来确定该项是否能勾选
                TestItemOfIndicator.TestItemOfHysteresisError.Initialize(allCalItems, IsRoundTrip);
                //根据配置项是否有组数大于1，来确定该项是否能勾选
                if (TestItemOfIndicator.TestItemOfDataDifference == null)
                    TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("RepeatabilityError");
                // Repeatability can be selected only when the profile asks for more than one
                // group. With a single group there is nothing to compare.
                TestItemOfIndicator.TestItemOfDataDifference.Initialize(allCalItems, TestItemOfIndicator.CalibrationItemProfile.Groups > 1);


            }
            else
            {
                // When the indicator is not checked, all three sub-items are replaced with fresh,
                // unconfigured instances. Any earlier state is discarded.
                TestItemOfIndicator.TestItemOfReadingError = new TestResultItemWithError("ReadingError");
                TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError");
                TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("RepeatabilityError");
            }

            //设定点的偏差(设定点判定值测试)
            if (TestItemOfSwitch == null)
                TestItemOfSwitch = new JJF1908_2021_SwitchTestDataItem(this);
            if (TestItemOfSwitch.IsCheck)
            {
                if (TestItemOfSwitch.TestItemOfSetPointError == null)
                    TestItemOfSwitch.TestItemOfSetPointError = new TestResultItemWithError("SetPointDeviation");//切换超限误差
                // Unlike hysteresis and repeatability, set point deviation and differential gap
                // are always allowed to be selected.
                TestItemOfSwitch.TestItemOfSetPointError.Initialize(allCalItems, true);
                if (TestItemOfSwitch.TestItemOfDifferentialGap == null)
                    TestItemOfSwitch.TestItemOfDifferentialGap = new TestResultItemWithError("DifferentialGap");
                TestItemOfSwitch.TestItemOfDifferentialGap.Initialize(allCalItems, true);

            }
            else
            {
                // As with the indicator, an unchecked switch item gets fresh sub-items, and
                // previous results are dropped.
                TestItemOfSwitch.TestItemOfSetPointError = new TestResultItemWithError("SetPointDeviation");
                TestItemOfSwitch.TestItemOfDifferentialGap = new TestResultItemWithError("DifferentialGap");

            }

            //角度调整误差
            if (TestItemOfAngularAdjustmentError == null)
                TestItemOfAngularAdjustmentError = new JJF1908_2021_AngularAdjustmentTestDataItem("AngularAdjustmentError", SetPointUnitString, 0, AngularAdjustmentErrorJudgeMethod);
            TestItemOfAngularAdjustmentError.Initialize(allCalItems.Where(t => t.Code == TestItemOfAngularAdjustmentError.CalibrationItemCode).FirstOrDefault());
            //绝对绝缘电阻测试
            if (TestItemOfInsulationResistance == null)
                TestItemOfInsulationResistance = new TestResultItemWithValue("InsulationResistance", "MΩ", 21, JudgeInsulationResistance);
            // This Initialize may enable insulation resistance from the configuration. The check
            // below runs afterwards so it can override that.
            TestItemOfInsulationResistance.Initialize(allCalItems.Where(t => t.Code == TestItemOfInsulationResistance.CalibrationItemCode).FirstOrDefault());
            //未测设定点偏差时不测绝缘电阻
            if (TestItemOfSwitch.IsCheck == false)
            {
                // Insulation resistance is forced off whenever the switch item is not checked,
                // whatever the configuration says.
                TestItemOfInsulationResistance.IsCheck = false;
            }
            #endregion

        }

        public override void Initialize()
        {
            InitializeDecimalDigits();
        }

        public override void InitilizeProfile(CalibrationProfileBase profile)
        {
            // A null profile is ignored, and the current Profile and item settings stay unchanged.
            if (profile == null)
                return;
            Profile = profile;
            if (TestItemOfIndicator != null)
                TestItemOfIndicator.Initialize(profile);
            if (TestItemOfSwitch != null)
                TestItemOfSwitch.Initialize(profile);
        }
        public override void UpdateProfile(TemperatureCalibrationProfile profile)
        {
            if (profile == null)
                return;
            Profile = profile;
            // Unlike InitilizeProfile, this updates existing item settings in place rather than
            // reinitializing them.
            TestItemOfIndicator?.Update(profile);
            TestItemOfSwitch?.Update(profile);
        }

        #region Overrides of TestData

        #region Method

        public override void InitializeDecimalDigits()
        {
            if (UUTInfo == null)
                return;
            // UUTInfo must be a BimetalThermometerInfo here. Any other type makes uutInfo null,
            // and the next line throws.
            var uutInfo = UUTInfo as BimetalThermometerInfo;
            // Digits are derived from one tenth of the instrument resolution. For example, a
            // resolution of 1 gives 0.1, so results carry one more decimal than the scale shows.
            UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution / 10);
            UUTDecimalDigits_T = UUTDecimalDigits;
            TestItemOfIndicator.InitializeDecimalDigits();
            TestItemOfSwitch.InitializeDecimalDigits();
            TestItemOfAngularAdjustmentError.InitializeDecimalDigits(uutInfo, UUTDecimalDigits_T);

        }

        #endregion

        #endregion

        #region Method

        public override bool Calculate()
        {
            var noPassStringBuilder = new StringBuilder();
            // Previous results and failure notes are cleared first, so repeated calls do not stack
            // notes or keep stale statuses.
            ClearResultData();

            //目视检查
            if (TestItemOfAppearanceCheck.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                noPassStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED") + TestItemOfAppearanceCheck.AdditionalNote);
            }
            // The indicator and switch items append their own failure notes to the shared builder.
            TestItemOfIndicator.Calculate(noPassStringBuilder);
            TestItemOfSwitch.Calculate(noPassStringBuilder);
            // The angular adjustment status is only current after its own Calculate, so this call
            // must come before the status check below.
            TestItemOfAngularAdjustmentError.Calculate();
            if (TestItemOfAngularAdjustmentError.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                noPassStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ANGEL_ADJUSTMENT_ERROR_UNQUALIFIED") + TestItemOfAngularAdjustmentError.AdditionalNote);
            }

            if(TestItemOfInsulationResistance.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                noPassStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSOLUTEDRESUNQUALIFIED") + TestItemOfInsulationResistance.AdditionalNote);
            }
            NoPassContent = noPassStringBuilder.ToString();
            // NotCalibration counts as passing, so items that were not selected do not fail the
            // record.
            var pass = TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.Pass || t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);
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

        /// <summary>
        /// 判定角度调整误差测试的合格与否
        /// </summary>
        /// <param name="value">角度调整误差</param>
        /// <returns>判定合格与否</returns>
        public bool AngularAdjustmentErrorJudgeMethod(double value)
        {
            var uutInfo = UUTInfo as TemperatureUUTInfo;
            if (uutInfo != null && uutInfo.Accuracy != null)
            {
                // The limit is 1% of the measuring range span, inclusive. For example, a span of 0
                // to 200 gives ±2.
                return Math.Abs(value) <= uutInfo.MeasureRange.GetSpan() * 0.01;
            }
            // When the UUT info is not temperature info or has no accuracy, the result is judged
            // as not passing.
            return false;
        }

        /// <summary>
        /// 校准项和判定方法如下：绝对绝缘电阻：产品规定的技术性能：应不小于20MΩ
        /// </summary>
        bool JudgeInsulationResistance(double value)
        {
            // The threshold is inclusive: exactly 20 MΩ passes.
            return value >= 20;
        }

        /// <summary>
        /// 计算所有设定点的校准项是否通过
        /// </summary>
        public override bool CalculateAllSetpoints(StringBuilder noPassContentStringBuilder)
        {
            TestItemOfIndicator.Calculate(noPassContentStringBuilder);
            TestItemOfSwitch.Calculate(noPassContentStringBuilder);

            // Only the indicator and switch are judged here. Appearance, angular adjustment and
            // insulation resistance are not considered.
            return (TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.Pass || TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration) && (TestItemOfSwitch.TestItemStatus == CalibrationRecordTestItemStatus.Pass || TestItemOfSwitch.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);

        }
        /// <summary>
        /// 清除所有数据，包括设置点的采集数据和目视检查数据
        /// </summary>
        public override void Clear()
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;
            // Only checked items are cleared. Unchecked items keep their data, and the appearance,
            // angular adjustment and insulation items are not touched here.
            if (TestItemOfIndicator != null && TestItemOfIndicator.IsCheck)
            {
                TestItemOfIndicator.ClearData();
            }

            if (TestItemOfSwitch != null && TestItemOfSwitch.IsCheck)
            {
                TestItemOfSwitch.ClearData();
            }

        }
        /// <summary>
        /// 只清除测试相关的数据，不包括设置点的采集数据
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
        }
        /// <summary>
        /// 验证是否是合格的数据
        /// </summary>
        /// <returns></returns>
        public override bool IsValidData()
        {
            //指导全局NotCalibration时判定
            if (TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration))
                return false;
            // When a visual item has failed, the data is accepted as valid without checking
            // indicator or switch data, because the record already fails on visual grounds.
            if (!GetIsVisualTestItemPass())
                return true;
            // Indicator and switch data are validated only after the visual items have passed.
            if (!TestItemOfIndicator.IsValidData())
                return false;
            if (!TestItemOfSwitch.IsValidData()) 
                return false;
            return true;
        }

        public override void AssignmentData()
        {
            TestItemOfIndicator.AssignmentData();
            TestItemOfSwitch.AssignmentData();
        }


        public override void DataMapping()
        {
            base.DataMapping();
            TestItemOfIndicator.DataMapping(this);
            TestItemOfSwitch.DataMapping(this);
        }
        public override void UpdateAllSetPointDataReferenceToTestData()
        {
            base.UpdateAllSetPointDataReferenceToTestData();
            // Indicator set points hold nested round-trip data, so each inner entry is re-linked.
            // Switch set points are re-linked directly.
            if (TestItemOfIndicator.IsCheck && TestItemOfIndicator.SetPointDatas != null)
            {
                foreach (var item in TestItemOfIndicator.SetPointDatas)
                {
                    if (item != null && item.RoundTripSetPointData != null)
                    {
                        foreach (var roundItems in item.RoundTripSetPointData)
                        {
                            UpdateSetPointDataReferenceToTestData(roundItems);
                        }
                    }
                }
            }
            if (TestItemOfSwitch.IsCheck && TestItemOfSwitch.SetPointDatas != null)
            {
                foreach (var item in TestItemOfSwitch.SetPointDatas)
                {
                    UpdateSetPointDataReferenceToTestData(item);
                }
            }

        }
        /// <summary>
        /// 获取示值误差设定点的重复性数据，若设定点无效将返回null
        /// 判定使用
        /// 注意：如果没有返回过程，将使用升程的重复性数据作为返回值来计算
        /// 有返回过程的测试项：示值误差
        /// </summary>
        public override ObservableCollection<SingleGroupRepeatabiletyData> GetIndicationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            // This delegates to the shared base routine, scoped to the indicator item's set
            // points.
            return GetIndicationRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, dataSourceTypeID, TestItemOfIndicator);
        }

        protected override void GetUncertaintyRepTData(int dataSourceTypeID, TemperatureIndicatorSetPointDataBase setPointData, ObservableCollection<SetPointDataValue> Datas, Unit targetUnit)
        {
            // TypeAComponentDataSource.Parse decides whether the UUT readings or the reference
            // readings feed the Type A component. Any other source adds nothing.
            var ds = TypeAComponentDataSource.Parse(dataSourceTypeID);
            if (ds == TypeAComponentDataSource.FromData)
            {
                (setPointData as BimetalThermometerSetPointData).UUTData.All(t => {
                    try
                    {
                        // Values are converted from the set point unit into the uncertainty unit,
                        // so all entries share one unit.
                        Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = Selbera.Domain.PhysicalQuantity.Parse(t.Value, setPointData.TemperatureSetPoint.Unit).ToUnit(targetUnit).Value });
                    }
                    catch
                    {
                        // If parsing or unit conversion throws, the raw value is added
                        // unconverted, in the set point unit.
                        Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = t.Value });

                    }
                    return true;
                });
            }
            else if (ds == TypeAComponentDataSource.FromRefData)
            {
                (setPointData as BimetalThermometerSetPointData).RefTemperatureData.All(t => {
                    try
                    {
                        // The same conversion applies to the reference readings.
                        Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = Selbera.Domain.PhysicalQuantity.Parse(t.Value, setPointData.TemperatureSetPoint.Unit).ToUnit(targetUnit).Value });
                    }
                    catch
                    {
                        // On a conversion failure the raw reference value is kept, as with the UUT
                        // readings.
                        Datas.Add(new SetPointDataValue() { DecimalDigits = t.DecimalDigits, Value = t.Value });

                    }
                    return true;
                });
            }
        }
        /// <summary>
        /// 获取设定点偏差的重复性数据，若设定点无效将返回null
        /// </summary>
        public override ObservableCollection<SingleGroupRepeatabiletyData> GetSetPointDeviationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            // Both switch quantities draw their repeatability data from the switch item's set
            // points.
            return GetSetPointDeviationRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, dataSourceTypeID, TestItemOfSwitch);
        }

        /// <summary>
        /// 获取切换差的重复性数据，若设定点无效将返回null
        /// </summary>
        public override ObservableCollection<SingleGroupRepeatabiletyData> GetDifferentialGapRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            return GetDifferentialGapRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, dataSourceTypeID, TestItemOfSwitch);
        }
        #endregion
        #endregion

        #endregion Method
    }
}
