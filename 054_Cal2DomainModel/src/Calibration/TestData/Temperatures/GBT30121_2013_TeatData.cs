/*
 * Holds the calibration record for one resistance thermometer under test. It combines five test
 * items (appearance, insulation resistance at normal and high temperature, stability, and the
 * indication item with its error sub-items), judges them, and can fit R0, A, B and C coefficients
 * from the indication set points. The constructor must run InitialCalibrationItems before
 * Initialize, because the decimal-digit setup calls into the indication item. Calculate clears the
 * old results and collects a localized failure message for each failed item. It then lets the
 * indication item add its own messages and optionally runs the coefficient fit. The uncertainty
 * helpers at the end turn raw set-point readings into unit-converted values.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem.Temperatures.RTD;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.MetrologyBase.Temperatures.Conversions.RTD;
using Cal2.DomainModel.Calibration.Profiles.Temperature;

namespace Cal2.DomainModel.Calibration.TestData.Temperatures
{

    /// <summary>
    /// 铂电阻温度计测试数据。
    /// </summary>
    [Serializable]
    public class GBT30121_2013_TeatData : TemperatureTestData
    {
        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="uutInfo">uut基本信息</param>
        /// <param name="profile">检定规范</param>
        /// <param name="calItemsSetting">检定项设定</param>
        public GBT30121_2013_TeatData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, ObservableCollection<CalibrationItem> calItemsSetting)
            : base(uutInfo, profile)
        {

            // Creates or reuses every test item. This has to come before Initialize, whose
            // InitializeDecimalDigits dereferences TestItemOfIndicator.
            InitialCalibrationItems(calItemsSetting);

            Initialize();
        }

        /// <summary>
        /// 所有的检定项。
        /// </summary>
        public override ObservableCollection<TestItemBase> TestItems
        {
            get
            {
                // A new collection is built on every read, so adding or removing entries in the
                // result never changes this object. The fixed order is appearance, insulation,
                // high-temperature insulation, stability, indication; Calculate and IsValidData
                // judge over exactly these five.
                return new ObservableCollection<TestItemBase>
                {
                    TestItemOfAppearanceCheck,
                    TestItemOfInsulationResistance,
                    TestItemOfInsulationResistance_High,
                    TestItemOfStability,
                    TestItemOfIndicator
                };
            }
        }

        /// <summary>
        /// 所有的外观检定项。
        /// </summary>
        public override ObservableCollection<TestItemBase> VisualTestItems
        {
            get
            {
                // The same items as TestItems without the indication item, again as a fresh
                // collection on each read.
                return new ObservableCollection<TestItemBase>
                {
                    TestItemOfAppearanceCheck,
                    TestItemOfInsulationResistance,
                    TestItemOfInsulationResistance_High,
                    TestItemOfStability
                };
            }
        }

        #region winspc 检查项 属性

        private TestResultItemWithBool _TestItemOfAppearanceCheck;
        /// <summary>
        /// 外观检查。
        /// </summary>
        public TestResultItemWithBool TestItemOfAppearanceCheck
        {
            get { return _TestItemOfAppearanceCheck; }
            set { SetPropertyValue(ref _TestItemOfAppearanceCheck, value, () => TestItemOfAppearanceCheck); }
        }

        private TestResultItemWithValue _TestItemOfInsulationResistance;
        /// <summary>
        /// 绝缘电阻。
        /// </summary>
        public TestResultItemWithValue TestItemOfInsulationResistance
        {
            get { return _TestItemOfInsulationResistance; }
            set { SetPropertyValue(ref _TestItemOfInsulationResistance, value, () => TestItemOfInsulationResistance); }
        }

        private TestResultItemWithValue _TestItemOfInsulationResistance_High;
        /// <summary>
        /// 绝缘电阻高温。
        /// </summary>
        public TestResultItemWithValue TestItemOfInsulationResistance_High
        {
            get { return _TestItemOfInsulationResistance_High; }
            set { SetPropertyValue(ref _TestItemOfInsulationResistance_High, value, () => TestItemOfInsulationResistance_High); }
        }

        private TestResultItemWithBool _TestItemOfStability;
        /// <summary>
        /// 稳定性。
        /// </summary>
        public TestResultItemWithBool TestItemOfStability
        {
            get { return _TestItemOfStability; }
            set { SetPropertyValue(ref _TestItemOfStability, value, () => TestItemOfStability); }
        }

        private GBT30121_2013_IndicatorTestDataItem _TestItemOfIndicator;
        /// <summary>
        /// 示值检查。
        /// </summary>
        public GBT30121_2013_IndicatorTestDataItem TestItemOfIndicator
        {
            get { return _TestItemOfIndicator; }
            set { SetPropertyValue(ref _TestItemOfIndicator, value, () => TestItemOfIndicator); }
        }
        #endregion

        #region 计量特性属性

        /// <summary>
        /// Fixed limit for normal-temperature insulation resistance, in the "MΩ" unit given when
        /// the item is created. It is both the tolerance passed to that item and the threshold in
        /// JudgeInsulationResistance.
        /// </summary>
        private const double TOLERANCE_OF_ELECTRODE_DIAMETERITEM_VALUE = 100;

        /// <summary>
        /// R0。
        /// </summary>
        private double _R0;
        public double R0
        {
            get { return _R0; }

            // Every assignment also refreshes R0String: NaN shows "---", and any other value is
            // rounded to UUTDecimalDigits. A later change of UUTDecimalDigits does not reformat
            // the string until R0 is set again.
            set
            {
                SetPropertyValue(ref _R0, value, () => R0);

                if (double.IsNaN(value))
                    R0String = "---";
                else
                    R0String = DecimalDigitsRound.Round(value, UUTDecimalDigits);
            }
        }

        /// <summary>
        /// Starts as "---" even though _R0 starts at 0, so the text and the number only agree after
        /// the first assignment.
        /// </summary>
        private string _R0String = "---";
        public string R0String
        {
            get { return _R0String; }
            set { SetPropertyValue(ref _R0String, value, () => R0String); }
        }

        /// <summary>
        /// 计量特性 拟合参数A。
        /// </summary>
        private double _ParameterA;
        public double ParameterA
        {
            get { return _ParameterA; }

            // Non-NaN values are shown in "E" format, six decimals and a three-digit exponent; for
            // example 0.0039083 becomes "3.908300E-003".
            set
            {
                SetPropertyValue(ref _ParameterA, value, () => ParameterA);

                if (double.IsNaN(value))
                    ParameterAString = "---";
                else
                    ParameterAString = value.ToString("E");
            }
        }

        private string _ParameterAString = "---";
        public string ParameterAString
        {
            get { return _ParameterAString; }
            set { SetPropertyValue(ref _ParameterAString, value, () => ParameterAString); }
        }

        /// <summary>
        /// 计量特性 拟合参数B。
        /// </summary>
        private double _ParameterB;
        public double ParameterB
        {
            get { return _ParameterB; }

            // Same display rule as ParameterA: NaN becomes "---", any other value uses "E" format.
            set
            {
                SetPropertyValue(ref _ParameterB, value, () => ParameterB);

                if (double.IsNaN(value))
                    ParameterBString = "---";
                else
                    ParameterBString = value.ToString("E");
            }
        }

        private string _ParameterBString = "---";
        public string ParameterBString
        {
            get { return _ParameterBString; }
            set { SetPropertyValue(ref _ParameterBString, value, () => ParameterBString); }
        }

        /// <summary>
        /// 计量特性 拟合参数C。
        /// </summary>
        private double _ParameterC;
        public double ParameterC
        {
            get { return _ParameterC; }

            // Same display rule as ParameterA and ParameterB.
            set
            {
                SetPropertyValue(ref _ParameterC, value, () => ParameterC);

                if (double.IsNaN(value))
                    ParameterCString = "---";
                else
                    ParameterCString = value.ToString("E");
            }
        }

        private string _ParameterCString = "---";
        public string ParameterCString
        {
            get { return _ParameterCString; }
            set { SetPropertyValue(ref _ParameterCString, value, () => ParameterCString); }
        }

        #endregion

        #region 方法

        /// <summary>
        /// 初始化检定项。
        /// </summary>
        /// <param name="calItemsSetting">检定项目适用配置。</param>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            // 获取有效的检定项目设定
            ObservableCollection<CalibrationItem> calItems = GetCurrentCalItemsSetting(calItemsSetting);


            // 外观检查
            if (TestItemOfAppearanceCheck == null)
                TestItemOfAppearanceCheck = new TestResultItemWithBool("AppearanceCheck");
            // FirstOrDefault passes null when no setting carries this item's code, and Initialize
            // receives that null. Items are only created when null, so a repeated call keeps the
            // existing objects and their data and only re-applies the settings.
            TestItemOfAppearanceCheck.Initialize(calItems.Where(t => t.Code == TestItemOfAppearanceCheck.CalibrationItemCode).FirstOrDefault());


            // 绝缘电阻
            if (TestItemOfInsulationResistance == null)
                TestItemOfInsulationResistance = new TestResultItemWithValue("InsulationResistance", "MΩ", TOLERANCE_OF_ELECTRODE_DIAMETERITEM_VALUE, JudgeInsulationResistance);
            // Judged by JudgeInsulationResistance against the fixed limit of 100.
            TestItemOfInsulationResistance.Initialize(calItems.Where(t => t.Code == TestItemOfInsulationResistance.CalibrationItemCode).FirstOrDefault());


            // 绝缘电阻-高温
            if (TestItemOfInsulationResistance_High == null)
                TestItemOfInsulationResistance_High = new TestResultItemWithValue("InsulationResistance_High", "MΩ", ToleranceOfInsulationResistance_High, JudgeInsulationResistanceHigh);
            // The tolerance argument is the limit read once, when the item is created. The judge
            // delegate reads ToleranceOfInsulationResistance_High again on every call, so only the
            // judge follows later changes of the measuring range.
            TestItemOfInsulationResistance_High.Initialize(calItems.Where(t => t.Code == TestItemOfInsulationResistance_High.CalibrationItemCode).FirstOrDefault());


            // 稳定性
            if (TestItemOfStability == null)
                TestItemOfStability = new TestResultItemWithBool("Stability");
            TestItemOfStability.Initialize(calItems.Where(t => t.Code == TestItemOfStability.CalibrationItemCode).FirstOrDefault());


            // The indication item gets this object as its owner and is not initialized from
            // calItems here. Its IsCheck flag decides how the three error sub-items below are set
            // up.
            if (TestItemOfIndicator == null)
                TestItemOfIndicator = new GBT30121_2013_IndicatorTestDataItem(this);

            // When the indication is checked, missing sub-items are created; existing ones are
            // left untouched. Reading error is always active (checked and InCalibration).
            if (TestItemOfIndicator.IsCheck)
            {
                if (TestItemOfIndicator.TestItemOfReadingError == null)
                    TestItemOfIndicator.TestItemOfReadingError = new TestResultItemWithError("ReadingError") { IsCheck = true, TestItemStatus = CalibrationRecordTestItemStatus.InCalibration };

                if (TestItemOfIndicator.TestItemOfHysteresisError == null)
                {
                    // Hysteresis error is active only for round-trip tests; otherwise it is
                    // created with default settings.
                    if (IsRoundTrip)
                        TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError") { IsCheck = true, TestItemStatus = CalibrationRecordTestItemStatus.InCalibration };
                    else
                        TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError");
                }

                if (TestItemOfIndicator.TestItemOfDataDifference == null)
                {
                    // Data difference is active only with more than one group: Groups = 2 gives a
                    // checked item, Groups = 1 a default one. CalibrationItemProfile must already
                    // be set at this point.
                    if (TestItemOfIndicator.CalibrationItemProfile.Groups > 1)
                        TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("DataDifference") { IsCheck = true, TestItemStatus = CalibrationRecordTestItemStatus.InCalibration };
                    else
                        TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("DataDifference");
                }
            }
            else
            {
                // With the indication unchecked, all three sub-items are replaced by fresh
                // defaults even if they existed, which drops any earlier results they held.
                TestItemOfIndicator.TestItemOfReadingError = new TestResultItemWithError("ReadingError");
                TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError");
                TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("DataDifference");
            }


            // DeltaTCR is matched against the literal code "DeltaTCR" and is set up whether or not
            // the indication is checked.
            if (TestItemOfIndicator.TestItemOfDeltaTCR == null)
                TestItemOfIndicator.TestItemOfDeltaTCR = new DeltaTCRTestItem("DeltaTCR");
            TestItemOfIndicator.TestItemOfDeltaTCR.Initialize(calItems.Where(t => t.Code == "DeltaTCR").FirstOrDefault());


            // 上限点差值
            if (TestItemOfIndicator.TestItemOfUpperLimitPointError == null)
                TestItemOfIndicator.TestItemOfUpperLimitPointError = new TestResultItemWithError("UpperLimitPointError");
        }

        /// <summary>
        /// 初始化其他
        /// </summary>
        public override void Initialize()
        {
            // 初始化小数点
            InitializeDecimalDigits();
        }

        /// <summary>
        /// 初始化规范参数
        /// </summary>
        /// <param name="profile">当前规程</param>
        public override void InitilizeProfile(CalibrationProfileBase profile)
        {
            // A null profile is ignored and the current Profile stays in place.
            if (profile == null)
                return;

            Profile = profile;

            // The profile reaches the indication item only if it already exists.
            if (TestItemOfIndicator != null)
                TestItemOfIndicator.Initialize(profile);
        }

        /// <summary>
        /// 规程参数更新
        /// </summary>
        /// <param name="profile"></param>
        public override void UpdateProfile(TemperatureCalibrationProfile profile)
        {
            if (profile == null)
                return;

            Profile = profile;

            // Same null rule as InitilizeProfile, but the indication item receives Update instead
            // of Initialize.
            TestItemOfIndicator?.Update(profile);
        }

        /// <summary>
        /// 初始化小数点。
        /// </summary>
        public override void InitializeDecimalDigits()
        {
            // Without UUT info the decimal digits keep their current values.
            if (UUTInfo == null)
                return;
            // UUTInfo has to be an RTDInfo; any other type gives null here, and the next line
            // throws.
            RTDInfo uutInfo = UUTInfo as RTDInfo;
            // The electrical resolution sets the digits used for resistance values such as
            // R0String, and the temperature resolution sets the digits for temperatures. The casts
            // to int drop any fraction.
            UUTDecimalDigits = (int)uutInfo.ElectricalResolution;
            this.UUTDecimalDigits_T = (int)uutInfo.Resolution;
            // The indication item must exist by now, which the constructor order guarantees.
            TestItemOfIndicator.InitializeDecimalDigits();
        }

        /// <summary>
        /// 计算示值数据。
        /// </summary>
        public override bool Calculate()
        {
            // Collects one line per failed item and ends up in NoPassContent.
            StringBuilder noPassContentStringBuilder = new StringBuilder();

            // Clearing first resets TestResult, NoPassContent and the coefficients to NaN, so a
            // run that skips the fit never shows stale coefficients.
            ClearResultData();

            // For each item that failed, a localized message plus the item's own note is appended;
            // the order of the checks gives the order of the lines.
            if (TestItemOfAppearanceCheck.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED") + TestItemOfAppearanceCheck.AdditionalNote);
            }

            if (TestItemOfInsulationResistance.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSOLUTED_R_NORMAL_T_UNQUALIFIED") + TestItemOfInsulationResistance.AdditionalNote);
            }

            if (TestItemOfInsulationResistance_High.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSOLUTED_R_HIGH_T_UNQUALIFIED") + TestItemOfInsulationResistance_High.AdditionalNote);
            }

            if (TestItemOfStability.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_STABILITY_UNQUALIFIED") + TestItemOfStability.AdditionalNote);
            }

            // The indication item appends its own failure lines to the same builder. The
            // coefficients are fitted only when its calculation returns true and the global
            // coefficient switch is on.
            if (TestItemOfIndicator.Calculate(noPassContentStringBuilder))
            {
                if ((GlobalParam.Instance.IsEnableCoefficient))
                    CalculateCoefficient();
            }

            NoPassContent = noPassContentStringBuilder.ToString();


            // NotCalibration counts as passing. For example, appearance Pass, stability
            // NotCalibration and indication UnPass gives false and TestResult UnPass. If every
            // item is NotCalibration, the result is Pass.
            bool allTestItemPass = TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.Pass || t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);

            if (allTestItemPass)
            {
                TestResult = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                TestResult = CalibrationRecordTestItemStatus.UnPass;
            }

            return allTestItemPass;
        }

        /// <summary>
        /// 计算系数。
        /// </summary>
        public void CalculateCoefficient()
        {
            // Any exception in the fit is caught and ignored, leaving R0 and A to C as they were
            // when it was thrown, normally NaN from ClearResultData.
            try
            {
                // The fit needs at least one set point within ±10 of zero. Points 50, 100 and 150
                // all lie outside, so every coefficient becomes NaN. An empty set-point list also
                // passes All and gives NaN.
                if (TestItemOfIndicator.SetPointDatas.All(t => t.CalibrationPoint.SetPoint > 10 || t.CalibrationPoint.SetPoint < -10))
                {
                    // The chained assignment runs every setter, so all four display strings become
                    // "---".
                    R0 = ParameterA = ParameterB = ParameterC = double.NaN;
                    return;
                }

                CVDCoefficientParams coefficient = new CVDCoefficientParams();

                List<KeyValuePair<double, double>> CVDCoefRegressionIn = new List<KeyValuePair<double, double>>();

                // Stays a NaN pair when no set point is exactly 0.
                KeyValuePair<double, double> PR100 = new KeyValuePair<double, double>(double.NaN, double.NaN);

                foreach (var SetPointData in TestItemOfIndicator.SetPointDatas as IEnumerable<TemperatureDUTSetPointDataFinalResultBase>)
                {

                    // Each entry must be an RTDSetPointDataFinalResult; otherwise the dereference
                    // below throws into the catch and the fit is abandoned.
                    RTDSetPointDataFinalResult temperatureSetPointData = SetPointData as RTDSetPointDataFinalResult;

                    // Pairs are (real temperature, UUT average). A nominal point of exactly 0
                    // becomes PR100 and every other point goes into the regression list; for
                    // points -20, 0 and 100 the list holds the -20 and 100 pairs. With several
                    // zero points the last one wins.
                    if (temperatureSetPointData.CalibrationPoint.SetPoint != 0)
                        CVDCoefRegressionIn.Add(new KeyValuePair<double, double>(temperatureSetPointData.RealTemperature, temperatureSetPointData.UUTAverage));
                    else
                        PR100 = new KeyValuePair<double, double>(temperatureSetPointData.RealTemperature, temperatureSetPointData.UUTAverage);
                }

                // The UUT subtype ID is passed to the converter together with the regression pairs
                // and the zero-point pair. When the converter reports failure, all four values
                // become NaN.
                if (PtRTDConverterBase.GetCoefficients(CVDCoefRegressionIn, PR100, this.UUTInfo.SubUUTType.UUTTypeID, out coefficient))
                {
                    R0 = coefficient.R0;
                    ParameterA = coefficient.ParamA;
                    ParameterB = coefficient.ParamB;
                    ParameterC = coefficient.ParamC;
                }
                else
                    R0 = ParameterA = ParameterB = ParameterC = double.NaN;
            }
            catch
            {

            }


        }

        /// <summary>
        /// 常温绝缘电阻判定。
        /// </summary>
        private bool JudgeInsulationResistance(double value)
        {
            // The boundary counts as a pass: 100 passes, 99.9 fails.
            return value >= TOLERANCE_OF_ELECTRODE_DIAMETERITEM_VALUE;
        }

        /// <summary>
        /// 高温绝缘电阻限值，按测量范围上限确定。
        /// </summary>
        private double ToleranceOfInsulationResistance_High
        {
            // The limit falls as the upper end of the measuring range rises. Up to 250 gives 20,
            // up to 450 gives 2, up to 650 gives 0.5, and above that 0.2. For example, an upper
            // value of 300 gives 2 and 250 gives 20. Missing temperature UUT info or a missing
            // range also gives 0.2.
            get
            {
                TemperatureUUTInfo temperatureUUTInfo = UUTInfo as TemperatureUUTInfo;

                if (temperatureUUTInfo == null || temperatureUUTInfo.MeasureRange == null)
                    return 0.2;

                double upper = temperatureUUTInfo.MeasureRange.Upper.Value;

                if (upper <= 250)
                    return 20;
                else if (upper <= 450)
                    return 2;
                else if (upper <= 650)
                    return 0.5;
                else
                    return 0.2;
            }
        }

        /// <summary>
        /// 高温绝缘电阻判定。
        /// </summary>
        private bool JudgeInsulationResistanceHigh(double value)
        {
            // Reads the limit again on every call, so a changed measuring range takes effect at
            // once.
            return value >= ToleranceOfInsulationResistance_High;
        }

        /// <summary>
        /// 计算所有检定点。
        /// </summary>
        public override bool CalculateAllSetpoints(StringBuilder noPassContentStringBuilder)
        {
            // Only the indication item is recalculated. The return value of Calculate is ignored
            // and the result comes from its status instead; NotCalibration counts as passing. The
            // other items, the coefficients and NoPassContent are left unchanged.
            TestItemOfIndicator.Calculate(noPassContentStringBuilder);
            return TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.Pass || TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration;
        }

        /// <summary>
        /// 清空测试数据。
        /// </summary>
        public override void Clear()
        {
            // Resets the overall result, the messages and the coefficients. The indication item
            // clears its measured data only when it is checked; the other four items keep their
            // status.
            TestResult = CalibrationRecordTestItemStatus.InCalibration;

            NoPassContent = string.Empty;
            R0 = ParameterA = ParameterB = ParameterC = double.NaN;

            if (TestItemOfIndicator != null && TestItemOfIndicator.IsCheck)
            {
                TestItemOfIndicator.ClearData();
            }
        }

        /// <summary>
        /// 清空测试结果数据。
        /// </summary>
        public override void ClearResultData()
        {
            // Same as Clear, except that the indication item drops only its calculated results and
            // keeps its measured data.
            TestResult = CalibrationRecordTestItemStatus.InCalibration;

            NoPassContent = string.Empty;
            R0 = ParameterA = ParameterB = ParameterC = double.NaN;

            if (TestItemOfIndicator != null && TestItemOfIndicator.IsCheck)
            {
                TestItemOfIndicator.ClearResultData();
            }
        }

        /// <summary>
        /// 验证数据有效性。
        /// </summary>
        /// <returns>如果数据有效返回【true】，如果数据无效返回【false】。</returns>
        public override bool IsValidData()
        {
            // 检查所有的检定项目是否测试完毕
            if (TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration))
                return false;

            // 检查外观项目是否有不合格项
            if (!GetIsVisualTestItemPass())
                return true;


            // Reached only when at least one item was calibrated and all visual items pass; a
            // failed visual item has already returned true above without checking the indication
            // data.
            if (!TestItemOfIndicator.IsValidData())
                return false;


            return true;
        }

        /// <summary>
        /// 数据赋值。
        /// </summary>
        public override void AssignmentData()
        {

            // Only the indication item takes part in data assignment.
            TestItemOfIndicator.AssignmentData();
        }

        /// <summary>
        /// 数据映射。
        /// </summary>
        public override void DataMapping()
        {
            // The shared mapping runs first; then the indication item maps itself against this
            // object.
            base.DataMapping();
            TestItemOfIndicator.DataMapping(this);
        }

        /// <summary>
        /// 将所有检定点的SetPointData中全部的数据更新到TestData中对应的对象的引用。
        /// </summary>
        public override void UpdateAllSetPointDataReferenceToTestData()
        {
            // After the shared references, each round-trip entry of a checked indication is
            // registered as well. Null set points and null round-trip lists are skipped.
            base.UpdateAllSetPointDataReferenceToTestData();

            if (TestItemOfIndicator.IsCheck && TestItemOfIndicator.SetPointDatas != null)
            {
                foreach (TemperatureDUTSetPointDataFinalResultBase setpointData in TestItemOfIndicator.SetPointDatas)
                {
                    if (setpointData != null && setpointData.RoundTripSetPointData != null)
                    {
                        foreach (TemperatureDUTRoundTripSetPointDataBase temperatureDUTRoundTripSetPointDataBase in setpointData.RoundTripSetPointData)
                        {
                            this.UpdateSetPointDataReferenceToTestData(temperatureDUTRoundTripSetPointDataBase);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 示值重复性数据。
        /// </summary>
        public override ObservableCollection<Cal2.DomainModel.Uncertainty.Components.RepeatabilityData.SingleGroupRepeatabiletyData> GetIndicationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            // Delegates to the base overload, with the indication item as the source of the
            // repeatability data.
            return GetIndicationRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, dataSourceTypeID, TestItemOfIndicator);
        }

        /// <summary>
        /// 不确定度评定中温度使用的数据。
        /// </summary>
        /// <param name="dataSourceTypeID"></param>
        /// <param name="setPointData"></param>
        /// <param name="Datas"></param>
        /// <param name="targetUnit"></param>
        protected override void GetUncertaintyRepTData(int dataSourceTypeID, TemperatureIndicatorSetPointDataBase setPointData, ObservableCollection<SetPointDataValue> Datas, Selbera.Domain.Unit targetUnit)
        {
            // Turns the numeric ID into a data source. FromData reads the UUT temperatures and
            // FromRefData the reference temperatures; any other source adds nothing to Datas.
            var source = Cal2.DomainModel.Uncertainty.Components.ComponentDataSources.TypeAComponentDataSource.Parse(dataSourceTypeID);

            // The set point must be an RTDSetPointData. Each reading is parsed in the set point's
            // temperature unit and converted to targetUnit, keeping its decimal digits.
            if (source == Cal2.DomainModel.Uncertainty.Components.ComponentDataSources.TypeAComponentDataSource.FromData)
            {
                (setPointData as RTDSetPointData).UUTTemperatureData.All(t =>
                {
                    try
                    {
                        Datas.Add(new SetPointDataValue { DecimalDigits = t.DecimalDigits, Value = Selbera.Domain.PhysicalQuantity.Parse(t.Value, setPointData.TemperatureSetPoint.Unit).ToUnit(targetUnit).Value });
                    }
                    catch
                    {
                        // When parsing or converting fails, the raw value is added as it stands,
                        // so every reading still yields one entry.
                        Datas.Add(new SetPointDataValue { DecimalDigits = t.DecimalDigits, Value = t.Value });
                    }

                    // Returning true keeps All going through every reading; false would stop at
                    // this one.
                    return true;
                });
            }
            else if (source == Cal2.DomainModel.Uncertainty.Components.ComponentDataSources.TypeAComponentDataSource.FromRefData)
            {
                (setPointData as RTDSetPointData).RefTemperatureData.All(t =>
                {
                    try
                    {
                        Datas.Add(new SetPointDataValue { DecimalDigits = t.DecimalDigits, Value = Selbera.Domain.PhysicalQuantity.Parse(t.Value, setPointData.TemperatureSetPoint.Unit).ToUnit(targetUnit).Value });
                    }
                    catch
                    {
                        Datas.Add(new SetPointDataValue { DecimalDigits = t.DecimalDigits, Value = t.Value });
                    }

                    return true;
                });
            }
        }

        /// <summary>
        /// 不确定度评定中示值重复性使用的数据
        /// </summary>
        /// <param name="dataSourceTypeID"></param>
        /// <param name="setPointData"></param>
        /// <param name="Datas"></param>
        /// <param name="targetUnit"></param>
        protected override void GetUncertaintyRepEData(int dataSourceTypeID, TemperatureIndicatorSetPointDataBase setPointData, ObservableCollection<SetPointDataValue> Datas, Selbera.Domain.Unit targetUnit)
        {
            // Same pattern for electrical values. UUT readings are parsed in the UUT output signal
            // unit and reference readings in the nominal reference unit, then converted to
            // targetUnit.
            var source = Cal2.DomainModel.Uncertainty.Components.ComponentDataSources.TypeAComponentDataSource.Parse(dataSourceTypeID);

            if (source == Cal2.DomainModel.Uncertainty.Components.ComponentDataSources.TypeAComponentDataSource.FromData)
            {
                (setPointData as RTDSetPointData).UUTData.All(t =>
                {
                    try
                    {
                        Datas.Add(new SetPointDataValue { DecimalDigits = t.DecimalDigits, Value = Selbera.Domain.PhysicalQuantity.Parse(t.Value, DUTOutputSingalUnitString).ToUnit(targetUnit).Value });
                    }
                    catch
                    {
                        // On a parse or conversion failure the raw UUT reading is kept
                        // unconverted.
                        Datas.Add(new SetPointDataValue { DecimalDigits = t.DecimalDigits, Value = t.Value });
                    }

                    // Keeps All going through every UUT reading.
                    return true;
                });
            }
            else if (source == Cal2.DomainModel.Uncertainty.Components.ComponentDataSources.TypeAComponentDataSource.FromRefData)
            {
                (setPointData as RTDSetPointData).RefData.All(t =>
                {
                    try
                    {
                        // The reference readings use the set point's own nominal reference unit
                        // rather than the UUT output unit.
                        Datas.Add(new SetPointDataValue { DecimalDigits = t.DecimalDigits, Value = Selbera.Domain.PhysicalQuantity.Parse(t.Value, setPointData.NominalRefEValueUnitString).ToUnit(targetUnit).Value });
                    }
                    catch
                    {
                        // Same fallback as for the UUT readings: the raw value is kept.
                        Datas.Add(new SetPointDataValue { DecimalDigits = t.DecimalDigits, Value = t.Value });
                    }

                    // Keeps All going through every reference reading.
                    return true;
                });
            }
        }

        #endregion

    }
}
