/*
 * Holds the insulation-resistance and insulation-strength result items, the electric-contact
 * tolerance calculation, and the initialize, clear and validate overrides for dial pressure gauge
 * test data. Initialize resets results through Clear and derives decimal digits from the UUT
 * resolution. It then picks calculation methods from global parameters and rebuilds the profile
 * data lists, their grouping and the tolerance digits, in that order. InitilizeProfile(bool)
 * builds electric-contact set-point data only for the electric-contact dial gauge type and sets
 * that collection to null for any other type. Each coded result item is created lazily on first
 * read and bound to a plain status property that the DoIsPass methods read back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Core.Services;
using Cal2.Util;
using System.Collections.ObjectModel;
using Cal2.Wpf.ModuleBase;

namespace Cal2.DomainModel.Calibration.TestData
{
    /// <summary>
    /// 表压整体配置JJG52-2013测试数据
    /// </summary>
    public partial class JJG52_2013_TestIemData : TestDataBase
    {
        #region 属性

        private string _ToleranceOfElectricContactSetPointDeviationStr;
        /// <summary>
        /// 电接点设定点示值误差最大允许基本误差(字符串型)
        /// </summary>
        public string ToleranceOfElectricContactSetPointDeviationStr
        {
            get { return _ToleranceOfElectricContactSetPointDeviationStr; }
            set { this.SetPropertyValue(ref _ToleranceOfElectricContactSetPointDeviationStr, value, "ToleranceOfElectricContactSetPointDeviationStr"); }
        }

        /// <summary>
        /// Display text for the differential-gap tolerance; the
        /// ToleranceOfElectricContactDifferentialGap setter writes it, so it changes whenever the
        /// numeric value is assigned.
        /// </summary>
        private string _ToleranceOfElectricContactDifferentialGapStr;
        /// <summary>
        /// 电接点差动间隙示值误差最大允许基本误差(字符串型)
        /// </summary>
        public string ToleranceOfElectricContactDifferentialGapStr
        {
            get { return _ToleranceOfElectricContactDifferentialGapStr; }
            set { this.SetPropertyValue(ref _ToleranceOfElectricContactDifferentialGapStr, value, "ToleranceOfElectricContactDifferentialGapStr"); }
        }

        private double _ToleranceOfElectricContactDifferentialGap;
        /// <summary>
        /// 电接点差动间隙示值误差最大允许基本误差(数值型（单位与测试点的单位相同）)
        /// </summary>
        public double ToleranceOfElectricContactDifferentialGap
        {
            get { return _ToleranceOfElectricContactDifferentialGap; }
            // The text is updated before the numeric value is stored: NaN becomes "/", and any
            // other value is formatted to ReferenceDecimalDigits decimals followed by the range
            // unit. UUTInfo must be a PressureGaugeInfo, otherwise uutbase is null and reading
            // Range throws.
            set
            {
                if (double.IsNaN(value))
                    ToleranceOfElectricContactDifferentialGapStr = "/";
                else
                {
                    PressureGaugeInfo uutbase = this.UUTInfo as PressureGaugeInfo;
                    ToleranceOfElectricContactDifferentialGapStr = string.Format("{0}{1}", DecimalDigitsRound.TailComplementZeroToCertainDigits(value, this.ReferenceDecimalDigits), uutbase.Range.Unit.ToString());
                }
                this.SetPropertyValue(ref _ToleranceOfElectricContactDifferentialGap, value, "ToleranceOfElectricContactDifferentialGap");
            }
        }

        #endregion

        #region 方法

        /// <summary>
        /// Tolerances are percentages of the range span |Up.P − Down.P|, so they share the
        /// test-point unit. Example with the optimized-magnetism defaults on a 0–1.6 range:
        /// set-point deviation 1.6 × 4.0 × 0.01 = 0.064, magnetic deviation 1.6 × 0.5 × 0.01 =
        /// 0.008, differential gap 1.6 × 3.5 × 0.01 = 0.056. UUTInfo must be an
        /// ElectricContactPressureGaugeInfo, otherwise ecpInfo is null and Range throws.
        /// </summary>
        public void CalculateToleranceOfElectricContactPressureData()
        {

            ElectricContactPressureGaugeInfo ecpInfo = this.UUTInfo as ElectricContactPressureGaugeInfo;

            //压力点级差(单位与测试点的单位相同)
            double pressuerPointsGap = Math.Abs(ecpInfo.Range.Up.P - ecpInfo.Range.Down.P);

            if (ecpInfo.InstrumentType == ElectricContactPressureGaugeType.OptimizedMagnetism)
            {
                // Values are computed only while the electric-contact reading item is actually in
                // test, meaning neither Unknown nor NotCalibration. Otherwise they become NaN, the
                // same "not computed" marker Clear uses, and the differential-gap text shows "/".
                if (this.TestItemOfElectricContactReadingError != CalibrationRecordTestItemStatus.Unknown && this.TestItemOfElectricContactReadingError != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    double toleranceOfSwitch = 03.5;                               //电接点示值允差（%）
                    double toleranceOfSetPointLrv = 0.5;  //电接点设定值下限(%)
                    double toleranceOfSetPointUrv = 04.0;   //电接点设定值上限(%)
                    // Profile settings replace the defaults. A missing ToleranceInfo is created
                    // and stored on the profile itself, so the profile is changed here. Both
                    // set-point limits pass through Math.Abs; the switch tolerance is used as
                    // stored.
                    if (this.Profile != null && this.Profile is ElectricContactPressureGaugeCalibrationProfile)
                    {
                        ElectricContactPressureGaugeCalibrationProfile ecpProfile = this.Profile as ElectricContactPressureGaugeCalibrationProfile;
                        if (ecpProfile.ToleranceInfo == null)
                            ecpProfile.ToleranceInfo = new ElectricContactPressureGaugeToleranceInfo();
                        toleranceOfSwitch = ecpProfile.ToleranceInfo.ToleranceOfSwitch;
                        toleranceOfSetPointLrv = Math.Abs(ecpProfile.ToleranceInfo.ToleranceOfSetPointLrv);
                        toleranceOfSetPointUrv = Math.Abs(ecpProfile.ToleranceInfo.ToleranceOfSetPointUrv);
                    }
                    this.ToleranceOfElectricContactSetPointDeviation = pressuerPointsGap * toleranceOfSetPointUrv * 0.01;
                    this.ToleranceOfElectricContactSetPointDeviationMegnetic = pressuerPointsGap * toleranceOfSetPointLrv * 0.01;
                    this.ToleranceOfElectricContactDifferentialGap = pressuerPointsGap * toleranceOfSwitch * 0.01;
                }
                else
                    this.ToleranceOfElectricContactSetPointDeviationMegnetic = this.ToleranceOfElectricContactDifferentialGap = this.ToleranceOfElectricContactSetPointDeviation = double.NaN;
            }
            else//弹簧管式
            {
                if (this.TestItemOfElectricContactReadingError != CalibrationRecordTestItemStatus.Unknown && this.TestItemOfElectricContactReadingError != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    // The spring-tube branch gives the differential gap and the set-point
                    // deviation the same tolerance, span × FSPercent %. For example 0–1.6 at 1.6 %
                    // gives 0.0256. The magnetic deviation tolerance is not touched in this
                    // branch.
                    this.ToleranceOfElectricContactDifferentialGap = this.ToleranceOfElectricContactSetPointDeviation = pressuerPointsGap * ecpInfo.Accuracy.FSPercent * 0.01;
                }
                else
                    this.ToleranceOfElectricContactDifferentialGap = this.ToleranceOfElectricContactSetPointDeviation = double.NaN;

            }

        }

        /// <summary>
        /// True when every electric-contact point passes ValidSingleSetPoint, and true for an empty
        /// collection. The collection must not be null, which is its state for non-electric-contact
        /// types; Enumerable.All then throws ArgumentNullException.
        /// </summary>
        public bool IsValidElectricContactPressureData()
        {
            return ElectricContactPressureData.All(ecpData => this.ValidSingleSetPoint(ecpData));
        }

        /// <summary>
        /// Plain status for the insulation-resistance item; the coded item below is bound to it in
        /// both directions.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfInsulationResistance;
        /// <summary>
        /// 辅助页 测试项结果
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfInsulationResistance
        {
            get { return _TestItemOfInsulationResistance; }
            set { this.SetPropertyValue(ref _TestItemOfInsulationResistance, value, "TestItemOfInsulationResistance"); }
        }

        private TestResultItemWithValue _TestItemOfInsulationResistanceWithCode;
        /// <summary>
        /// 绝缘电阻-测试项结果(带编码)
        /// </summary>
        public TestResultItemWithValue TestItemOfInsulationResistanceWithCode
        {
            // Created on first read: unit MΩ, 21d as passed, and JudgeInsulationResistance as the
            // pass rule. Value is taken from InsulationResistanceValue at the moment of creation.
            // The item's status is then bound to TestItemOfInsulationResistance; the as-cast
            // yields null if the binding call returns another type.
            get {
                return _TestItemOfInsulationResistanceWithCode = _TestItemOfInsulationResistanceWithCode ??
                    (new TestResultItemWithValue("InsulationResistance", "MΩ",
                        21d,
                        JudgeInsulationResistance) { IsCheck = true, Value = this.InsulationResistanceValue }.TestItemStatusBinding(() => this.TestItemOfInsulationResistance) as TestResultItemWithValue);
            }
            // Reverse binding is attached only when SetPropertyValue reports a change, so
            // assigning the same instance again adds no binding.
            set
            {
                if (this.SetPropertyValue(ref _TestItemOfInsulationResistanceWithCode, value, () => this.TestItemOfInsulationResistanceWithCode))
                {
                    value.TestItemStatusReverseBinding(() => this.TestItemOfInsulationResistance);
                }
            }
        }

        /// <summary>
        /// An item marked NotCalibration counts as passed and the coded item is left untouched.
        /// Otherwise the item's status is copied into TestItemOfInsulationResistance, and only Pass
        /// returns true. Reading the property may create the item first.
        /// </summary>
        public bool DoIsPassInsulationResistance()
        {
            if (this.TestItemOfInsulationResistance == CalibrationRecordTestItemStatus.NotCalibration)
                return true;
            else
            {
                this.TestItemOfInsulationResistance = this.TestItemOfInsulationResistanceWithCode.TestItemStatus;
                return this.TestItemOfInsulationResistanceWithCode.TestItemStatus == CalibrationRecordTestItemStatus.Pass;
            }
        }

        private double _InsulationResistanceValue;
        /// <summary>
        /// 绝缘电阻 
        /// </summary>
        public double InsulationResistanceValue
        {
            get { return _InsulationResistanceValue; }
            set { this.SetPropertyValue(ref _InsulationResistanceValue, value, "InsulationResistanceValue"); }
        }

        /// <summary>
        /// The bound is inclusive: 20 passes and 19.9 fails, in the item's unit of MΩ.
        /// </summary>
        private bool JudgeInsulationResistance(double value)
        {
            return value >= 20;
        }

        private CalibrationRecordTestItemStatus _TestItemOfInsulationStrength;
        /// <summary>
        /// 辅助页 测试项结果
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfInsulationStrength
        {
            get { return _TestItemOfInsulationStrength; }
            set { this.SetPropertyValue(ref _TestItemOfInsulationStrength, value, "TestItemOfInsulationStrength"); }
        }

        /// <summary>
        /// Pass/fail-only counterpart of the resistance item, with no measured value.
        /// </summary>
        private TestResultItemWithBool _TestItemOfInsulationStrengthWithCode;
        /// <summary>
        /// 绝缘强度-测试项结果(带编码)
        /// </summary>
        public TestResultItemWithBool TestItemOfInsulationStrengthWithCode
        {
            get
            {
                // IsPass is seeded from the current TestItemOfInsulationStrength when the item is
                // first created, so a status restored before the first read is reflected in the
                // item.
                return _TestItemOfInsulationStrengthWithCode = _TestItemOfInsulationStrengthWithCode ??
                    (new TestResultItemWithBool("InsulationStrength")
                    {
                        IsCheck = true,
                        IsPass = TestResultItemWithBool.TestItemStatusToIsPass(TestItemOfInsulationStrength)
                    }.TestItemStatusBinding(() => this.TestItemOfInsulationStrength) as TestResultItemWithBool);
            }
            set
            {
                if (this.SetPropertyValue(ref _TestItemOfInsulationStrengthWithCode, value, () => this.TestItemOfInsulationStrengthWithCode))
                {
                    value.TestItemStatusReverseBinding(() => this.TestItemOfInsulationStrength);
                }
            }
        }

        /// <summary>
        /// Same rule as DoIsPassInsulationResistance: NotCalibration passes, and otherwise the
        /// bound item's status is copied back and must be Pass.
        /// </summary>
        public bool DoIsPassInsulationStrength()
        {
            if (this.TestItemOfInsulationStrength == CalibrationRecordTestItemStatus.NotCalibration)
                return true;
            else
            {
                this.TestItemOfInsulationStrength = this.TestItemOfInsulationStrengthWithCode.TestItemStatus;
                return this.TestItemOfInsulationStrengthWithCode.TestItemStatus == CalibrationRecordTestItemStatus.Pass;
            }
        }

        private List<OverPressureInfo> _OverPressureRecord;
        /// <summary>
        /// 记录超压值Id与对应页面Mapping关系
        /// </summary>
        public List<OverPressureInfo> OverPressureRecord
        {
            get { return _OverPressureRecord; }
            set { this.SetPropertyValue(ref _OverPressureRecord, value, () => this.OverPressureRecord); }
        }

        #endregion



        #region 重写方法
        /// <summary>
        /// Order matters here. Clear resets results before anything is rebuilt. Without UUTInfo the
        /// method stops, leaving only cleared results. UUTInfo must be a DialPressureGaugeInfo for
        /// the steps below.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            Clear();
            if (this.UUTInfo == null) return;

            DialPressureGaugeInfo uutBaseInfo = this.UUTInfo as DialPressureGaugeInfo;

            // Each Initialize overwrites the UUT's estimated accuracy with the global dial-gauge
            // default, discarding any earlier value.
            uutBaseInfo.EstimatedAccuracy = GlobalParam.Instance.DialPressureGauge.DefaultEstimatedAccuracy;
            // UUT decimal digits come from resolution × estimated accuracy, rounded to 7 places to
            // drop floating-point noise before digits are counted. Reference values carry one
            // decimal more than UUT readings.
            this.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(Math.Round(uutBaseInfo.Resolution * uutBaseInfo.EstimatedAccuracy, 7));
            this.ReferenceDecimalDigits = this.UUTDecimalDigits + 1;

            // A global setting other than Null wins; Null falls back to the dial-gauge-specific
            // value. The not-tapped method below follows the same rule.
            this.CalculationMethod = GlobalParam.Instance.CalculationMethod == CalculationMethod.Null ?
                GlobalParam.Instance.DialPressureGauge.CalculationMethod : GlobalParam.Instance.CalculationMethod;

            this.CalculationMethodAboutNotTappedValue = GlobalParam.Instance.CalculationMethodAboutNotTappedValue == CalculationMethodAboutNotTappedReadingError.Null ?
                GlobalParam.Instance.DialPressureGauge.CalculationMethodAboutNotTappedValue : GlobalParam.Instance.CalculationMethodAboutNotTappedValue;

            // The profile step must run first because it builds PressureData, which both the
            // grouping and the tolerance-digit step read.
            this.InitilizeProfile();
            this.InitilizeGroupedTestDataList();
            CalToleranceDecimalDigits();

        }

        /// <summary>
        /// ErrorRoundMethod follows the calibration method, standard-value for the two
        /// standard-targeting kinds and DUT-value for DUT targeting; other methods keep the
        /// previous setting. PressureData and the final-result list are always replaced, so earlier
        /// readings are discarded.
        /// </summary>
        public override void InitilizeProfile(bool isInitilizeRefValue)
        {
            PressureCalibrationProfile pcProfile = this.Profile as PressureCalibrationProfile;
            if (pcProfile != null)
            {
                if (pcProfile.CalibrationMethod == PressureCalibrationMethod.StandardTargeting || pcProfile.CalibrationMethod == PressureCalibrationMethod.DUTTargetingWithFix)
                {
                    this.ErrorRoundMethod = ErrorRoundingMethod.StandardValue;
                }
                else if (pcProfile.CalibrationMethod == PressureCalibrationMethod.DUTTargeting)
                {
                    this.ErrorRoundMethod = ErrorRoundingMethod.DutValue;
                }
            }

            this.TestItemOfReadingError = CalibrationRecordTestItemStatus.InCalibration;
            this.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            this.PressureData = new ObservableCollection<RoundTripDialPressureGaugeSetPointData>();
            this.PressureDataFinalResult = new ObservableCollection<DialPressureGaugeSetPointFinalResult>();
            this.HasVacuumDirectionCheckPoint = this.IsProfileContainsVacuumDirectionCheckPoint();
            if (this.Profile != null && this.Profile.Points != null)
            {
                // One item is built per point per cycle. For example 5 points × 3 cycles gives 15
                // PressureData items and 5 final results holding 3 items each. SequenceNumber is
                // the 1-based point index, and CycleIndex is 0-based.
                for (int i = 0; i < this.Profile.Points.Count; i++)
                {
                    DialPressureGaugeSetPointFinalResult dataFinalResult = new DialPressureGaugeSetPointFinalResult();
                    for (int j = 0; j < this.Profile.Cycles; j++)
                    {
                        RoundTripDialPressureGaugeSetPointData item = new RoundTripDialPressureGaugeSetPointData();
                        item.TestData = this;
                        item.CycleIndex = j ;
                        item.SequenceNumber = i+1 ;
                        item.SetPoint = this.Profile.Points[i].SetPoint;
                        // When requested, all four reference readings (ascending, descending,
                        // tapped and not tapped) start at the nominal set point.
                        if (isInitilizeRefValue)
                        {
                            item.AscRefValue = this.Profile.Points[i].SetPoint;
                            item.AscNotTappedRefValue = this.Profile.Points[i].SetPoint;
                            item.DescRefValue = this.Profile.Points[i].SetPoint;
                            item.DescNotTappedRefValue = this.Profile.Points[i].SetPoint;
                        }
                        item.CalibrationPoint = this.Profile.Points[i];
                        dataFinalResult.SetPointDataList.Add(item);
                        this.PressureData.Add(item);
                    }
                    dataFinalResult.SetPoint = this.Profile.Points[i].SetPoint;
                    dataFinalResult.CalibrationPoint = this.Profile.Points[i];
                    this.PressureDataFinalResult.Add(dataFinalResult);
                }
                // Each calibration point appears once per cycle in the sequence passed to
                // RoundSetPoint.
                this.Profile.RoundSetPoint(this.PressureData.Select(t=>t.CalibrationPoint), this);
                SequencingService.SetCollectionSequence<DialPressureGaugeSetPointFinalResult>(PressureDataFinalResult);
            }

            // UUTInfo and its UUTType must be non-null here, because this method has no null check
            // of its own. Any other UUT type gets a null electric-contact collection, which
            // IsValidElectricContactPressureData cannot enumerate.
            if (this.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE)
            {

                this.InitilizeEProfile();
                
            }
            else
            {
                this.ElectricContactPressureData = null;
            }
        }

        public void InitilizeEProfile()
        {
            ElectricContactPressureGaugeCalibrationProfile profile = this.Profile as ElectricContactPressureGaugeCalibrationProfile;
            // A fresh collection is created even when the profile is not an electric-contact
            // profile, which leaves it empty.
            this.ElectricContactPressureData = new ObservableCollection<ElectricContactPressureGaugeSetPointData>();

            if(profile!=null)
            this.IsDifferentiatedUpperOrLowerLimit = profile.ElectricContactAdjustType == ElectricContactPressureGaugeAdjustType.ThreeAdjustment;

            // Both point lists must be non-null, including the upper-limit list when the
            // adjustment type never reads it.
            if (profile != null && profile.ElectricContactSetPoints != null && profile.ElectricContactUpperLimitSetPoints != null)
            {
                // The loop runs ElectricContactSetPointNumber times, and an index past either
                // list's end adds no item. The sequence counter runs across both lists: with
                // ThreeAdjustment and two points each, lower 1 is 1, upper 1 is 2, lower 2 is 3
                // and upper 2 is 4.
                for (int sequence = 1, j = 0; j < profile.ElectricContactSetPointNumber; j++)
                {
                    if (profile.ElectricContactSetPoints.Count - 1 >= j)
                    {
                        ElectricContactPressureGaugeSetPointData item = new ElectricContactPressureGaugeSetPointData();
                        item.TestData = this;
                        item.CalibrationPoint = profile.ElectricContactSetPoints[j];
                        item.SequenceNumber = sequence++;
                        item.IsUpperLimitSetPoint = false;
                        ElectricContactPressureData.Add(item);
                    }

                    if (profile.ElectricContactAdjustType == ElectricContactPressureGaugeAdjustType.ThreeAdjustment)
                    {
                        if (profile.ElectricContactUpperLimitSetPoints.Count - 1 >= j)
                        {
                            ElectricContactPressureGaugeSetPointData item = new ElectricContactPressureGaugeSetPointData();
                            item.TestData = this;
                            item.CalibrationPoint = profile.ElectricContactUpperLimitSetPoints[j];
                            item.SequenceNumber = sequence++;
                            item.IsUpperLimitSetPoint = true;
                            ElectricContactPressureData.Add(item);
                        }
                    }

                }
                Profile.RoundSetPoint(this.ElectricContactPressureData.Select(t => t.CalibrationPoint), this);
            }
        }

        /// <summary>
        /// Defaults are 8 digits for numeric tolerances and the UUT digits for text. SameAsDutValue
        /// sets both to the UUT digits. SameAsLongest takes the largest digit count that
        /// GetDataDigits gives among the non-NaN tolerances, each rounded to 8 places first. If all
        /// tolerances are NaN, or PressureData is empty or null, the current values are kept.
        /// </summary>
        public void CalToleranceDecimalDigits()
        {
            if (this.PressureData != null && this.PressureData.Count > 0)
            {
                this.DoubleToleranceDecimalDigits = 8;
                this.StringToleranceDecimalDigits = this.UUTDecimalDigits;
                if (GlobalParam.Instance.DialPressureGauge.ToleranceDecimalDigitsRoundingOffMode.ID == DecimalDigitsRoundingOffMode.SameAsDutValue.ID)
                {
                    this.DoubleToleranceDecimalDigits = this.StringToleranceDecimalDigits = this.UUTDecimalDigits;
                }
                else if (GlobalParam.Instance.DialPressureGauge.ToleranceDecimalDigitsRoundingOffMode.ID == DecimalDigitsRoundingOffMode.SameAsLongest.ID)
                {
                    List<double> toleranceValueList = new List<double>();
                    foreach (RoundTripDialPressureGaugeSetPointData item in this.PressureData)
                    {
                        double tolerance = Math.Round(item.GetTolerance(), 8);
                        if (!double.IsNaN(tolerance))
                            toleranceValueList.Add(tolerance);
                    }
                    if (toleranceValueList.Count > 0)
                        this.DoubleToleranceDecimalDigits = this.StringToleranceDecimalDigits = toleranceValueList.Max(t => DecimalDigitsRound.GetDataDigits(t));
                }

            }

        }

        /// <summary>
        /// Needs PressureData to be built already. When it is null, the existing
        /// GroupedTestDataList is left as it is.
        /// </summary>
        public void InitilizeGroupedTestDataList()
        {
            if (this.PressureData == null) return;
            // Grouping is keyed by the property name passed as text, so renaming that property on
            // the set-point data breaks the grouping silently.
            GroupedTestDataList = CreateGroupedTestDataList(this.PressureData, "CycleNumber");
        }

        /// <summary>
        /// Results and tolerances are reset to NaN and each data item clears its own readings. The
        /// collections themselves and their items stay in place, so the profile structure survives
        /// a Clear.
        /// </summary>
        public override void Clear()
        {
            IsCalibrationDataPassStatus = CalibrationRecordTestItemStatus.Unknown;
            this.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            this.NoPassContent = string.Empty;
            this.MaxTappedChanges = this.MaxHysteresisError = this.MaxReadingError = this.ToleranceOfReading = this.ToleranceOfReading90 = this.ToleranceOfReading0 =
                this.ToleranceOfTappedChanges = this.ToleranceOfTappedChanges90 = this.ToleranceOfTappedChanges0 =
                this.ToleranceOfHysteresisError = this.ToleranceOfHysteresisError90 = this.ToleranceOfHysteresisError0 = double.NaN;
            if (this.PressureData != null)
            {
                foreach (RoundTripDialPressureGaugeSetPointData item in this.PressureData)
                {
                    item.ClearTestData();
                }
            }
            // Assigning NaN to the differential-gap tolerance also resets its display text to "/"
            // through the setter.
            this.MaxElectricContactDifferentialGap = this.ToleranceOfElectricContactSetPointDeviationMegnetic =
                this.MaxElectricContactSetPointDeviation =
                this.ToleranceOfElectricContactDifferentialGap =
                this.ToleranceOfElectricContactSetPointDeviation = double.NaN;
            this.SelectedElectricContactData = null;
            if (this.ElectricContactPressureData != null)
            {
                foreach (ElectricContactPressureGaugeSetPointData item in this.ElectricContactPressureData)
                {
                    item.ClearTestData();
                }
            }
            if (this.PressureDataFinalResult != null)
            {
                foreach (DialPressureGaugeSetPointFinalResult item in this.PressureDataFinalResult)
                {
                    item.ClearTestData();
                }
            }
        }

        /// <summary>
        /// All-NotCalibration statuses make the data invalid, including an empty status list, where
        /// 0 equals 0. A failed visual check returns true before any reading is checked. The loop
        /// stops at the first invalid item.
        /// </summary>
        public override bool IsValidData()
        {
            bool isValid = true;
            int untestItemNumber = this.TestItemStatusList.Count(status => status == CalibrationRecordTestItemStatus.NotCalibration);

            if (this.TestItemStatusList.Count == untestItemNumber) return false;

            if (!this.GetIsVisualTestItemPass()) return true;

            if (this.TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                if (this.PressureData != null && this.PressureData.Count > 0)
                {
                    foreach (var item in this.PressureData)
                    {
                        // Each item is re-pointed to this instance before validation, so its
                        // checks read this object's settings.
                        item.TestData = this;
                        if (!item.ValidData())
                        {
                            isValid = false;
                            break;
                        }
                    }
                }
                else
                    return false;
            }
            var profile = this.Profile as ElectricContactPressureGaugeCalibrationProfile;
            // Electric-contact points are checked only for the electric-contact type when the
            // profile has the pressure item disabled and the electric-contact item enabled. An
            // empty or null point list then makes the data invalid.
            if (this.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE && profile != null && !profile.EnablePressureTestItem &&
                profile.EnableElectricContactPointTestItem)
            {
                if (this.TestItemOfElectricContactReadingError != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    if (this.ElectricContactPressureData != null && this.ElectricContactPressureData.Count > 0)
                    {
                        if (this.UUTInfo.UUTType != null && this.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE)
                        {
                            foreach (var item in this.ElectricContactPressureData)
                            {
                                if (!item.ValidData())
                                {
                                    isValid = false;
                                    break;
                                }
                            }
                        }
                    }
                    else
                        return false;
                }
            }
            return isValid;
        }
        #endregion


    }
}
