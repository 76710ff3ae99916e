/*
 * Keeps the verification record for one resistance thermometer. It holds four checks (appearance,
 * insulation resistance at normal and at high temperature, stability) and an indicator item that
 * carries the set-point data. The constructor creates or reuses each item and applies the matching
 * calibration-item setting by code, then sets the decimal digits from the RTD info. Calculate
 * clears earlier results and collects a failure line for each failed check. It then runs the
 * indicator calculation, can fit the R0/A/B/C coefficients, and sets overall pass or fail from
 * every item in TestItems. The remaining overrides reorder, relink, clear and validate the
 * indicator data, and supply repeatability data for uncertainty, converted to the requested unit.
 */
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem.Temperatures.RTD;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Uncertainty.Components;
using Cal2.DomainModel.Uncertainty.Components.ComponentDataSources;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
using Cal2.MetrologyBase;
using Cal2.Util;
using System.Linq;
using Cal2.Wpf.ModuleBase;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Selbera.Domain;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.MetrologyBase.Temperatures.Conversions.RTD;
using System.Text;
using System;
using Cal2.Wpf.ModuleBase.Localization;
using PhysicalQuantity = Selbera.Domain.PhysicalQuantity;
using Unit = Selbera.Domain.Unit;

namespace Cal2.DomainModel.Calibration.TestData.Temperatures
{
    /// <summary>
    /// JJG 229-2010 工业铂、铜热电阻（JJG2010）检定记录.
    /// </summary>
    [Serializable]
    public class JJG229_2010_TestData : TemperatureTestData
    {
        /// <summary>
        /// R0的字符串表达式.
        /// </summary>
        private string _R0String = "---";

        /// <summary>
        /// A的字符串表达式.
        /// </summary>
        private string _ParameterAString = "---";

        /// <summary>
        /// B的字符串表达式.
        /// </summary>
        private string _ParameterBString = "---";

        /// <summary>
        /// C的字符串表达式.
        /// </summary>
        private string _ParameterCString = "---";

        /// <summary>
        /// Initializes a new instance of the <see cref="JJG229_2010_TestData" /> class.
        /// </summary>
        /// <param name="uutInfo"></param>
        /// <param name="profile"></param>
        /// <param name="calItemsSetting">The cal items setting.</param>
        public JJG229_2010_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, ObservableCollection<CalibrationItem> calItemsSetting)
            : base(uutInfo, profile)
        {
            // InitialCalibrationItems has to run before Initialize, because
            // InitializeDecimalDigits calls into TestItemOfIndicator, and that item is only
            // created in InitialCalibrationItems.
            this.InitialCalibrationItems(calItemsSetting);
            this.Initialize();
        }

        /// <summary>
        /// Gets the test items.
        /// </summary>
        /// <value>The test items.</value>
        public override ObservableCollection<TestItemBase> TestItems
        {
            // Builds a new collection on every read, so adding to or removing from the result does
            // not change the record. Unlike VisualTestItems it includes the indicator item, so the
            // indicator's status takes part in the All checks in Calculate and IsValidData.
            get
            {
                return new ObservableCollection<TestItemBase>()
                {
                    this.TestItemOfAppearanceCheck,
                    this.TestItemOfInsulationResistance,
                    this.TestItemOfInsulationResistance_High,
                    this.TestItemOfStability,
                    this.TestItemOfIndicator
                };
            }
        }

        /// <summary>
        /// 可视化的测试项
        /// </summary>
        public override ObservableCollection<TestItemBase> VisualTestItems
        {
            get
            {
                // The same items as TestItems without the indicator item.
                return new ObservableCollection<TestItemBase>()
                {
                    this.TestItemOfAppearanceCheck,
                    this.TestItemOfInsulationResistance,
                    this.TestItemOfInsulationResistance_High,
                    this.TestItemOfStability
                };
            }
        }

        /// <summary>
        /// 外观检查.
        /// </summary>
        private TestResultItemWithBool _TestItemOfAppearanceCheck;
        public TestResultItemWithBool TestItemOfAppearanceCheck
        {
            get { return this._TestItemOfAppearanceCheck; }
            // Like every setter in this class, assignment goes through SetPropertyValue with a
            // lambda that names the property.
            set { SetPropertyValue<TestResultItemWithBool>(ref this._TestItemOfAppearanceCheck, value, () => this.TestItemOfAppearanceCheck); }
        }

        /// <summary>
        /// 绝缘电阻.
        /// </summary>
        private TestResultItemWithValue _TestItemOfInsulationResistance;
        public TestResultItemWithValue TestItemOfInsulationResistance
        {
            get { return this._TestItemOfInsulationResistance; }
            set { SetPropertyValue<TestResultItemWithValue>(ref this._TestItemOfInsulationResistance, value, () => this.TestItemOfInsulationResistance); }
        }

        /// <summary>
        /// 绝缘电阻，高温.
        /// </summary>
        private TestResultItemWithValue _TestItemOfInsulationResistance_High;
        public TestResultItemWithValue TestItemOfInsulationResistance_High
        {
            get { return this._TestItemOfInsulationResistance_High; }
            set { SetPropertyValue<TestResultItemWithValue>(ref this._TestItemOfInsulationResistance_High, value, () => this.TestItemOfInsulationResistance_High); }
        }

        /// <summary>
        /// 时间稳定性.
        /// </summary>
        private TestResultItemWithBool _TestItemOfStability;
        public TestResultItemWithBool TestItemOfStability
        {
            get { return this._TestItemOfStability; }
            set { SetPropertyValue<TestResultItemWithBool>(ref this._TestItemOfStability, value, () => this.TestItemOfStability); }
        }

        /// <summary>
        /// Backing field for the indicator item, which is constructed with a reference back to this
        /// record.
        /// </summary>
        private JJG229_2010_IndicatorTestDataItem _TestItemOfIndicator;

        /// <summary>
        /// 示值误差.
        /// </summary>
        public JJG229_2010_IndicatorTestDataItem TestItemOfIndicator
        {
            get { return this._TestItemOfIndicator; }
            set
            {
                SetPropertyValue<JJG229_2010_IndicatorTestDataItem>(ref this._TestItemOfIndicator, value, () => this.TestItemOfIndicator);
            }
        }

        /// <summary>
        /// 电极直径的公差.
        /// </summary>
        private const double TOLERANCE_OF_ELECTRODE_DIAMETERITEM_VALUE = 100;

        /// <summary>
        /// R0测量结果.
        /// </summary>
        private double _R0;
        public double R0
        {
            get { return this._R0; }
            set
            {
                // The value is stored before its text is made. NaN shows as "---", and any other
                // value is rounded with DecimalDigitsRound.Round to UUTDecimalDigits, so R0 should
                // be assigned only after InitializeDecimalDigits has set that digit count.
                SetPropertyValue<double>(ref this._R0, value, () => this.R0);
                if (double.IsNaN(value))
                    this.R0String = "---";
                else
                    this.R0String = DecimalDigitsRound.Round(value, this.UUTDecimalDigits);
            }
        }

        /// <summary>
        /// R0的字符串表达式.
        /// </summary>
        public string R0String
        {
            get { return this._R0String; }
            set { SetPropertyValue<string>(ref this._R0String, value, () => this.R0String); }
        }

        /// <summary>
        /// A.
        /// </summary>
        private double _ParameterA;
        public double ParameterA
        {
            get { return this._ParameterA; }
            set
            {
                // The "E" format gives scientific notation with six decimals and at least a
                // three-digit exponent, e.g. 0.0039083 becomes "3.908300E-003", with the culture's
                // decimal separator. NaN gives "---" instead.
                SetPropertyValue<double>(ref this._ParameterA, value, () => this.ParameterA);
                if (double.IsNaN(value))
                    this.ParameterAString = "---";
                else
                    this.ParameterAString = value.ToString("E");
            }
        }

        /// <summary>
        /// A的字符串表达式.
        /// </summary>
        public string ParameterAString
        {
            get { return this._ParameterAString; }
            set { SetPropertyValue<string>(ref this._ParameterAString, value, () => this.ParameterAString); }
        }

        /// <summary>
        /// B.
        /// </summary>
        private double _ParameterB;
        public double ParameterB
        {
            get { return this._ParameterB; }
            set
            {
                // Same NaN-or-"E" formatting as ParameterA.
                SetPropertyValue<double>(ref this._ParameterB, value, () => this.ParameterB);
                if (double.IsNaN(value))
                    this.ParameterBString = "---";
                else
                    this.ParameterBString = value.ToString("E");
            }
        }

        /// <summary>
        /// B的字符串表达式.
        /// </summary>
        public string ParameterBString
        {
            get { return this._ParameterBString; }
            set { SetPropertyValue<string>(ref this._ParameterBString, value, () => this.ParameterBString); }
        }

        /// <summary>
        /// C(-200?t?0).
        /// </summary>
        private double _ParameterC;
        public double ParameterC
        {
            get { return this._ParameterC; }
            set
            {
                // Same NaN-or-"E" formatting as ParameterA.
                SetPropertyValue<double>(ref this._ParameterC, value, () => this.ParameterC);
                if (double.IsNaN(value))
                    this.ParameterCString = "---";
                else
                    this.ParameterCString = value.ToString("E");
            }
        }

        /// <summary>
        /// C的字符串表达式.
        /// </summary>
        public string ParameterCString
        {
            get { return this._ParameterCString; }
            set { SetPropertyValue<string>(ref this._ParameterCString, value, () => this.ParameterCString); }
        }

        /// <summary>
        /// Initials the calibration items.
        /// </summary>
        /// <param name="calItemsSetting"></param>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            // Each item below is looked up in these settings by its CalibrationItemCode.
            // FirstOrDefault passes null to Initialize when no setting has that code.
            ObservableCollection<CalibrationItem> items = base.GetCurrentCalItemsSetting(calItemsSetting);
            // Items are created only when missing, so calling this on a record that already has
            // items keeps their objects and reapplies the settings through Initialize.
            if (this.TestItemOfAppearanceCheck == null)
                this.TestItemOfAppearanceCheck = new TestResultItemWithBool("AppearanceCheck");
            this.TestItemOfAppearanceCheck.Initialize(items.Where(t => t.Code == this.TestItemOfAppearanceCheck.CalibrationItemCode).FirstOrDefault());

            // The normal-temperature insulation item uses the constant 100 as its tolerance in MΩ
            // and JudgeInsulationResistance as its pass test.
            if (this.TestItemOfInsulationResistance == null)
                this.TestItemOfInsulationResistance = new TestResultItemWithValue("InsulationResistance", "MΩ", TOLERANCE_OF_ELECTRODE_DIAMETERITEM_VALUE, JudgeInsulationResistance);
            this.TestItemOfInsulationResistance.Initialize(items.Where(t => t.Code == this.TestItemOfInsulationResistance.CalibrationItemCode).FirstOrDefault());

            // The tolerance argument is the value ToleranceOfInsulationResistance_High has at
            // creation. The judge delegate reads that property again each time it runs, so a later
            // change to the measuring range changes the verdict but not the stored tolerance.
            if (this.TestItemOfInsulationResistance_High == null)
                this.TestItemOfInsulationResistance_High = new TestResultItemWithValue("InsulationResistance_High", "MΩ", this.ToleranceOfInsulationResistance_High, this.JudgeInsulationResistanceHigh);
            this.TestItemOfInsulationResistance_High.Initialize(items.Where(t => t.Code == this.TestItemOfInsulationResistance_High.CalibrationItemCode).FirstOrDefault());

            if (this.TestItemOfStability == null)
                this.TestItemOfStability = new TestResultItemWithBool("Stability");
            this.TestItemOfStability.Initialize(items.Where(t => t.Code == this.TestItemOfStability.CalibrationItemCode).FirstOrDefault());

            // The indicator item gets this record as its parent; later calls such as DataMapping
            // and InitializeDecimalDigits rely on it existing.
            if (this.TestItemOfIndicator == null)
                this.TestItemOfIndicator = new JJG229_2010_IndicatorTestDataItem(this);

            // When the indicator is checked, each missing sub-item is created, and an existing one
            // is kept. When it is unchecked, all three sub-items are replaced with fresh unchecked
            // instances, which drops any earlier ones.
            if (this.TestItemOfIndicator.IsCheck)
            {
                if (this.TestItemOfIndicator.TestItemOfReadingError == null)
                    this.TestItemOfIndicator.TestItemOfReadingError = new TestResultItemWithError("ReadingError")
                    {
                        IsCheck = true,
                        TestItemStatus = CalibrationRecordTestItemStatus.InCalibration
                    };
                if (this.TestItemOfIndicator.TestItemOfHysteresisError == null)
                {
                    // Hysteresis error is marked checked and in calibration only for round-trip
                    // tests. Otherwise it is created with its default state.
                    if (this.IsRoundTrip)
                        this.TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError")
                        {
                            IsCheck = true,
                            TestItemStatus = CalibrationRecordTestItemStatus.InCalibration
                        };
                    else
                        this.TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError");
                }
                // Data difference is checked only when the indicator's profile has more than one
                // group; with one group it keeps its default state.
                if (this.TestItemOfIndicator.TestItemOfDataDifference == null)
                {
                    //第k对实测值与平均值之差
                    if (this.TestItemOfIndicator.CalibrationItemProfile.Groups > 1)
                        this.TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("DataDifference")
                        {
                            IsCheck = true,
                            TestItemStatus = CalibrationRecordTestItemStatus.InCalibration
                        };
                    else
                        this.TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("DataDifference");
                }
            }
            else
            {
                this.TestItemOfIndicator.TestItemOfReadingError = new TestResultItemWithError("ReadingError");
                this.TestItemOfIndicator.TestItemOfHysteresisError = new TestResultItemWithError("HysteresisError");
                this.TestItemOfIndicator.TestItemOfDataDifference = new TestResultItemWithError("DataDifference");
            }

            // DeltaTCR is created and initialized whether or not the indicator is checked. Its
            // setting is found with the literal code "DeltaTCR", not through the item's own code
            // property.
            if (this.TestItemOfIndicator.TestItemOfDeltaTCR == null)
                this.TestItemOfIndicator.TestItemOfDeltaTCR = new DeltaTCRTestItem("DeltaTCR");
            this.TestItemOfIndicator.TestItemOfDeltaTCR.Initialize(items.Where(t => t.Code == "DeltaTCR").FirstOrDefault());

            //上限点示值误差
            if (this.TestItemOfIndicator.TestItemOfUpperLimitPointError == null)
                this.TestItemOfIndicator.TestItemOfUpperLimitPointError = new TestResultItemWithError("UpperLimitPointError");
        }

        /// <summary>
        /// Initials this instance.
        /// </summary>
        public override void Initialize()
        {
            // Only the digit counts are set here. The items themselves are built in
            // InitialCalibrationItems.
            this.InitializeDecimalDigits();
        }

        //初始化检定方案
        public override void InitilizeProfile(CalibrationProfileBase profile)
        {
            // A null profile is ignored. Otherwise the profile is stored first, so the indicator's
            // Initialize runs with Profile already set.
            if (profile == null)
                return;
            this.Profile = profile;
            if (this.TestItemOfIndicator != null)
                this.TestItemOfIndicator.Initialize(profile);
        }

        /// <summary>
        /// 更新实验方案
        /// </summary>
        /// <param name="profile"></param>
        public override void UpdateProfile(TemperatureCalibrationProfile profile)
        {
            // Same guard and order as InitilizeProfile, but the indicator gets Update rather than
            // Initialize.
            if (profile == null)
                return;
            this.Profile = profile;
            if (this.TestItemOfIndicator != null)
                this.TestItemOfIndicator.Update(profile);
        }

        public override void InitializeDecimalDigits()
        {
            if (this.UUTInfo == null)
                return;
            // The electrical resolution sets the resistance digits (used by R0String), and the
            // temperature resolution sets UUTDecimalDigits_T. The int casts drop any fractional
            // part. The indicator then takes its own digits from these.
            RTDInfo rtdInfo = this.UUTInfo as RTDInfo;
            this.UUTDecimalDigits = (int)rtdInfo.ElectricalResolution;
            this.UUTDecimalDigits_T = (int)rtdInfo.Resolution;

            this.TestItemOfIndicator.InitializeDecimalDigits();
        }

        /// <summary>
        /// Calculates this instance.
        /// </summary>
        public override bool Calculate()
        {
            // Failure messages are gathered here across all items and stored in NoPassContent at
            // the end.
            StringBuilder noPassContentStringBuilder = new StringBuilder();
            // Resets TestResult, NoPassContent and the four coefficients to NaN ("---"), so a
            // skipped or failed fit leaves no stale values.
            this.ClearResultData();
            // Each failed check adds one line: the localized message followed by that item's
            // AdditionalNote.
            if (this.TestItemOfAppearanceCheck.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_SURFACEINSPECTIONUNQUALIFIED") + this.TestItemOfAppearanceCheck.AdditionalNote);
            }
            if (this.TestItemOfInsulationResistance.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSOLUTED_R_NORMAL_T_UNQUALIFIED") + this.TestItemOfInsulationResistance.AdditionalNote);
            }
            if (this.TestItemOfInsulationResistance_High.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_INSOLUTED_R_HIGH_T_UNQUALIFIED") + this.TestItemOfInsulationResistance_High.AdditionalNote);
            }
            if (this.TestItemOfStability.TestItemStatus == CalibrationRecordTestItemStatus.UnPass)
            {
                noPassContentStringBuilder.AppendLine(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_STABILITY_UNQUALIFIED") + this.TestItemOfStability.AdditionalNote);
            }

            // Coefficients are fitted only when the indicator calculation returns true and the
            // global coefficient switch is on. Otherwise they stay NaN from ClearResultData.
            if (this.TestItemOfIndicator.Calculate(noPassContentStringBuilder))
            {
                if (GlobalParam.Instance.IsEnableCoefficient)
                {
                    //开启B、A系数计算
                    this.CalculateCoefficient();

                }
            }

            this.NoPassContent = noPassContentStringBuilder.ToString();
            // Pass requires every item, the indicator included, to be Pass or NotCalibration. For
            // example, appearance Pass, both insulation items NotCalibration, stability Pass and
            // indicator UnPass gives false. An item still InCalibration also gives false.
            bool isPass = this.TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.Pass || t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration);
            if (isPass)
            {
                this.TestResult = CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                this.TestResult = CalibrationRecordTestItemStatus.UnPass;
            }
            return isPass;
        }

        public void CalculateCoefficient()
        {
            // Exceptions from the fit are caught and not rethrown. Calculate's result never
            // depends on this method, and any coefficients not assigned before an exception keep
            // the NaN set by ClearResultData.
            try
            {
                //计算A B 系数
                //如果实验数据点均比0度大10度以上和小10度以上
                if (this.TestItemOfIndicator.SetPointDatas.All(t => t.CalibrationPoint.SetPoint > 10 || t.CalibrationPoint.SetPoint < -10))
                {
                    this.R0 = this.ParameterA = this.ParameterB = this.ParameterC = double.NaN;
                    return;
                }
                CVDCoefficientParams coefficient = new CVDCoefficientParams();
                List<KeyValuePair<double, double>> values = new List<KeyValuePair<double, double>>();
                // The zero-point pair starts as NaN and is replaced only by a set point exactly at
                // 0; if there are several, the last one wins. Every other point goes into values
                // as (RealTemperature, UUTAverage).
                KeyValuePair<double, double> ice = new KeyValuePair<double, double>(double.NaN, double.NaN);
                foreach (TemperatureDUTSetPointDataFinalResultBase item in this.TestItemOfIndicator.SetPointDatas)
                {
                    // Each set point is cast to the RTD final-result type, because RealTemperature
                    // and UUTAverage are read from that type.
                    RTDSetPointDataFinalResult setpoint = item as RTDSetPointDataFinalResult;
                    if (setpoint.CalibrationPoint.SetPoint != 0)
                        values.Add(new KeyValuePair<double, double>(setpoint.RealTemperature, setpoint.UUTAverage));
                    else
                        ice = new KeyValuePair<double, double>(setpoint.RealTemperature, setpoint.UUTAverage);
                }
                // The fit is chosen by the UUT sub-type ID. A false result sets all four outputs
                // to NaN, and a true one assigns each output through its setter, which also
                // refreshes its text.
                if (PtRTDConverterBase.GetCoefficients(values, ice, this.UUTInfo.SubUUTType.UUTTypeID, out coefficient))
                {
                    this.R0 = coefficient.R0;
                    this.ParameterA = coefficient.ParamA;
                    this.ParameterB = coefficient.ParamB;
                    this.ParameterC = coefficient.ParamC;
                }
                else
                {
                    this.R0 = this.ParameterA = this.ParameterB = this.ParameterC = double.NaN;
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// 绝缘电阻的判定方法.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool JudgeInsulationResistance(double value)
        {
            // The bound is inclusive: 100 passes and 99.9 fails.
            return value >= TOLERANCE_OF_ELECTRODE_DIAMETERITEM_VALUE;
        }

        /// <summary>
        /// 高温绝缘电阻的公差.
        /// </summary>
        private double ToleranceOfInsulationResistance_High
        {
            get
            {
                // The tolerance follows the upper limit of the measuring range: up to 250 gives
                // 20, above 250 up to 450 gives 2, above 450 up to 650 gives 0.5, and anything
                // higher gives 0.2. Without temperature UUT info or a range it is also 0.2. For
                // example, an upper limit of 420 gives 2, so a reading of 1.5 fails.
                TemperatureUUTInfo uut = this.UUTInfo as TemperatureUUTInfo;
                if (uut != null && uut.MeasureRange != null)
                {
                    if (uut.MeasureRange.Upper.Value <= 250)
                        return 20;
                    else if (uut.MeasureRange.Upper.Value <= 450)
                        return 2;
                    else if (uut.MeasureRange.Upper.Value <= 650)
                        return 0.5;
                    else
                        return 0.2;
                }
                else
                    return 0.2;
            }
        }

        /// <summary>
        /// 高温绝缘电阻的判定方法.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool JudgeInsulationResistanceHigh(double value)
        {
            // The tolerance is recomputed from the current range on every call, inclusive like the
            // normal-temperature test.
            return value >= this.ToleranceOfInsulationResistance_High;
        }

        /// <summary>
        /// Only the indicator is calculated; the four other checks, the coefficients and TestResult
        /// are untouched.
        /// </summary>
        public override bool CalculateAllSetpoints(StringBuilder noPassContentStringBuilder)
        {
            // The return value of Calculate is ignored; the result comes from the indicator's
            // status afterwards, where Pass or NotCalibration counts as success.
            this.TestItemOfIndicator.Calculate(noPassContentStringBuilder);
            return this.TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.Pass || this.TestItemOfIndicator.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration;
        }

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public override void Clear()
        {
            // Resets the same record fields as ClearResultData. The difference is that the
            // indicator gets ClearData instead of ClearResultData, and only when it is checked.
            // The four other checks are not cleared.
            this.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            this.NoPassContent = string.Empty;
            this.R0 = this.ParameterA = this.ParameterB = this.ParameterC = Double.NaN;
            if (this.TestItemOfIndicator != null && this.TestItemOfIndicator.IsCheck)
            {
                this.TestItemOfIndicator.ClearData();
            }
        }

        /// <summary>
        /// 清除结果数据，当切换标准时需调用
        /// </summary>
        public override void ClearResultData()
        {
            // Clears only derived results and leaves the indicator's measured data to its own
            // ClearResultData; the four other checks keep their state.
            this.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            this.NoPassContent = string.Empty;
            this.R0 = this.ParameterA = this.ParameterB = this.ParameterC = Double.NaN;
            if (this.TestItemOfIndicator != null && this.TestItemOfIndicator.IsCheck)
            {
                this.TestItemOfIndicator.ClearResultData();
            }
        }

        /// <summary>
        /// Determines whether this instance has valid data.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance has valid data; otherwise, <c>false</c>.
        /// </returns>
        public override bool IsValidData()
        {
            // A record where every item is NotCalibration has nothing to save.
            if (this.TestItems.All(t => t.TestItemStatus == CalibrationRecordTestItemStatus.NotCalibration))
                return false;
            // When GetIsVisualTestItemPass returns false the record counts as valid without
            // looking at the indicator data; only otherwise does the indicator's validity decide.
            if (!this.GetIsVisualTestItemPass())
                return true;
            if (!this.TestItemOfIndicator.IsValidData())
                return false;
            return true;
        }

        /// <summary>
        /// Assignments the data.
        /// </summary>
        public override void AssignmentData()
        {
            // All assignment work is delegated to the indicator item.
            this.TestItemOfIndicator.AssignmentData();
        }

        public override void DataMapping()
        {
            // After the base and indicator mapping, set points are reordered to follow the
            // profile, but only when the profile point count equals the set-point count.
            base.DataMapping();
            this.TestItemOfIndicator.DataMapping(this);
            if (this.TestItemOfIndicator?.CalibrationItemProfile?.Points?.Count == this.TestItemOfIndicator?.SetPointDatas?.Count)
            {
                for (int i = 0; i < this.TestItemOfIndicator.CalibrationItemProfile.Points.Count; i++)
                {
                    // For each profile position i, the first set point with the same SetPoint is
                    // moved to index i, and points not found are skipped. Example: profile 0, 100,
                    // 200 and data 100, 0, 200. At i=0 the 0 point sits at index 1 and is moved to
                    // index 0, giving 0, 100, 200, and no later move is needed.
                    TemperatureDUTSetPointDataFinalResultBase item = this.TestItemOfIndicator.SetPointDatas.Where(t => t.CalibrationPoint.SetPoint == this.TestItemOfIndicator.CalibrationItemProfile.Points[i].SetPoint).FirstOrDefault();
                    int index = this.TestItemOfIndicator.SetPointDatas.IndexOf(item);
                    if (index != -1 && index != i)
                    {
                        this.TestItemOfIndicator.SetPointDatas.Remove(item);
                        this.TestItemOfIndicator.SetPointDatas.Insert(i, item);
                    }
                }
            }
        }

        public override void UpdateAllSetPointDataReferenceToTestData()
        {
            // After the base relinks its own data, every round-trip entry of each indicator set
            // point is relinked to this record, but only when the indicator is checked and has a
            // set-point list.
            base.UpdateAllSetPointDataReferenceToTestData();
            if (this.TestItemOfIndicator.IsCheck && this.TestItemOfIndicator.SetPointDatas != null)
            {
                foreach (TemperatureDUTSetPointDataFinalResultBase setpoint in this.TestItemOfIndicator.SetPointDatas)
                {
                    if (setpoint != null && setpoint.RoundTripSetPointData != null)
                    {
                        foreach (TemperatureDUTRoundTripSetPointDataBase item in setpoint.RoundTripSetPointData)
                        {
                            //示值
                            this.UpdateSetPointDataReferenceToTestData(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// setpointIndex is not used. The request goes to the base overload together with the
        /// indicator item.
        /// </summary>
        public override ObservableCollection<SingleGroupRepeatabiletyData> GetIndicationRepeatabiletyData(double setpoint, string setpointUnit, string uncertaintyUnit, int setpointIndex, int dataSourceTypeID)
        {
            return this.GetIndicationRepeatabiletyData(setpoint, setpointUnit, uncertaintyUnit, dataSourceTypeID, this.TestItemOfIndicator);
        }

        /// <summary>
        /// 获取不确定度重复性数据-温度测量仪表测量重复性所需数据
        /// </summary>
        /// <param name="dataSourceTypeID"></param>
        /// <param name="setPointData"></param>
        /// <param name="Datas"></param>
        /// <param name="targetUnit"></param>
        protected override void GetUncertaintyRepTData(int dataSourceTypeID,
            TemperatureIndicatorSetPointDataBase setPointData,
            ObservableCollection<SetPointDataValue> Datas, Unit targetUnit)
        {
            // FromData reads the UUT's temperature readings and FromRefData the reference's; any
            // other source type adds nothing to Datas.
            var dataSourceType = TypeAComponentDataSource.Parse(dataSourceTypeID);
            if (dataSourceType == TypeAComponentDataSource.FromData)
            {
                //设备数据
                (setPointData as RTDSetPointData).UUTTemperatureData.All(t =>
                {
                    //修改其中的单位为要显示的单位
                    try
                    {
                        Datas.Add(new SetPointDataValue
                        {
                            DecimalDigits = t.DecimalDigits,
                            Value = (PhysicalQuantity.Parse(t.Value, setPointData.TemperatureSetPoint.Unit)).ToUnit(targetUnit).Value
                        });
                    }
                    catch
                    {
                        Datas.Add(new SetPointDataValue
                        {
                            DecimalDigits = t.DecimalDigits,
                            Value = t.Value
                        });
                    }
                    return true;
                });
            }
            else if (dataSourceType == TypeAComponentDataSource.FromRefData)
            {
                //参考设备
                (setPointData as RTDSetPointData).RefTemperatureData.All(t =>
                {
                    //修改其中的单位为要显示的单位
                    try
                    {
                        Datas.Add(new SetPointDataValue
                        {
                            DecimalDigits = t.DecimalDigits,
                            Value = (PhysicalQuantity.Parse(t.Value, setPointData.TemperatureSetPoint.Unit)).ToUnit(targetUnit).Value
                        });
                    }
                    catch
                    {
                        Datas.Add(new SetPointDataValue
                        {
                            DecimalDigits = t.DecimalDigits,
                            Value = t.Value
                        });
                    }
                    return true;
                });
            }
        }

        /// <summary>
        /// 获取不确定度重复性数据-被检设备电阻测量重复性所需数据
        /// </summary>
        /// <param name="dataSourceTypeID"></param>
        /// <param name="setPointData"></param>
        /// <param name="Datas"></param>
        /// <param name="targetUnit"></param>
        protected override void GetUncertaintyRepEData(int dataSourceTypeID,
            TemperatureIndicatorSetPointDataBase setPointData,
            ObservableCollection<SetPointDataValue> Datas, Unit targetUnit)
        {
            // Resistance variant: UUT readings are parsed in the output-signal unit and reference
            // readings in the nominal reference unit, each converted to targetUnit or added raw if
            // that fails.
            var dataSourceType = TypeAComponentDataSource.Parse(dataSourceTypeID);
            if (dataSourceType == TypeAComponentDataSource.FromData)
            {
                (setPointData as RTDSetPointData).UUTData.All(
                    t =>
                    {
                        //修改其中的单位为要显示的单位
                        try
                        {
                            Datas.Add(new SetPointDataValue
                            {
                                DecimalDigits = t.DecimalDigits,
                                Value = (PhysicalQuantity.Parse(t.Value, this.DUTOutputSingalUnitString)).ToUnit(targetUnit).Value
                            });
                        }
                        catch
                        {
                            Datas.Add(new SetPointDataValue
                            {
                                DecimalDigits = t.DecimalDigits,
                                Value = t.Value
                            });
                        }
                        return true;
                    });
            }
            else if (dataSourceType == TypeAComponentDataSource.FromRefData)
            {
                (setPointData as RTDSetPointData).RefData.All(
                    t =>
                    {
                        //修改其中的单位为要显示的单位
                        try
                        {
                            Datas.Add(new SetPointDataValue
                            {
                                DecimalDigits = t.DecimalDigits,
                                Value = (PhysicalQuantity.Parse(t.Value, setPointData.NominalRefEValueUnitString)).ToUnit(targetUnit).Value
                            });
                        }
                        catch
                        {
                            Datas.Add(new SetPointDataValue
                            {
                                DecimalDigits = t.DecimalDigits,
                                Value = t.Value
                            });
                        }
                        return true;
                    });
            }
        }
    }
}
