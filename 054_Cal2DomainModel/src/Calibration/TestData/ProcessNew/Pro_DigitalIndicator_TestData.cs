/*
 * Builds, checks and judges the calibration record of a temperature indicator. When device info is
 * present, Initialize takes the decimal digits from it and builds one reading row per profile
 * point. For a digital-indicator profile that checks switch values, it also builds one switch row
 * per switch point, each row holding one entry per cycle. It then derives every tolerance from the
 * accuracy and the input span. Calculate recomputes the tolerances, refuses incomplete data, lets
 * each cycle entry and row work out its own errors, judges the largest-magnitude signed error of
 * each item against its tolerance and collects failure messages. The …Str properties and
 * GetChartPointList turn the same values into display text and chart points.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.Core.Services;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2Chart.Helper;

namespace Cal2.DomainModel.Calibration.TestData.ProcessNew
{
    /// <summary>
    /// Test data of a digital temperature indicator (controller): the reading and hysteresis
    /// errors of each point (SourceProcessData) and, when the profile checks switch values, the
    /// set-point and switching errors (SwitchProcessData), with the visual, insulation and
    /// stability items of the record.
    /// </summary>
    [Serializable]
    public class Pro_DigitalIndicator_TestData : Pro_TestDataBase
    {
        /// <summary>
        /// Initialize returns at once while UUTInfo is null, so this constructor builds no rows.
        /// </summary>
        public Pro_DigitalIndicator_TestData()
        {
            Initialize();
        }

        /// <summary>
        /// The base receives the device info, profile and accuracy first, so Initialize can read
        /// UUTInfo and Profile.
        /// </summary>
        public Pro_DigitalIndicator_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, AccuracyGradesSetting accuracy)
            : base(uutInfo, profile, accuracy)
        {
            Initialize();
        }

        #region Items

        private ObservableCollection<ProSwitch_DigitalIndicator_SetPointData> _SwitchProcessData;
        /// <summary>
        /// The switch points, one row per switch cycle.
        /// </summary>
        public ObservableCollection<ProSwitch_DigitalIndicator_SetPointData> SwitchProcessData
        {
            get { return _SwitchProcessData; }
            set { SetPropertyValue(ref _SwitchProcessData, value, () => SwitchProcessData); }
        }

        /// <summary>
        /// Appearance starts as Pass. Insulation, stability and keep-working start as
        /// NotCalibration, so they count as passed until someone sets them. Set point and switch
        /// start as InCalibration until InitilizeProfile switches them off or Calculate judges
        /// them.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfAppearanceCheck = CalibrationRecordTestItemStatus.Pass;
        public CalibrationRecordTestItemStatus TestItemOfAppearanceCheck
        {
            get { return _TestItemOfAppearanceCheck; }
            set { SetPropertyValue(ref _TestItemOfAppearanceCheck, value, () => TestItemOfAppearanceCheck); }
        }

        private CalibrationRecordTestItemStatus _TestItemOfInsulationResistance = CalibrationRecordTestItemStatus.NotCalibration;
        public CalibrationRecordTestItemStatus TestItemOfInsulationResistance
        {
            get { return _TestItemOfInsulationResistance; }
            set { SetPropertyValue(ref _TestItemOfInsulationResistance, value, () => TestItemOfInsulationResistance); }
        }

        private double _InsulationResistanceValue = double.NaN;
        /// <summary>
        /// The measured insulation resistance, MΩ; the item passes from 20 MΩ on.
        /// </summary>
        public double InsulationResistanceValue
        {
            get { return _InsulationResistanceValue; }
            set
            {
                // The value is stored before the status is derived from it, so the status always
                // follows the latest value.
                SetPropertyValue(ref _InsulationResistanceValue, value, () => InsulationResistanceValue);
                // A skipped item stays skipped, and clearing the value to NaN leaves the last
                // status as it was. Example: 19.9 gives UnPass, and 20 gives Pass.
                if (TestItemOfInsulationResistance != CalibrationRecordTestItemStatus.NotCalibration && !double.IsNaN(value))
                    TestItemOfInsulationResistance = value >= 20 ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
            }
        }

        private CalibrationRecordTestItemStatus _TestItemOfInsulationStrength = CalibrationRecordTestItemStatus.NotCalibration;
        public CalibrationRecordTestItemStatus TestItemOfInsulationStrength
        {
            get { return _TestItemOfInsulationStrength; }
            set { SetPropertyValue(ref _TestItemOfInsulationStrength, value, () => TestItemOfInsulationStrength); }
        }

        private CalibrationRecordTestItemStatus _TestItemOfStability = CalibrationRecordTestItemStatus.NotCalibration;
        public CalibrationRecordTestItemStatus TestItemOfStability
        {
            get { return _TestItemOfStability; }
            set { SetPropertyValue(ref _TestItemOfStability, value, () => TestItemOfStability); }
        }

        /// <summary>
        /// NaN means no value yet. The matching …Str property then shows empty text.
        /// </summary>
        private double _IndicationFluValue = double.NaN;
        /// <summary>
        /// The fluctuation of the indication found in the stability check.
        /// </summary>
        public double IndicationFluValue
        {
            get { return _IndicationFluValue; }
            set { SetPropertyValue(ref _IndicationFluValue, value, () => IndicationFluValue); }
        }

        /// <summary>
        /// Stored as entered text. Nothing in this record parses them or derives ShiftValue from
        /// them.
        /// </summary>
        private string _FirstShiftValue;
        private string _SecondShiftValue;
        private string _ThirdShiftValue;
        private string _FourthShiftValue;
        private string _FifthShiftValue;
        private string _SixthShiftValue;
        private string _SeventhShiftValue;

        /// <summary>
        /// The seven readings of the stability (shift) check, as entered.
        /// </summary>
        public string FirstShiftValue
        {
            get { return _FirstShiftValue; }
            set { SetPropertyValue(ref _FirstShiftValue, value, () => FirstShiftValue); }
        }

        public string SecondShiftValue
        {
            get { return _SecondShiftValue; }
            set { SetPropertyValue(ref _SecondShiftValue, value, () => SecondShiftValue); }
        }

        public string ThirdShiftValue
        {
            get { return _ThirdShiftValue; }
            set { SetPropertyValue(ref _ThirdShiftValue, value, () => ThirdShiftValue); }
        }

        public string FourthShiftValue
        {
            get { return _FourthShiftValue; }
            set { SetPropertyValue(ref _FourthShiftValue, value, () => FourthShiftValue); }
        }

        public string FifthShiftValue
        {
            get { return _FifthShiftValue; }
            set { SetPropertyValue(ref _FifthShiftValue, value, () => FifthShiftValue); }
        }

        public string SixthShiftValue
        {
            get { return _SixthShiftValue; }
            set { SetPropertyValue(ref _SixthShiftValue, value, () => SixthShiftValue); }
        }

        public string SeventhShiftValue
        {
            get { return _SeventhShiftValue; }
            set { SetPropertyValue(ref _SeventhShiftValue, value, () => SeventhShiftValue); }
        }

        private CalibrationRecordTestItemStatus _TestItemOfKeepWorking = CalibrationRecordTestItemStatus.NotCalibration;
        public CalibrationRecordTestItemStatus TestItemOfKeepWorking
        {
            get { return _TestItemOfKeepWorking; }
            set { SetPropertyValue(ref _TestItemOfKeepWorking, value, () => TestItemOfKeepWorking); }
        }

        /// <summary>
        /// These two stay InCalibration, which makes IsPass return UnPass, until Calculate judges
        /// them or InitilizeProfile sets them to NotCalibration.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfSetPoint = CalibrationRecordTestItemStatus.InCalibration;
        public CalibrationRecordTestItemStatus TestItemOfSetPoint
        {
            get { return _TestItemOfSetPoint; }
            set { SetPropertyValue(ref _TestItemOfSetPoint, value, () => TestItemOfSetPoint); }
        }

        private CalibrationRecordTestItemStatus _TestItemOfSwitch = CalibrationRecordTestItemStatus.InCalibration;
        public CalibrationRecordTestItemStatus TestItemOfSwitch
        {
            get { return _TestItemOfSwitch; }
            set { SetPropertyValue(ref _TestItemOfSwitch, value, () => TestItemOfSwitch); }
        }

        /// <summary>
        /// Overwritten by CalculateTolerance with the reading tolerance.
        /// </summary>
        private double _ToleranceOfSetPoint = double.NaN;
        /// <summary>
        /// The permitted set-point error, in the input unit.
        /// </summary>
        public double ToleranceOfSetPoint
        {
            get { return _ToleranceOfSetPoint; }
            set { SetPropertyValue(ref _ToleranceOfSetPoint, value, () => ToleranceOfSetPoint); }
        }

        private double _ToleranceOfSwitch = double.NaN;
        /// <summary>
        /// The permitted switching differential, in the input unit.
        /// </summary>
        public double ToleranceOfSwitch
        {
            get { return _ToleranceOfSwitch; }
            set { SetPropertyValue(ref _ToleranceOfSwitch, value, () => ToleranceOfSwitch); }
        }

        /// <summary>
        /// The signed switch-row error of largest magnitude, set by Calculate; NaN until then.
        /// </summary>
        private double _MaxSetPointError = double.NaN;
        public double MaxSetPointError
        {
            get { return _MaxSetPointError; }
            set { SetPropertyValue(ref _MaxSetPointError, value, () => MaxSetPointError); }
        }

        /// <summary>
        /// Same as MaxSetPointError, for the switching error.
        /// </summary>
        private double _MaxSwitchError = double.NaN;
        public double MaxSwitchError
        {
            get { return _MaxSwitchError; }
            set { SetPropertyValue(ref _MaxSwitchError, value, () => MaxSwitchError); }
        }

        /// <summary>
        /// The permitted set-point error with its sign (±), empty while it is not a number.
        /// </summary>
        public string ToleranceOfSetPointStr
        {
            // The value is written to UUTDecimalDigits digits by
            // TailComplementZeroToCertainDigits, after a "±" prefix.
            get { return double.IsNaN(ToleranceOfSetPoint) ? "" : string.Format("±{0}", ToleranceOfSetPoint.TailComplementZeroToCertainDigits(this.UUTDecimalDigits)); }
        }

        /// <summary>
        /// The permitted switching differential with its sign (±), empty while it is not a number.
        /// </summary>
        public string ToleranceOfSwitchStr
        {
            get { return double.IsNaN(ToleranceOfSwitch) ? "" : string.Format("±{0}", ToleranceOfSwitch.TailComplementZeroToCertainDigits(this.UUTDecimalDigits)); }
        }

        /// <summary>
        /// The largest set-point error in the indicator's digits, empty while it is not a number.
        /// </summary>
        public string MaxSetPointErrorStr
        {
            // DecimalDigitsRound.Round already returns text, so its result is shown without any
            // prefix.
            get { return double.IsNaN(MaxSetPointError) ? "" : DecimalDigitsRound.Round(MaxSetPointError, this.UUTDecimalDigits); }
        }

        /// <summary>
        /// The largest switching error in the indicator's digits, empty while it is not a number.
        /// </summary>
        public string MaxSwitchErrorStr
        {
            get { return double.IsNaN(MaxSwitchError) ? "" : DecimalDigitsRound.Round(MaxSwitchError, this.UUTDecimalDigits); }
        }

        private string _ZeroErrorStr;
        /// <summary>
        /// The reading error of the lowest point (zero of the range), set by Calculate.
        /// </summary>
        public string ZeroErrorStr
        {
            get { return _ZeroErrorStr; }
            set { SetPropertyValue(ref _ZeroErrorStr, value, () => ZeroErrorStr); }
        }

        private string _FullErrorStr;
        /// <summary>
        /// The reading error of the highest point (full scale), set by Calculate.
        /// </summary>
        public string FullErrorStr
        {
            get { return _FullErrorStr; }
            set { SetPropertyValue(ref _FullErrorStr, value, () => FullErrorStr); }
        }

        /// <summary>
        /// The fluctuation of the indication in the indicator's digits, empty while it is not a
        /// number.
        /// </summary>
        public string IndicationFluValueStr
        {
            get { return double.IsNaN(IndicationFluValue) ? "" : DecimalDigitsRound.Round(IndicationFluValue, this.UUTDecimalDigits); }
        }

        private double _IndicationFluTolance = double.NaN;
        /// <summary>
        /// The permitted fluctuation of the indication (±).
        /// </summary>
        public double IndicationFluTolance
        {
            get { return _IndicationFluTolance; }
            set { SetPropertyValue(ref _IndicationFluTolance, value, () => IndicationFluTolance); }
        }

        public string IndicationFluTolanceStr
        {
            // Formatted like ToleranceOfSetPointStr, to the indicator's digits.
            get { return double.IsNaN(IndicationFluTolance) ? "" : string.Format("±{0}", IndicationFluTolance.TailComplementZeroToCertainDigits(this.UUTDecimalDigits)); }
        }

        private CalibrationRecordTestItemStatus _IsPassIndicationFlu = CalibrationRecordTestItemStatus.InCalibration;
        /// <summary>
        /// Whether the fluctuation of the indication passed; kept as set, not derived from the
        /// value and its limit.
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassIndicationFlu
        {
            get { return _IsPassIndicationFlu; }
            set { SetPropertyValue(ref _IsPassIndicationFlu, value, () => IsPassIndicationFlu); }
        }

        private double _ShiftValue = double.NaN;
        /// <summary>
        /// The shift (drift) of the output found in the stability check.
        /// </summary>
        public double ShiftValue
        {
            get { return _ShiftValue; }
            set { SetPropertyValue(ref _ShiftValue, value, () => ShiftValue); }
        }

        public string ShiftValueStr
        {
            // Empty while the shift is NaN; otherwise rounded to the indicator's digits.
            get { return double.IsNaN(ShiftValue) ? "" : DecimalDigitsRound.Round(ShiftValue, this.UUTDecimalDigits); }
        }

        private double _ShiftTolance = double.NaN;
        /// <summary>
        /// The permitted shift (±).
        /// </summary>
        public double ShiftTolance
        {
            get { return _ShiftTolance; }
            set { SetPropertyValue(ref _ShiftTolance, value, () => ShiftTolance); }
        }

        public string ShiftTolanceStr
        {
            // Formatted like the other tolerances, with "±" and the indicator's digits.
            get { return double.IsNaN(ShiftTolance) ? "" : string.Format("±{0}", ShiftTolance.TailComplementZeroToCertainDigits(this.UUTDecimalDigits)); }
        }

        private CalibrationRecordTestItemStatus _IsPassIndicationShift = CalibrationRecordTestItemStatus.InCalibration;
        /// <summary>
        /// Whether the shift passed; kept as set, not derived from the value and its limit.
        /// </summary>
        public CalibrationRecordTestItemStatus IsPassIndicationShift
        {
            get { return _IsPassIndicationShift; }
            set { SetPropertyValue(ref _IsPassIndicationShift, value, () => IsPassIndicationShift); }
        }

        /// <summary>
        /// Copied in InitilizeProfile only when the profile is a digital-indicator profile;
        /// otherwise it keeps false or its last value.
        /// </summary>
        private bool _IsConverselyCalibration = false;
        /// <summary>
        /// Whether the profile calibrates conversely; taken from the profile, as the profile says.
        /// </summary>
        public bool IsConverselyCalibration
        {
            get { return _IsConverselyCalibration; }
            set { SetPropertyValue(ref _IsConverselyCalibration, value, () => IsConverselyCalibration); }
        }

        #region Items with their calibration item codes

        // Each read builds a new result from the current status, as TestItemOfReadingErrorWithCode
        // does, with the codes of the digital indicator's calibration items. The fluctuation and
        // the shift are the two parts of the stability item, so they carry its code.

        public TestResultItemWithBool TestItemOfAppearanceCheckWithCode
        {
            // Every read returns a new object, so changes made to it are not written back into
            // TestItemOfAppearanceCheck.
            get { return new TestResultItemWithBool("AppearanceCheck") { TestItemStatus = this.TestItemOfAppearanceCheck }; }
        }

        public TestResultItemWithBool TestItemOfSetPointWithCode
        {
            get { return new TestResultItemWithBool("SetPointDeviation") { TestItemStatus = this.TestItemOfSetPoint }; }
        }

        public TestResultItemWithBool TestItemOfSwitchWithCode
        {
            get { return new TestResultItemWithBool("DifferentialGap") { TestItemStatus = this.TestItemOfSwitch }; }
        }

        public TestResultItemWithBool TestItemOfInsulationResistanceWithCode
        {
            get { return new TestResultItemWithBool("InsulationResistance") { TestItemStatus = this.TestItemOfInsulationResistance }; }
        }

        public TestResultItemWithBool TestItemOfInsulationStrengthWithCode
        {
            get { return new TestResultItemWithBool("InsulationStrength") { TestItemStatus = this.TestItemOfInsulationStrength }; }
        }

        public TestResultItemWithBool TestItemOfStabilityWithCode
        {
            get { return new TestResultItemWithBool("StabilityError") { TestItemStatus = this.TestItemOfStability }; }
        }

        public TestResultItemWithBool IsPassIndicationFluWithCode
        {
            get { return new TestResultItemWithBool("StabilityError") { TestItemStatus = this.IsPassIndicationFlu }; }
        }

        public TestResultItemWithBool IsPassIndicationShiftWithCode
        {
            get { return new TestResultItemWithBool("StabilityError") { TestItemStatus = this.IsPassIndicationShift }; }
        }

        public TestResultItemWithBool TestItemOfKeepWorkingWithCode
        {
            get { return new TestResultItemWithBool("KeepWorking") { TestItemStatus = this.TestItemOfKeepWorking }; }
        }

        #endregion

        /// <summary>
        /// The items whose states make the overall result.
        /// </summary>
        public override List<CalibrationRecordTestItemStatus> TestItemStatusList
        {
            // IsPassIndicationFlu and IsPassIndicationShift are not in this list, so they never
            // change the overall result by themselves. Reading and hysteresis errors come from the
            // base record's statuses.
            get
            {
                return new List<CalibrationRecordTestItemStatus>()
                {
                    TestItemOfAppearanceCheck,
                    TestItemOfReadingError,
                    TestItemOfHysteresisError,
                    TestItemOfInsulationResistance,
                    TestItemOfInsulationStrength,
                    TestItemOfStability,
                    TestItemOfKeepWorking,
                    TestItemOfSetPoint,
                    TestItemOfSwitch,
                };
            }
        }

        #endregion

        #region Initialize

        /// <summary>
        /// Does nothing until UUTInfo is set, so the parameterless constructor leaves the object
        /// empty. Readings keep the digits of the indicator's resolution, references the gauge
        /// info's reference digits.
        /// </summary>
        public override void Initialize()
        {
            if (this.UUTInfo == null)
                return;
            // Existing rows are cleared before being replaced, so old test data is reset even
            // though InitilizeProfile builds new collections.
            Clear();
            Pro_TemperatureIndicatorGaugeInfo uutInfo = this.UUTInfo as Pro_TemperatureIndicatorGaugeInfo;
            // For other device-info types, the digits keep their previous values and
            // CalculateTolerance returns false without changing any tolerance.
            if (uutInfo != null)
            {
                UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution);
                ReferenceDecimalDigits = uutInfo.ReferenceDecimalDigits;
            }
            // The digits are set first so that everything built from here on sees the indicator's
            // resolution. The true argument seeds the reference values of the switch rows.
            InitilizeProfile(true);
            CalculateTolerance();
        }

        /// <summary>
        /// Builds one reading row per profile point and cycle, and one switch row per switch point
        /// and switch cycle when the profile checks switch values.
        /// </summary>
        public override void InitilizeProfile(bool isInitilizeRefValue)
        {
            // Any earlier result is dropped. Both collections are replaced, not cleared, so
            // references held to the old collections no longer follow this record.
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            SourceProcessData = new ObservableCollection<Pro_SetPointData_Base>();
            SwitchProcessData = new ObservableCollection<ProSwitch_DigitalIndicator_SetPointData>();
            if (Profile != null && Profile.Points != null)
            {
                // Example: 5 points and 2 cycles give 5 rows of 2 entries each, with
                // SequenceNumber 1 to 5 and CycleIndex 0 and 1. With 0 cycles, each row has an
                // empty list.
                for (int i = 0; i < Profile.Points.Count; i++)
                {
                    Pro_DigitalIndicator_SetPointData setPointData = new Pro_DigitalIndicator_SetPointData(this, Profile.Points[i]);
                    for (int j = 0; j < Profile.Cycles; j++)
                    {
                        Pro_DigitalIndicator_SingleCyclePointData cyclePoint = new Pro_DigitalIndicator_SingleCyclePointData(this);
                        cyclePoint.CycleIndex = j;
                        cyclePoint.SequenceNumber = i + 1;
                        cyclePoint.SetPoint = Profile.Points[i].SetPoint;
                        cyclePoint.CalibrationPoint = Profile.Points[i];
                        setPointData.SetPointDataList.Add(cyclePoint);
                    }
                    // The row's own InitilizeProfile runs after its cycle entries are added, so it
                    // can see them.
                    setPointData.InitilizeProfile(isInitilizeRefValue);
                    SourceProcessData.Add(setPointData);
                }
                // Lets SequencingService set the row order once all rows exist.
                SequencingService.SetCollectionSequence(SourceProcessData);
            }

            Pro_Digital_IndicatorCalibrationProfile profile = Profile as Pro_Digital_IndicatorCalibrationProfile;
            // Other profile types stop here. The set-point and switch statuses are then left as
            // they are, and no switch rows are built.
            if (profile == null)
                return;
            IsConverselyCalibration = profile.IsConverselyCalibration;
            if (profile.IsCheckSwitchValue && profile.SwitchPoints != null)
            {
                for (int i = 0; i < profile.SwitchPoints.Count; i++)
                {
                    ProSwitch_DigitalIndicator_SetPointData setPointData = new ProSwitch_DigitalIndicator_SetPointData(this, profile.SwitchPoints[i]);
                    // Uses SwitchCycle, not Profile.Cycles, so switch rows can have a different
                    // number of cycles from the reading rows.
                    for (int j = 0; j < profile.SwitchCycle; j++)
                    {
                        ProSwitch_DigitalIndicator_SingleCyclePointData cyclePoint = new ProSwitch_DigitalIndicator_SingleCyclePointData(this);
                        cyclePoint.CycleIndex = j;
                        cyclePoint.SequenceNumber = i + 1;
                        cyclePoint.SetPoint = profile.SwitchPoints[i].SetPoint;
                        cyclePoint.CalibrationPoint = profile.SwitchPoints[i];
                        setPointData.SetPointDataList.Add(cyclePoint);
                    }
                    // When false, UUTRefValue is not set here.
                    if (isInitilizeRefValue)
                        setPointData.UUTRefValue = profile.SwitchPoints[i].SetPoint;
                    SwitchProcessData.Add(setPointData);
                }
                SequencingService.SetCollectionSequence(SwitchProcessData);
            }
            else
            {
                // With switch values not checked, both items count as passed in IsPass, and
                // Calculate and IsValidData skip the switch rows.
                TestItemOfSetPoint = CalibrationRecordTestItemStatus.NotCalibration;
                TestItemOfSwitch = CalibrationRecordTestItemStatus.NotCalibration;
            }
        }

        /// <summary>
        /// Keeps the rows and only wipes their test data, unlike InitilizeProfile, which rebuilds
        /// them. A collection that is null is skipped.
        /// </summary>
        public override void Clear()
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;
            if (SourceProcessData != null)
            {
                foreach (Pro_SetPointData_Base setPointData in SourceProcessData)
                    setPointData.ClearTestData();
            }
            if (SwitchProcessData != null)
            {
                foreach (ProSwitch_DigitalIndicator_SetPointData setPointData in SwitchProcessData)
                    setPointData.ClearTestData();
            }
        }

        /// <summary>
        /// Points every row and cycle entry back at this record, as the constructors did when
        /// InitilizeProfile built them. Rows that no longer refer to this record would work from
        /// another record's tolerances and digits.
        /// </summary>
        public override void DataMapping()
        {
            if (SourceProcessData != null)
            {
                foreach (Pro_SetPointData_Base setPointData in SourceProcessData)
                {
                    setPointData.TestData = this;
                    foreach (Pro_SingleCyclePointData_Base cyclePoint in setPointData.SetPointDataList)
                        cyclePoint.TestData = this;
                }
            }
            if (SwitchProcessData != null)
            {
                foreach (ProSwitch_DigitalIndicator_SetPointData setPointData in SwitchProcessData)
                {
                    setPointData.TestData = this;
                    foreach (ProSwitch_SingleCyclePointData_Base cyclePoint in setPointData.SetPointDataList)
                        cyclePoint.TestData = this;
                }
            }
        }

        #endregion

        #region Calculate

        /// <summary>
        /// The permitted reading error is the accuracy (% of span) of the input span, e.g. 0.5 %
        /// of 0~400 ℃ gives 2 ℃; the hysteresis, set-point error and switching differential are
        /// held to the same value.
        /// </summary>
        public bool CalculateTolerance()
        {
            Pro_TemperatureIndicatorGaugeInfo uutInfo = this.UUTInfo as Pro_TemperatureIndicatorGaugeInfo;
            if (uutInfo == null)
                return false;
            // Math.Abs keeps the tolerance non-negative even when URV is below LRV. Example: 0.5 ×
            // (0 − 400) / 100 = −2, which gives 2.
            ToleranceOfReading = Math.Abs(uutInfo.FullScaleAccuracy * (uutInfo.InputSignalURV - uutInfo.InputSignalLRV) / 100.0);
            // All four tolerances are the same number, so changing the formula here changes every
            // judgement in Calculate.
            ToleranceOfHysteresis = ToleranceOfReading;
            ToleranceOfSetPoint = ToleranceOfReading;
            ToleranceOfSwitch = ToleranceOfReading;
            return true;
        }

        /// <summary>
        /// Every reading row has both readings; every switch row too when switch values are
        /// checked.
        /// </summary>
        public override bool IsValidData()
        {
            // An empty record is never valid, which also guarantees that the First calls in
            // Calculate have an element to take.
            if (SourceProcessData == null || SourceProcessData.Count == 0)
                return false;
            bool isValid = SourceProcessData.All(t => t.ValidData());
            // Switch rows are checked only while the set-point item is active. A NaN rising or
            // falling reading in any cycle of any switch row makes the data invalid.
            if (TestItemOfSetPoint != CalibrationRecordTestItemStatus.NotCalibration && SwitchProcessData != null)
            {
                foreach (ProSwitch_DigitalIndicator_SetPointData setPointData in SwitchProcessData)
                {
                    if (setPointData.SetPointDataList.Any(t => double.IsNaN(t.AscUUTValue) || double.IsNaN(t.DescUUTValue)))
                        isValid = false;
                }
            }
            return isValid;
        }

        public override bool Calculate()
        {
            // The tolerances are recomputed first, so each run judges against the current device
            // info. Invalid data leaves the statuses and messages from the last run unchanged.
            if (!CalculateTolerance() || !IsValidData())
                return false;
            StringBuilder noPassContent = new StringBuilder();
            // CalculateTolerance has just returned true, so UUTInfo is a
            // Pro_TemperatureIndicatorGaugeInfo here.
            string unit = (this.UUTInfo as Pro_TemperatureIndicatorGaugeInfo).InputSignalUnit.ToString();

            List<double> readingErrors = new List<double>();
            List<double> hysteresisErrors = new List<double>();
            foreach (Pro_DigitalIndicator_SetPointData setPointData in SourceProcessData)
            {
                // Cycle entries are computed before the row-level maxima, because those maxima are
                // built from the entries' errors.
                foreach (Pro_SingleCyclePointData_Base cyclePoint in setPointData.SetPointDataList)
                    cyclePoint.Calculate();
                setPointData.GetThisSetPintMaxValueError(UUTDecimalDigits);
                setPointData.GetThisSetPointMaxHysteresisError(UUTDecimalDigits);
                setPointData.GetThisSetPointIsPassed(ToleranceOfReading);
                readingErrors.Add(setPointData.UUTValueError);
                hysteresisErrors.Add(setPointData.UUTHysteresisError);
            }
            // ZeroErrorStr comes from the row with the smallest set point and FullErrorStr from
            // the row with the largest. With a single row, both show the same error.
            ZeroErrorStr = DecimalDigitsRound.Round(SourceProcessData.OrderBy(t => t.SetPoint).First().UUTValueError, UUTDecimalDigits);
            FullErrorStr = DecimalDigitsRound.Round(SourceProcessData.OrderByDescending(t => t.SetPoint).First().UUTValueError, UUTDecimalDigits);
            // Takes the error of largest magnitude and keeps its sign. Example: errors 0.3, −1.2
            // and 0.8 give −1.2, and |−1.2| ≤ 2 gives Pass. On a tie such as 1.0 and −1.0, the one
            // listed first is kept.
            MaxReadingError = readingErrors.OrderByDescending(t => Math.Abs(t)).First();
            MaxHysteresisError = hysteresisErrors.OrderByDescending(t => Math.Abs(t)).First();
            // A skipped item keeps NotCalibration; only an active item is rejudged.
            if (TestItemOfReadingError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                TestItemOfReadingError = Math.Abs(MaxReadingError) <= ToleranceOfReading ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
                // The message text takes the tolerance, the signed maximum error and the input
                // unit, in that order. Each failure goes on its own line of NoPassContent.
                if (TestItemOfReadingError == CalibrationRecordTestItemStatus.UnPass)
                    noPassContent.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_MAXINVALIDINDICATEPOINT"), ToleranceOfReading, MaxReadingError, unit));
            }
            if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                TestItemOfHysteresisError = Math.Abs(MaxHysteresisError) <= ToleranceOfHysteresis ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
                if (TestItemOfHysteresisError == CalibrationRecordTestItemStatus.UnPass)
                    noPassContent.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_MAXHYSTERESISPOINTERROR"), ToleranceOfHysteresis, MaxHysteresisError, unit));
            }

            // Switch rows are calculated only while the set-point item is active. The switch item
            // is judged inside this block, so it is skipped whenever the set-point item is.
            if (TestItemOfSetPoint != CalibrationRecordTestItemStatus.NotCalibration && SwitchProcessData != null && SwitchProcessData.Count > 0)
            {
                foreach (ProSwitch_DigitalIndicator_SetPointData setPointData in SwitchProcessData)
                    setPointData.Calculate();
                // Each row's own maximum is combined by the same largest-magnitude rule used for
                // the reading errors.
                MaxSetPointError = SwitchProcessData.Select(t => t.MaxSetPointError).OrderByDescending(t => Math.Abs(t)).First();
                MaxSwitchError = SwitchProcessData.Select(t => t.MaxSwitchError).OrderByDescending(t => Math.Abs(t)).First();
                TestItemOfSetPoint = Math.Abs(MaxSetPointError) <= ToleranceOfSetPoint ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
                if (TestItemOfSetPoint == CalibrationRecordTestItemStatus.UnPass)
                    noPassContent.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRONEW_SETPOINT_UNQUALIFIED"), ToleranceOfSetPoint, MaxSetPointError, unit));
                if (TestItemOfSwitch != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    TestItemOfSwitch = Math.Abs(MaxSwitchError) <= ToleranceOfSwitch ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
                    if (TestItemOfSwitch == CalibrationRecordTestItemStatus.UnPass)
                        noPassContent.AppendLine(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRONEW_SWITCH_UNQUALIFIED"), ToleranceOfSwitch, MaxSwitchError, unit));
                }
            }

            NoPassContent = noPassContent.ToString();
            // TestResult covers every listed item, including those set from outside Calculate,
            // such as insulation and stability.
            TestResult = IsPass();
            return TestResult == CalibrationRecordTestItemStatus.Pass;
        }

        /// <summary>
        /// Pass when every item passed or is not calibrated.
        /// </summary>
        public override CalibrationRecordTestItemStatus IsPass()
        {
            // Any item still InCalibration or UnPass makes the result UnPass.
            return TestItemStatusList.All(t => t == CalibrationRecordTestItemStatus.Pass || t == CalibrationRecordTestItemStatus.NotCalibration)
                ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
        }

        public override string GetNoPassItem()
        {
            // Returns the text from the last successful Calculate; it is empty after Clear.
            return NoPassContent;
        }

        #endregion

        #region Chart

        /// <summary>
        /// The reading errors of cycle 1 for the error chart: the rising pass from the first point
        /// to the last, then the falling pass back; errors that are not numbers are left out.
        /// </summary>
        public static ObservableCollection<ChartPoint> GetChartPointList(Pro_DigitalIndicator_TestData testData)
        {
            ObservableCollection<ChartPoint> chartPointList = new ObservableCollection<ChartPoint>();
            // A missing record or missing rows give an empty collection, not null.
            if (testData == null || testData.SourceProcessData == null)
                return chartPointList;
            foreach (Pro_SetPointData_Base setPointData in testData.SourceProcessData)
            {
                // Only cycle 1 is charted. A row without cycle entries contributes nothing.
                Pro_SingleCyclePointData_Base cyclePoint = setPointData.SetPointDataList != null && setPointData.SetPointDataList.Count > 0 ? setPointData.DataCycle1 : null;
                if (cyclePoint != null && !double.IsNaN(cyclePoint.AscReadingError))
                    chartPointList.Add(new ChartPoint() { SetPoint = cyclePoint.SetPoint, Error = cyclePoint.AscReadingError, ErrorPercent = cyclePoint.AscReadingErrorPercent, Tolerance = testData.ToleranceOfReading, DecimalDigits = testData.UUTDecimalDigits, Stroke = Stroke.Up });
            }
            // Enumerable.Reverse walks the rows backwards without changing the collection.
            // Example: points 0, 100 and 200 give 0↑, 100↑, 200↑, then 200↓, 100↓, 0↓.
            foreach (Pro_SetPointData_Base setPointData in testData.SourceProcessData.Reverse())
            {
                Pro_SingleCyclePointData_Base cyclePoint = setPointData.SetPointDataList != null && setPointData.SetPointDataList.Count > 0 ? setPointData.DataCycle1 : null;
                // Every chart point carries the same reading tolerance and the indicator's digits.
                if (cyclePoint != null && !double.IsNaN(cyclePoint.DescReadingError))
                    chartPointList.Add(new ChartPoint() { SetPoint = cyclePoint.SetPoint, Error = cyclePoint.DescReadingError, ErrorPercent = cyclePoint.DescReadingErrorPencent, Tolerance = testData.ToleranceOfReading, DecimalDigits = testData.UUTDecimalDigits, Stroke = Stroke.Down });
            }
            return chartPointList;
        }

        #endregion
    }
}
