/*
 * Holds the calibration test data for a flow tachometer or vortex meter gauge and turns entered
 * readings into pass or fail results for two items, base error and hysteresis error. Initialize
 * reads the gauge info to set the decimal digits and a tolerance equal to full-scale accuracy
 * times the output span. It then builds the profile, with one set-point entry per profile point
 * and one row per cycle. AssignmentData parses and rounds the entered reference and UUT strings
 * and derives percent errors. Calculate runs CalculateError, which checks every row, lets each set
 * point compute its own errors, picks the largest-magnitude errors across set points and compares
 * them with the tolerances. IsPass merges the two item statuses into TestResult, and
 * GetChartPointList turns cycle-one errors into an up-then-down chart series.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Core.Services;
using Cal2.Util;
using System.Windows.Data;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2Chart.Helper;

namespace Cal2.DomainModel.Calibration.TestData.Process
{
    /// <summary>
    /// Serializable, but the fields marked NonSerialized (the tab items, the grouped view and the
    /// selected cycle) are not written, so they are null after deserialization; SourceProcessData
    /// and the result fields are kept.
    /// </summary>
    [Serializable]
    public class Process_FLOW_TachometersVortexMeters_TestData : TestDataBase
    {
        [NonSerialized]
        private ObservableCollection<ProcessDataTabItem> _BindingProcessData;
        [NonSerialized]
        private ListCollectionView _GroupedTestDataList;
        /// <summary>
        /// Set by CalculateError to true only when both maximum-error strings came out non-empty.
        /// </summary>
        private bool _IsAllValueCalculatedValid = false;

        #region ctor
        /// <summary>
        /// Initialize exits at once when UUTInfo is null or is not a
        /// FLOWTachometersVortexMetersGaugeInfo, so with no gauge info this constructor leaves the
        /// profile unbuilt.
        /// </summary>
        public Process_FLOW_TachometersVortexMeters_TestData()
        {
            Initialize();
        }

        /// <summary>
        /// The base constructor runs first, so UUTInfo and Profile are in place when Initialize
        /// computes the digits, the tolerances and the set points.
        /// </summary>
        public Process_FLOW_TachometersVortexMeters_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, AccuracyGradesSetting accuracy)
            : base(uutInfo, profile, accuracy)
        {
            Initialize();
        }
        #endregion

        #region property
        public ObservableCollection<ProcessDataTabItem> BindingProcessData
        {
            get { return _BindingProcessData; }
            set
            {
                SetPropertyValue(ref _BindingProcessData, value,
                                 () => BindingProcessData);
            }
        }

        public ListCollectionView GroupedTestDataList
        {
            get { return _GroupedTestDataList; }
            set 
            { 
                SetPropertyValue(ref _GroupedTestDataList, value, () => GroupedTestDataList);
            }
        }

        [NonSerialized]
        private ProcessDataTabItem _SelectedCycleItem;
        public ProcessDataTabItem SelectedCycleItem
        {
            get { return _SelectedCycleItem; }
            set
            {
                SetPropertyValue(ref _SelectedCycleItem, value,
                                 () => SelectedCycleItem);
            }
        }

        /// <summary>
        /// The set-point tree that every calculation walks: each entry holds one
        /// FLOWTachometersVortexMeters_SingleCyclePointData row per profile cycle, reached through
        /// SetPointDataList or DataCycle1 to DataCycle3.
        /// </summary>
        private ObservableCollection<FLOWTachometersVortexMeters_SetPointData> _SourceProcessData;
        public ObservableCollection<FLOWTachometersVortexMeters_SetPointData> SourceProcessData
        {
            get { return _SourceProcessData; }
            set
            {
                SetPropertyValue(ref _SourceProcessData, value,
                                 () => SourceProcessData);
            }
        }

        #region 计算结果
        private double _MaxHysterisisError;
        public double MaxHysterisisError
        {
            get { return _MaxHysterisisError; }
            set
            {
                SetPropertyValue(ref _MaxHysterisisError, value, () => MaxHysterisisError);
            }
        }

        private string _MaxHysterisisErrorStr;
        public string MaxHysterisisErrorStr
        {
            get { return _MaxHysterisisErrorStr; }
            set
            {
                SetPropertyValue(ref _MaxHysterisisErrorStr, value, () => MaxHysterisisErrorStr);
            }
        }

        private double _MaxReadingError;
        public double MaxReadingError
        {
            get { return _MaxReadingError; }
            set
            {
                SetPropertyValue(ref _MaxReadingError, value, () => MaxReadingError);
            }
        }

        private string _MaxReadingErrorStr;
        public string MaxReadingErrorStr
        {
            get { return _MaxReadingErrorStr; }
            set
            {
                SetPropertyValue(ref _MaxReadingErrorStr, value, () => MaxReadingErrorStr);
            }
        }

        /// <summary>
        /// Plain auto property with no change notification; only ToleranceOfBaseStr notifies.
        /// </summary>
        public double ToleranceOfBase { get; set; }
        private string _ToleranceOfBaseStr;
        public string ToleranceOfBaseStr
        {
            get { return _ToleranceOfBaseStr; }
            set
            {
                SetPropertyValue(ref _ToleranceOfBaseStr, value, () => ToleranceOfBaseStr);
            }
        }

        /// <summary>
        /// Always set equal to ToleranceOfBase by the tolerance code, so both items are judged
        /// against the same limit.
        /// </summary>
        public double ToleranceOfHysteresis { get; set; }
        private string _ToleranceOfHysteresisStr;
        public string ToleranceOfHysteresisStr
        {
            get { return _ToleranceOfHysteresisStr; }
            set
            {
                SetPropertyValue(ref _ToleranceOfHysteresisStr, value, () => ToleranceOfHysteresisStr);
            }
        }

        #region IsAllValueCalculatedValid
        public bool IsAllValueCalculatedValid
        {
            get { return _IsAllValueCalculatedValid; }
            set
            {
                SetPropertyValue(ref _IsAllValueCalculatedValid, value, () => IsAllValueCalculatedValid);
            }
        }

        #endregion

        #region 测试结果
        /// <summary>
        /// Builds a new two-item list on each read, base error first, then hysteresis error; IsPass
        /// judges exactly these two.
        /// </summary>
        public List<CalibrationRecordTestItemStatus> TestItemStatusList
        {
            get { return new List<CalibrationRecordTestItemStatus>() { TestItemOfBaseError, TestItemOfHysteresisError }; }
        }

        /// <summary>
        /// Hysteresis starts as NotCalibration, so it is skipped until InitialCalibrationItems
        /// turns it on from the "HysteresisError" setting.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfHysteresisError = CalibrationRecordTestItemStatus.NotCalibration;
        public CalibrationRecordTestItemStatus TestItemOfHysteresisError
        {
            get { return _TestItemOfHysteresisError; }
            set
            {
                SetPropertyValue(ref _TestItemOfHysteresisError, value, () => TestItemOfHysteresisError, true);
            }
        }

        /// <summary>
        /// Base error starts InCalibration and is reset to InCalibration by
        /// InitialCalibrationItems, so it always takes part in IsPass.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfBaseError = CalibrationRecordTestItemStatus.InCalibration;
        public CalibrationRecordTestItemStatus TestItemOfBaseError
        {
            get { return _TestItemOfBaseError; }
            set
            {
                SetPropertyValue(ref _TestItemOfBaseError, value, () => TestItemOfBaseError, true);
            }
        }

        private bool _BaseErrorTestItemPass = true;
        public bool BaseErrorTestItemPass
        {
            get { return _BaseErrorTestItemPass; }
            set
            {
                SetPropertyValue(ref _BaseErrorTestItemPass, value, () => BaseErrorTestItemPass);
            }
        }

        private bool _HysteresisErrorTestItemPass = true;
        public bool HysteresisErrorTestItemPass
        {
            get { return _HysteresisErrorTestItemPass; }
            set
            {
                SetPropertyValue(ref _HysteresisErrorTestItemPass, value, () => HysteresisErrorTestItemPass);
            }
        }
        #endregion
        #endregion

        #endregion

        #region 实现TestDataBase的方法
        /// <summary>
        /// For every row, clears the four numeric readings to NaN and restores each one only from a
        /// string that parses as a double, so an empty or bad string leaves its number NaN.
        /// </summary>
        public override void AssignmentData()
        {
            if (SourceProcessData == null) return;

            foreach (FLOWTachometersVortexMeters_SetPointData setPoint in SourceProcessData)
            {
                foreach (FLOWTachometersVortexMeters_SingleCyclePointData spData in setPoint.SetPointDataList)
                {
                    spData.AscUUTValue = spData.DescUUTValue = spData.DescRefValue = spData.AscRefValue = double.NaN;
                    #region Rounding reference & UUT value
                    double value = double.NaN;
                    // The parsed value is stored unrounded while the string is rounded for
                    // display; reference strings keep one more digit than UUT strings. With
                    // UUTDecimalDigits 2, "10.12345" becomes "10.123" but AscRefValue stays
                    // 10.12345.
                    if (double.TryParse(spData.AscRefValueStr, out value))
                    {
                        spData.AscRefValueStr = DecimalDigitsRound.Round(spData.AscRefValueStr, ReferenceDecimalDigits);
                        spData.AscRefValue = value;
                    }

                    if (double.TryParse(spData.DescRefValueStr, out value))
                    {
                        spData.DescRefValueStr = DecimalDigitsRound.Round(spData.DescRefValueStr, ReferenceDecimalDigits);
                        spData.DescRefValue = value;
                    }

                    if (double.TryParse(spData.AscUUTValueStr, out value))
                    {
                        spData.AscUUTValueStr = DecimalDigitsRound.Round(spData.AscUUTValueStr, UUTDecimalDigits);
                        spData.AscUUTValue = value;
                    }

                    if (double.TryParse(spData.DescUUTValueStr, out value))
                    {
                        spData.DescUUTValueStr = DecimalDigitsRound.Round(spData.DescUUTValueStr, UUTDecimalDigits);
                        spData.DescUUTValue = value;
                    }
                    #endregion

                    #region round error value
                    // The error strings are only rewritten for errors that are not NaN, so a NaN
                    // error keeps whatever string it had before.
                    if (!double.IsNaN(spData.HysterisisError))
                    {
                        spData.HysterisisErrorStr = DecimalDigitsRound.Round(spData.HysterisisError, UUTDecimalDigits);
                    }
                    if (!double.IsNaN(spData.AscReadingError))
                    {
                        spData.AscReadingErrorStr = DecimalDigitsRound.Round(spData.AscReadingError, UUTDecimalDigits);
                    }
                    if (!double.IsNaN(spData.DescReadingError))
                    {
                        spData.DescReadingErrorStr = DecimalDigitsRound.Round(spData.DescReadingError, UUTDecimalDigits);
                    }
                    // The direct cast needs UUTInfo to be a FLOWTachometersVortexMetersGaugeInfo.
                    // The span is the absolute output range; for outputs 4 and 20 it is 16.
                    double diff = Math.Abs(((FLOWTachometersVortexMetersGaugeInfo)UUTInfo).OutputUpValue - ((FLOWTachometersVortexMetersGaugeInfo)UUTInfo).OutputDownValue);

                    if (!double.IsNaN(spData.AscReadingError))
                    {
                        // Percent of span: a reading error of 0.08 over a span of 16 gives 0.5. If
                        // the two output values are equal, the span is 0 and the double division
                        // yields infinity or NaN instead of throwing.
                        spData.AscReadingErrorPercent = (spData.AscReadingError / diff) * 100;
                    }
                    if (!double.IsNaN(spData.DescReadingError))
                    {
                        spData.DescReadingErrorPencent = (spData.DescReadingError / diff) * 100;
                    }
                    #endregion
                }
            }
        }

        /// <summary>
        /// The order matters: Clear runs first, then the digits are set, because the profile build
        /// rounds set points with ReferenceDecimalDigits. The tolerances are also computed before
        /// the profile is built.
        /// </summary>
        public override void Initialize()
        {
            if (UUTInfo == null)
                return;
            FLOWTachometersVortexMetersGaugeInfo uutInfo = UUTInfo as FLOWTachometersVortexMetersGaugeInfo;
            if (uutInfo == null)
            {
                return;
            }
            Clear();

            // The reference strings get one decimal digit more than the UUT resolution allows.
            UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(uutInfo.Resolution);
            ReferenceDecimalDigits = UUTDecimalDigits + 1;

            // Tolerance is percent of full scale times the output span. With FullScaleAccuracy 1.0
            // and outputs 4 and 20, 1.0 × 16 / 100 = 0.16, shown as "±0.16" plus the output unit.
            ToleranceOfBase = Math.Abs(uutInfo.FullScaleAccuracy * Math.Abs(uutInfo.OutputUpValue - uutInfo.OutputDownValue) / 100);
            ToleranceOfBaseStr = string.Format("±{0}{1}", DecimalDigitsRound.Round(ToleranceOfBase, 3), uutInfo.OutputUnitStr);

            ToleranceOfHysteresis = ToleranceOfBase;
            // The hysteresis text reuses the base tolerance value but is written without the ±
            // sign.
            ToleranceOfHysteresisStr = string.Format("{0}{1}", DecimalDigitsRound.Round(ToleranceOfBase, 3), uutInfo.OutputUnitStr);

            // Recomputes the same two tolerances and strings just set above, from the same gauge
            // fields.
            CalculateTolerance();

            InitilizeProfile();
        }

        /// <summary>
        /// Resets the overall result to InCalibration and empties the fail text; each set point
        /// clears its own rows, and the item statuses and maximum errors stay as they are.
        /// </summary>
        public override void Clear()
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;
            if (SourceProcessData != null)
            {
                foreach (FLOWTachometersVortexMeters_SetPointData sp in SourceProcessData)
                    sp.ClearTestData();
            }
        }

        public override bool IsValidData()
        {
            if (!IsValidSensorData())
                return false;

            return true;
        }

        /// <summary>
        /// CalculateTolerance fails only when UUTInfo is not the gauge type, and then Calculate
        /// returns false without touching TestResult. Errors are computed unless both items are
        /// NotCalibration.
        /// </summary>
        public override bool Calculate()
        {
            StringBuilder NoPassContentStringBuilder = new StringBuilder();
            if (!CalculateTolerance())
            {
                return false;
            }
            if (TestItemOfBaseError != CalibrationRecordTestItemStatus.NotCalibration ||
                TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                CalculateError(NoPassContentStringBuilder);
            }
            // NoPassContent is replaced with the builder text on each run, so no earlier text
            // carries over.
            NoPassContent = NoPassContentStringBuilder.ToString();
            TestResult = IsPass();
            return TestResult == CalibrationRecordTestItemStatus.Pass;
        }

        /// <summary>
        /// An item counts as passed when it is Pass or NotCalibration. An item left InCalibration
        /// makes the whole result UnPass, for example base InCalibration with hysteresis
        /// NotCalibration.
        /// </summary>
        public override CalibrationRecordTestItemStatus IsPass()
        {
            return TestItemStatusList.All(b => b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration) ?
                                          CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
        }

        public override string GetNoPassItem()
        {
            return NoPassContent;
        }

        /// <summary>
        /// Points the TestData back-reference of every set point and every cycle row at this
        /// instance, the same links InitilizeProfile sets when it builds them.
        /// </summary>
        public override void DataMapping()
        {
            if (SourceProcessData != null)
            {
                foreach (FLOWTachometersVortexMeters_SetPointData setPoint in SourceProcessData)
                {
                    setPoint.TestData = this;
                    foreach (FLOWTachometersVortexMeters_SingleCyclePointData spData in setPoint.SetPointDataList)
                        spData.TestData = this;
                }
            }
        }

        /// <summary>
        /// The per-set-point hooks do no work here: no tolerance (NaN), no setup, and always valid
        /// or calculated. All the judging happens in CalculateError over the whole tree.
        /// </summary>
        public override double GetSingleSetPointTolerance(SetPointDataBase spData)
        {
            return double.NaN;
        }

        public override void InitialSingleSetPoint(SetPointDataBase spData)
        {
        }

        public override bool ValidSingleSetPoint(SetPointDataBase spData)
        { 
            return true;
        }

        public override bool CalculateSingleSetPoint(SetPointDataBase spData)
        {
            return true;
        }

        /// <summary>
        /// Passes isNew as false, so a hysteresis result that is already Pass or UnPass is kept.
        /// </summary>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            InitialCalibrationItems(false, calItemsSetting);
        }
        #endregion

        /// <summary>
        /// Replaces SourceProcessData with a fresh tree, so any entered readings are discarded; the
        /// isInitilizeRefValue flag is not read. With 3 points and 2 cycles it makes 3 set points
        /// and 6 rows, numbered with a 1-based SequenceNumber per point and a 1-based CycleIndex.
        /// </summary>
        public override void InitilizeProfile(bool isInitilizeRefValue)
        {
            #region process data, InCalibration
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            #endregion
            SourceProcessData = new ObservableCollection<FLOWTachometersVortexMeters_SetPointData>();
            ObservableCollection<FLOWTachometersVortexMeters_SingleCyclePointData> chartDatas = new ObservableCollection<FLOWTachometersVortexMeters_SingleCyclePointData>();
            if (Profile != null && Profile.Points != null)
            {
                for (int i = 0; i < Profile.Points.Count; i++)
                {
                    FLOWTachometersVortexMeters_SetPointData setPointData = new FLOWTachometersVortexMeters_SetPointData(this);
                    for (int j = 0; j < Profile.Cycles; j++)
                    {
                        FLOWTachometersVortexMeters_SingleCyclePointData data = new FLOWTachometersVortexMeters_SingleCyclePointData();
                        data.TestData = this;
                        data.CycleIndex = j + 1;
                        data.SequenceNumber = i + 1;
                        // Both reference values and their strings start at the nominal set point,
                        // so they are filled before any reading is entered.
                        data.AscRefValue = data.DescRefValue = data.SetPoint = Profile.Points[i].SetPoint;
                        data.AscRefValueStr = data.DescRefValueStr = DecimalDigitsRound.Round(Profile.Points[i].SetPoint, ReferenceDecimalDigits);
                        data.CalibrationPoint = Profile.Points[i];
                        setPointData.SetPointDataList.Add(data);
                        // chartDatas gets the rows point by point, cycle by cycle; the grouped
                        // view below splits them by CycleIndex.
                        chartDatas.Add(data);
                    }
                    setPointData.SetPoint = Profile.Points[i].SetPoint;
                    setPointData.CalibrationPoint = Profile.Points[i];
                    SourceProcessData.Add(setPointData);
                }

                // Set-point rounding and sequencing run only once all set points are in the
                // collection. With no profile or no points, the grouped view is built over an
                // empty list.
                Profile.RoundSetPoint(SourceProcessData.Select(t => t.CalibrationPoint));
                SequencingService.SetCollectionSequence(SourceProcessData);
            }
            GroupedTestDataList = CreateGroupedTestDataList(chartDatas, "CycleIndex");
        }

        #region CalculateTolerance
        /// <summary>
        /// Returns false only when UUTInfo is not a FLOWTachometersVortexMetersGaugeInfo. Otherwise
        /// it recomputes both tolerances from the current gauge fields, so Calculate picks up gauge
        /// edits.
        /// </summary>
        public bool CalculateTolerance()
        {
            FLOWTachometersVortexMetersGaugeInfo uutInfo = UUTInfo as FLOWTachometersVortexMetersGaugeInfo;
            if (uutInfo == null)
            {
                return false;
            }

            ToleranceOfBase = Math.Abs(uutInfo.FullScaleAccuracy * Math.Abs(uutInfo.OutputUpValue - uutInfo.OutputDownValue) / 100);
            ToleranceOfBaseStr = string.Format("±{0}{1}", DecimalDigitsRound.Round(ToleranceOfBase, 3), uutInfo.OutputUnitStr);

            ToleranceOfHysteresis = ToleranceOfBase;
            ToleranceOfHysteresisStr = string.Format("{0}{1}", DecimalDigitsRound.Round(ToleranceOfBase, 3), uutInfo.OutputUnitStr);

            return true;
        }
        #endregion

        /// <summary>
        /// Unlike IsPass, an item that is still InCalibration does not fail here; only an UnPass
        /// status does.
        /// </summary>
        public override bool GetIsDataCalcPass()
        {
            return !new List<CalibrationRecordTestItemStatus>() { TestItemOfBaseError, TestItemOfHysteresisError }.Any(t => t == CalibrationRecordTestItemStatus.UnPass);
        }

        /// <summary>
        /// For each set point, copies the cycle-one reference EMF string, rounded to UUT digits,
        /// into both cycle-one UUT strings. Cycles two and three then take the cycle-one UUT
        /// strings. Only the strings change; the numbers follow when AssignmentData parses them.
        /// </summary>
        public void PaddingTestData()
        {
            if (SourceProcessData == null)
            {
                return;
            }

            foreach (FLOWTachometersVortexMeters_SetPointData setPoint in SourceProcessData)
            {
                FLOWTachometersVortexMeters_SetPointData s = setPoint;

                if (s.DataCycle1 != null)
                {
                    FLOWTachometersVortexMeters_SingleCyclePointData ascDescending1 = s.DataCycle1;
                    if (!string.IsNullOrEmpty(ascDescending1.AscRefEMFValueStr))
                    {

                        ascDescending1.AscUUTValueStr =
                            ascDescending1.DescUUTValueStr =
                            DecimalDigitsRound.Round(ascDescending1.AscRefEMFValueStr, UUTDecimalDigits);
                    }
                }

                // This runs after cycle one was filled, so cycles two and three copy the value
                // rounded just above; an empty cycle-one string leaves the target string
                // unchanged.
                if (s.DataCycle2 != null)
                {
                    FLOWTachometersVortexMeters_SingleCyclePointData ascDescending1 = s.DataCycle1;
                    FLOWTachometersVortexMeters_SingleCyclePointData ascDescending2 = s.DataCycle2;

                    if (!string.IsNullOrEmpty(ascDescending1.AscUUTValueStr))
                    {
                        ascDescending2.AscUUTValueStr = ascDescending1.AscUUTValueStr;
                    }
                    if (!string.IsNullOrEmpty(ascDescending1.DescUUTValueStr))
                    {
                        ascDescending2.DescUUTValueStr = ascDescending1.DescUUTValueStr;
                    }
                }

                if (s.DataCycle3 != null)
                {
                    FLOWTachometersVortexMeters_SingleCyclePointData ascDescending1 = s.DataCycle1;
                    FLOWTachometersVortexMeters_SingleCyclePointData ascDescending3 = s.DataCycle3;

                    if (!string.IsNullOrEmpty(ascDescending1.AscUUTValueStr))
                    {
                        ascDescending3.AscUUTValueStr = ascDescending1.AscUUTValueStr;
                    }
                    if (!string.IsNullOrEmpty(ascDescending1.DescUUTValueStr))
                    {
                        ascDescending3.DescUUTValueStr = ascDescending1.DescUUTValueStr;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the constant 2 whatever the gauge range.
        /// </summary>
        public int GetDecimalDigitsByLengthAndRange()
        {
            return 2;
        }

        /// <summary>
        /// IsValidSensorData guarantees a non-empty SourceProcessData, which the Max and Min calls
        /// below need, since they throw on an empty sequence. For each set point the order is:
        /// compute the errors, take its maxima, then test them against the tolerances.
        /// </summary>
        public void CalculateError(StringBuilder NoPassContentStringBuilder)
        {
            // On any invalid reading nothing is computed; a Pass status goes back to InCalibration.
            if (!IsValidSensorData())
            {
                if (TestItemOfBaseError == CalibrationRecordTestItemStatus.Pass)
                    TestItemOfBaseError = CalibrationRecordTestItemStatus.InCalibration;
                if (TestItemOfHysteresisError == CalibrationRecordTestItemStatus.Pass)
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                return;
            }

            foreach (FLOWTachometersVortexMeters_SetPointData setPoint in SourceProcessData)
            {
                setPoint.Calculate();

                setPoint.GetThisSetPintMaxValueError(UUTDecimalDigits);
                setPoint.GetThisPointMaxValueErrorPercent();
                setPoint.GetThisSetPointMaxHysteresisError(UUTDecimalDigits);
                

                setPoint.GetThisSetPointIsPassed(ToleranceOfBase);
                setPoint.GetThisSetPointHysteresisIsPassed(ToleranceOfHysteresis);
            }

            // Keeps the signed error with the largest magnitude. For set-point errors {-0.12,
            // 0.05, 0.09}, max is 0.09 and min is -0.12; |0.09| > |-0.12| is false, so -0.12 is
            // kept. A tie also keeps the minimum.
            double maxA = SourceProcessData.Max(t => t.ThisSetPointMaxValueEoor);
            double minA = SourceProcessData.Min(t => t.ThisSetPointMaxValueEoor);
            if (Math.Abs(maxA) > Math.Abs(minA))
            {
                MaxReadingError = maxA;
            }
            else
            {
                MaxReadingError = minA;
            }
            MaxReadingErrorStr = DecimalDigitsRound.Round(MaxReadingError, UUTDecimalDigits);


            maxA = SourceProcessData.Max(t => t.ThisSetPointMaxHysteresisError);
            minA = SourceProcessData.Min(t => t.ThisSetPointMaxHysteresisError);
            if (Math.Abs(maxA) > Math.Abs(minA))
            {
                MaxHysterisisError = maxA;
            }
            else
            {
                MaxHysterisisError = minA;
            }
            MaxHysterisisErrorStr = DecimalDigitsRound.Round(MaxHysterisisError, UUTDecimalDigits);

            if (!string.IsNullOrEmpty(MaxReadingErrorStr) && !string.IsNullOrEmpty(MaxHysterisisErrorStr))
            {
                IsAllValueCalculatedValid = true;
            }
            else
            {
                IsAllValueCalculatedValid = false;
            }

            // Strict greater-than, so an error exactly equal to the tolerance passes. With a
            // tolerance of 0.16, -0.12 passes and 0.17 fails.
            if (Math.Abs(MaxReadingError) > ToleranceOfBase)
            {
                TestItemOfBaseError = CalibrationRecordTestItemStatus.UnPass;
                BaseErrorTestItemPass = false;
            }
            else
            {
                TestItemOfBaseError = CalibrationRecordTestItemStatus.Pass;
                BaseErrorTestItemPass = true;
            }

            // This unbraced if governs the whole if/else below, so a NotCalibration hysteresis
            // item is left untouched and keeps counting as passed in IsPass.
            if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            if (Math.Abs(MaxHysterisisError) > ToleranceOfHysteresis)
            {
                TestItemOfHysteresisError = CalibrationRecordTestItemStatus.UnPass;
                HysteresisErrorTestItemPass = false;
            }
            else
            {
                TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Pass;
                HysteresisErrorTestItemPass = true;
            }
        }

        /// <summary>
        /// Returns false at once for a missing or empty collection, or for a set point with no
        /// rows. Otherwise it checks every row without stopping early and returns false if any row
        /// fails ValidData.
        /// </summary>
        public bool IsValidSensorData()
        {
            //validate every data
            bool retval = true;

            if (SourceProcessData == null || SourceProcessData.Count == 0)
                return false;

            foreach (FLOWTachometersVortexMeters_SetPointData spData in SourceProcessData)
            {
                if (spData.SetPointDataList == null || spData.SetPointDataList.Count == 0)
                    return false;
                foreach (FLOWTachometersVortexMeters_SingleCyclePointData pointData in spData.SetPointDataList)
                    if (!pointData.ValidData())
                    {
                        retval = false;
                    }
            }

            return retval;
        }

        /// <summary>
        /// Base error is always reset to InCalibration. Hysteresis follows the "HysteresisError"
        /// setting; if no such setting exists, it stays as it was.
        /// </summary>
        public void InitialCalibrationItems(bool isNew, ObservableCollection<CalibrationItem> calItemsSetting)
        {
            CalibrationItem calibrationItem = null;

            TestItemOfBaseError = CalibrationRecordTestItemStatus.InCalibration;

            calibrationItem = calItemsSetting.Where(t => t.Code == "HysteresisError").FirstOrDefault();
            if (calibrationItem != null)
            {
                // When the setting asks for calibration, an existing Pass or UnPass is kept unless
                // isNew is true. Any other selected status, for example NotCalibration, is parsed
                // from its ID and replaces the current one.
                if (calibrationItem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    if (isNew
                        || (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Pass
                        && TestItemOfHysteresisError != CalibrationRecordTestItemStatus.UnPass))
                    {
                        TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Parse(calibrationItem.SelectedStatus.StatusID);
                }
            }
        }

        #region Init Charts Data
        /// <summary>
        /// Uses only cycle one of each set point and skips NaN errors. Ascending points are added
        /// in profile order, then descending points in reverse, so 3 fully measured points give P1,
        /// P2, P3 up, then P3, P2, P1 down. Every point carries the base tolerance and the UUT
        /// digits.
        /// </summary>
        public static ObservableCollection<ChartPoint> GetChartPointList(Process_FLOW_TachometersVortexMeters_TestData testData)
        {
            ObservableCollection<ChartPoint> chartPointList = new ObservableCollection<ChartPoint>();
            if (testData != null && testData.SourceProcessData != null && testData.SourceProcessData.Count > 0)
            {
                //For ascending error(正传误差)
                for (int i = 0; i < testData.SourceProcessData.Count; i++)
                {
                    if (testData.SourceProcessData[i].SetPointDataList != null &&
                                            testData.SourceProcessData[i].SetPointDataList.Count > 0)
                    {
                        FLOWTachometersVortexMeters_SingleCyclePointData item = testData.SourceProcessData[i].DataCycle1;
                        if (item != null)
                        {
                            if (!double.IsNaN(item.AscReadingError))
                            {
                                ChartPoint chartPoint = new ChartPoint();

                                chartPoint.SetPoint = item.SetPoint;
                                chartPoint.Error = item.AscReadingError;
                                chartPoint.ErrorPercent = item.AscReadingErrorPercent;

                                chartPoint.Tolerance = testData.ToleranceOfBase;
                                chartPoint.DecimalDigits = testData.UUTDecimalDigits;

                                chartPoint.Stroke = Stroke.Up;
                                chartPointList.Add(chartPoint);
                            }
                        }
                    }
                }
                //For descending error(反转误差)
                for (int i = testData.SourceProcessData.Count - 1; i > -1; i--)
                {
                    if (testData.SourceProcessData[i].SetPointDataList != null
                        && testData.SourceProcessData[i].SetPointDataList.Count > 0)
                    {
                        FLOWTachometersVortexMeters_SingleCyclePointData item = testData.SourceProcessData[i].DataCycle1;
                        if (item != null)
                        {
                            if (!double.IsNaN(item.DescReadingError))
                            {
                                ChartPoint chartPoint = new ChartPoint();

                                chartPoint.SetPoint = item.SetPoint;
                                chartPoint.Error = item.DescReadingError;
                                chartPoint.ErrorPercent = item.DescReadingErrorPencent;

                                chartPoint.Tolerance = testData.ToleranceOfBase;
                                chartPoint.DecimalDigits = testData.UUTDecimalDigits;

                                chartPoint.Stroke = Stroke.Down;
                                chartPointList.Add(chartPoint);
                            }
                        }
                    }
                }
            }
            return chartPointList;
        }
        #endregion
    }
}
