/*
 * Holds and evaluates calibration readings for a differential-pressure flowmeter under test. The
 * profile's set points are expanded into SourceProcessData, with one container per point holding
 * one cycle record per profile cycle. The same cycle records are grouped by cycle index into a
 * view for display. Initialize derives decimal digits and the tolerance from the gauge info and
 * then calls InitilizeProfile. AssignmentData parses entered strings into numbers, and Calculate
 * checks the readings, finds the overall reading and hysteresis error maxima, and sets the two
 * test-item statuses that IsPass combines into the result. GetChartPointList turns the cycle-one
 * errors into an up-then-down chart series.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.Core.Services;
using Cal2.Util;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Metro;
using Cal2.DomainModel.Calibration.SetPointData;
using System.Windows.Data;
using Cal2Chart.Helper;

namespace Cal2.DomainModel.Calibration.TestData.Process
{
    /// <summary>
    /// Only fields without NonSerialized are serialized. The measured data in _SourceProcessData
    /// and the results persist, while the binding collection, grouped view and selected tab come
    /// back null after deserialization.
    /// </summary>
    [Serializable]
    public class Process_FLOW_DeltaPressureFlowmeters_TestData : TestDataBase
    {
        #region Variables

        /// <summary>
        /// These three fields exist only for data binding and are excluded from serialization.
        /// </summary>
        [NonSerialized]
        private ObservableCollection<ProcessDataTabItem> _BindingProcessData;
        [NonSerialized]
        private ListCollectionView _GroupedTestDataList;
        [NonSerialized]
        private ProcessDataTabItem _SelectedCycleItem;


        /// <summary>
        /// Holds one entry per profile set point, each with one cycle record per profile cycle.
        /// InitilizeProfile rebuilds it from scratch.
        /// </summary>
        private ObservableCollection<FLOWDeltaPressureFlowmeters_SetPointData> _SourceProcessData;
        /// <summary>
        /// CalculateError stores here the signed value of largest magnitude across all set points.
        /// The Str twins hold the same values rounded to UUTDecimalDigits.
        /// </summary>
        private double _MaxHysterisisError;
        private string _MaxHysterisisErrorStr;
        private double _MaxReadingError;
        private string _MaxReadingErrorStr;

        private string _ToleranceOfBaseStr;
        private string _ToleranceOfHysteresisStr;
        /// <summary>
        /// Becomes true only when CalculateError has produced non-empty rounded strings for both
        /// maxima.
        /// </summary>
        private bool _IsAllValueCalculatedValid = false;

        #region TestItem

        /// <summary>
        /// Starting statuses: the hysteresis item is off until InitialCalibrationItems enables it
        /// from the item settings, while the base-error item starts in calibration.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfHysteresisError = CalibrationRecordTestItemStatus.NotCalibration;
        private CalibrationRecordTestItemStatus _TestItemOfBaseError = CalibrationRecordTestItemStatus.InCalibration;
        private bool _BaseErrorTestItemPass = true;
        private bool _HysteresisErrorTestItemPass = true;

        #endregion

        #endregion



        #region Constructor

        /// <summary>
        /// When base construction leaves UUTInfo null, Initialize returns at once and
        /// SourceProcessData stays null.
        /// </summary>
        public Process_FLOW_DeltaPressureFlowmeters_TestData()
            : base()
        {
            Initialize();
        }

        /// <summary>
        /// Initialize runs after the base constructor, which receives the gauge info and profile
        /// that Initialize reads through UUTInfo and Profile.
        /// </summary>
        public Process_FLOW_DeltaPressureFlowmeters_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, AccuracyGradesSetting accuracy)
            : base(uutInfo, profile, accuracy)
        {
            Initialize();
            var uutInfoT = uutInfo as FLOWDeltaPressureFlowmetersGaugeInfo;
        }

        #endregion

        #region Properties

        public ObservableCollection<ProcessDataTabItem> BindingProcessData
        {
            get { return _BindingProcessData; }
            set { SetPropertyValue(ref _BindingProcessData, value, () => BindingProcessData); }
        }

        public ListCollectionView GroupedTestDataList
        {
            get { return _GroupedTestDataList; }
            set { SetPropertyValue(ref _GroupedTestDataList, value, () => GroupedTestDataList); }
        }

        public ProcessDataTabItem SelectedCycleItem
        {
            get { return _SelectedCycleItem; }
            set { SetPropertyValue(ref _SelectedCycleItem, value, () => SelectedCycleItem); }
        }

        public ObservableCollection<FLOWDeltaPressureFlowmeters_SetPointData> SourceProcessData
        {
            get { return _SourceProcessData; }
            set { SetPropertyValue(ref _SourceProcessData, value, () => SourceProcessData); }
        }

        public double MaxHysterisisError
        {
            get { return _MaxHysterisisError; }
            set { SetPropertyValue(ref _MaxHysterisisError, value, () => MaxHysterisisError); }
        }

        public string MaxHysterisisErrorStr
        {
            get { return _MaxHysterisisErrorStr; }
            set { SetPropertyValue(ref _MaxHysterisisErrorStr, value, () => MaxHysterisisErrorStr); }
        }

        public double MaxReadingError
        {
            get { return _MaxReadingError; }
            set { SetPropertyValue(ref _MaxReadingError, value, () => MaxReadingError); }
        }

        public string MaxReadingErrorStr
        {
            get { return _MaxReadingErrorStr; }
            set { SetPropertyValue(ref _MaxReadingErrorStr, value, () => MaxReadingErrorStr); }
        }

        /// <summary>
        /// This is a plain auto-property with no change notification; only ToleranceOfBaseStr
        /// notifies bindings. CalculateTolerance sets it.
        /// </summary>
        public double ToleranceOfBase { get; set; }

        public string ToleranceOfBaseStr
        {
            get { return _ToleranceOfBaseStr; }
            set { SetPropertyValue(ref _ToleranceOfBaseStr, value, () => ToleranceOfBaseStr); }
        }

        /// <summary>
        /// CalculateTolerance sets this equal to ToleranceOfBase, and like that property it raises
        /// no change notification.
        /// </summary>
        public double ToleranceOfHysteresis { get; set; }

        public string ToleranceOfHysteresisStr
        {
            get { return _ToleranceOfHysteresisStr; }
            set { SetPropertyValue(ref _ToleranceOfHysteresisStr, value, () => ToleranceOfHysteresisStr); }
        }

        public bool IsAllValueCalculatedValid
        {
            get { return _IsAllValueCalculatedValid; }
            set { SetPropertyValue(ref _IsAllValueCalculatedValid, value, () => IsAllValueCalculatedValid); }
        }

        #region TestItem

        /// <summary>
        /// A new list is built on each read, with the base item first and hysteresis second. IsPass
        /// judges the overall result from this pair.
        /// </summary>
        public List<CalibrationRecordTestItemStatus> TestItemStatusList
        {
            get
            {
                return new List<CalibrationRecordTestItemStatus> { TestItemOfBaseError, TestItemOfHysteresisError };
            }
        }

        public CalibrationRecordTestItemStatus TestItemOfHysteresisError
        {
            get { return _TestItemOfHysteresisError; }
            set { SetPropertyValue(ref _TestItemOfHysteresisError, value, () => TestItemOfHysteresisError, true); }
        }

        public CalibrationRecordTestItemStatus TestItemOfBaseError
        {
            get { return _TestItemOfBaseError; }
            set
            {
                if (SetPropertyValue(ref _TestItemOfBaseError, value, () => TestItemOfBaseError, true))
                {
                    
                    if (_TestItemOfBaseError == CalibrationRecordTestItemStatus.NotCalibration)
                    {
                    }

                }
            }
        }

        public bool BaseErrorTestItemPass
        {
            get { return _BaseErrorTestItemPass; }
            set { SetPropertyValue(ref _BaseErrorTestItemPass, value, () => BaseErrorTestItemPass); }
        }

        public bool HysteresisErrorTestItemPass
        {
            get { return _HysteresisErrorTestItemPass; }
            set { SetPropertyValue(ref _HysteresisErrorTestItemPass, value, () => HysteresisErrorTestItemPass); }
        }

        #endregion

        #endregion
        #region Methods

        #region Override Methods

        /// <summary>
        /// Turns the entered strings of every cycle record into numbers. Each numeric field is
        /// first reset to NaN, so a blank or unparsable entry ends up NaN rather than keeping an
        /// old value. A parsable entry has its string rounded for display, while the number keeps
        /// the unrounded parse. Reference strings use ReferenceDecimalDigits and UUT strings use
        /// UUTDecimalDigits.
        /// </summary>
        public override void AssignmentData()
        {
            if (this.SourceProcessData == null)
                return;

            foreach (var point in SourceProcessData)
            {
                foreach (var spData in point.SetPointDataList)
                {
                    spData.AscUUTValue = spData.DescUUTValue = spData.AscRefValue = spData.DescRefValue = Double.NaN;
                    Double valueOfD;
                    if (Double.TryParse(spData.AscRefValueStr, out valueOfD))
                    {
                        spData.AscRefValueStr = DecimalDigitsRound.Round(spData.AscRefValueStr, ReferenceDecimalDigits);
                        spData.AscRefValue = valueOfD;
                    }
                    if (Double.TryParse(spData.DescRefValueStr, out valueOfD))
                    {
                        spData.DescRefValueStr = DecimalDigitsRound.Round( spData.DescRefValueStr, ReferenceDecimalDigits);
                        spData.DescRefValue = valueOfD;
                    }
                    
                    if (Double.TryParse(spData.AscUUTValueStr, out valueOfD))
                    {
                        spData.AscUUTValueStr = DecimalDigitsRound.Round( spData.AscUUTValueStr, UUTDecimalDigits);
                        spData.AscUUTValue = valueOfD;
                    }
                    if (Double.TryParse(spData.DescUUTValueStr, out valueOfD))
                    {
                        spData.DescUUTValueStr = DecimalDigitsRound.Round(spData.DescUUTValueStr, UUTDecimalDigits);
                        spData.DescUUTValue = valueOfD;
                    }

                    // Reading and hysteresis errors are read from the cycle record and only
                    // formatted here. A NaN error leaves its old string untouched.
                    if (!Double.IsNaN(spData.AscReadingError))
                    {
                        spData.AscReadingErrorStr = DecimalDigitsRound.Round( spData.AscReadingError, UUTDecimalDigits);
                    }
                    if (!Double.IsNaN(spData.DescReadingError))
                    {
                        spData.DescReadingErrorStr = DecimalDigitsRound.Round(spData.DescReadingError, UUTDecimalDigits);
                    }
                    // The output span of the gauge; the percentages are errors relative to it.
                    // Example: outputs 4 and 20 give a span of 16, so a reading error of 0.08
                    // becomes 0.08 / 16 * 100 = 0.5 percent.
                    var uutSpan = Math.Abs((this.UUTInfo as FLOWDeltaPressureFlowmetersGaugeInfo).OutputUpValue - (this.UUTInfo as FLOWDeltaPressureFlowmetersGaugeInfo).OutputDownValue);
                    if (!Double.IsNaN(spData.AscReadingError))
                    {
                        spData.AscReadingErrorPercent = spData.AscReadingError / uutSpan * 100;
                    }

                    if (!Double.IsNaN(spData.DescReadingError))
                    {
                        spData.DescReadingErrorPencent = spData.DescReadingError / uutSpan * 100;
                    }
                    if (!Double.IsNaN(spData.HysterisisError))
                    {
                        spData.HysterisisErrorStr = DecimalDigitsRound.Round(spData.HysterisisError, UUTDecimalDigits);
                    }
                }
            }
        }

        /// <summary>
        /// Order matters here: the digit counts must be known before CalculateTolerance and the
        /// profile set-up round values with them. The reference side gets one digit more than the
        /// UUT resolution gives, so 2 UUT digits mean 3 reference digits.
        /// </summary>
        public override void Initialize()
        {
            if (this.UUTInfo == null)
                return;
            Clear();
            var fLOWDeltaPressureFlowmetersGaugeInfo = this.UUTInfo as FLOWDeltaPressureFlowmetersGaugeInfo;
            UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(fLOWDeltaPressureFlowmetersGaugeInfo.Resolution);
            ReferenceDecimalDigits = UUTDecimalDigits + 1;
            CalculateTolerance();
            this.InitilizeProfile();
        }

        /// <summary>
        /// Resets the overall result and the failure text, and asks each set-point container to
        /// clear its readings. The containers themselves and the two test-item statuses are kept.
        /// </summary>
        public override void Clear()
        { 
            this.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            this.NoPassContent = string.Empty;
            
            if (this.SourceProcessData != null)
            {
                foreach (var cyclePoint in SourceProcessData)
                {
                    cyclePoint.ClearTestData();
                }
            }
        }

        public override bool IsValidData()
        {
            if (!IsValidSensorData())
                return false;
            return true;
        }

        /// <summary>
        /// Returns false without touching any status when the UUT info is not a
        /// differential-pressure flowmeter gauge, because CalculateTolerance then fails. Otherwise
        /// errors are computed only if at least one item is enabled. The result is true only for an
        /// overall Pass.
        /// </summary>
        public override bool Calculate()
        {
            StringBuilder sb = new StringBuilder();
            if (!CalculateTolerance()) 
            {
                return false;
            }
            else
            {
                if (TestItemOfBaseError != CalibrationRecordTestItemStatus.NotCalibration || TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    CalculateError(sb);
                }
                this.NoPassContent = sb.ToString();
                // TestResult is refreshed even when CalculateError was skipped, so with both items
                // at NotCalibration the result is Pass.
                this.TestResult = 
                    this.IsPass();
                return this.TestResult == CalibrationRecordTestItemStatus.Pass;
            }
        }

        /// <summary>
        /// Any status other than Pass or NotCalibration, including InCalibration, makes the whole
        /// result UnPass. Example: base Pass with hysteresis NotCalibration gives Pass, while base
        /// InCalibration gives UnPass.
        /// </summary>
        public override CalibrationRecordTestItemStatus IsPass()
        {
            return TestItemStatusList.All(b =>  b == CalibrationRecordTestItemStatus.Pass||b==CalibrationRecordTestItemStatus.NotCalibration) ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
        }

        public override string GetNoPassItem()
        {
            return NoPassContent;
        }

        /// <summary>
        /// Sets the TestData back-reference on every container and cycle record in
        /// SourceProcessData. This way, records created outside InitilizeProfile also refer to this
        /// object.
        /// </summary>
        public override void DataMapping()
        {
            if (SourceProcessData != null)
            {
                foreach (var point in SourceProcessData)
                {
                    point.TestData = this;
                    foreach (var spData in point.SetPointDataList)
                        spData.TestData = this;
                }
            }
        }

        /// <summary>
        /// The per-point hooks do nothing here. Tolerance and pass/fail are worked out for all
        /// points together in CalculateError.
        /// </summary>
        public override double GetSingleSetPointTolerance(SetPointDataBase spData)
        {
            return Double.NaN;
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
        /// Passing false keeps a hysteresis result that is already Pass or UnPass instead of
        /// resetting it.
        /// </summary>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            InitialCalibrationItems(false, calItemsSetting);
        }

        /// <summary>
        /// Discards any existing data and rebuilds SourceProcessData from the profile: one
        /// container per profile point, each with Profile.Cycles cycle records. CycleIndex and
        /// SequenceNumber are both 1-based. Example: 3 points and 2 cycles give 3 containers
        /// holding 6 cycle records in all.
        /// </summary>
        public override void InitilizeProfile(bool isInitilizeRefValue)
        {
            this.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            SourceProcessData = new ObservableCollection<FLOWDeltaPressureFlowmeters_SetPointData>();
            var dataList = new ObservableCollection<FLOWDeltaPressureFlowmeters_SingleCyclePointData>();
            if (Profile != null && Profile.Points != null)
            {
                for (int i = 0; i < Profile.Points.Count; i++)
                {
                    var setPointData = new FLOWDeltaPressureFlowmeters_SetPointData(this);
                    for (int j = 0; j < Profile.Cycles; j++)
                    {
                        var singleCyclePoint = new FLOWDeltaPressureFlowmeters_SingleCyclePointData()
                        {
                            TestData = this,
                            CycleIndex = j + 1,
                            SequenceNumber = i + 1
                        };
                        // Both reference values start at the nominal set point, and their strings
                        // start at that value rounded to ReferenceDecimalDigits. So they show a
                        // value before any reading is entered.
                        singleCyclePoint.SetPoint = singleCyclePoint.AscRefValue = singleCyclePoint.DescRefValue = Profile.Points[i].SetPoint;
                        singleCyclePoint.AscRefValueStr = singleCyclePoint.DescRefValueStr = DecimalDigitsRound.Round(Profile.Points[i].SetPoint, ReferenceDecimalDigits);
                        singleCyclePoint.CalibrationPoint = Profile.Points[i];
                        setPointData.SetPointDataList.Add(singleCyclePoint);
                        // dataList collects the same cycle records in point-major order across all
                        // points, for the grouped view.
                        dataList.Add(singleCyclePoint);
                    }
                    setPointData.SetPoint = Profile.Points[i].SetPoint;
                    setPointData.CalibrationPoint = Profile.Points[i];
                    SourceProcessData.Add(setPointData);
                }
                Profile.RoundSetPoint(SourceProcessData.Select(t => t.CalibrationPoint));
                SourceProcessData.SetCollectionSequence();
            }
            // Grouping by CycleIndex gives one group per cycle, so 3 points and 2 cycles give 2
            // groups of 3. With Profile or Points null, the view is built from an empty list and
            // SourceProcessData stays empty.
            GroupedTestDataList = CreateGroupedTestDataList(dataList, "CycleIndex");
        }

        /// <summary>
        /// Unlike IsPass, only an UnPass item fails here; InCalibration and NotCalibration both
        /// count as passing.
        /// </summary>
        public override bool GetIsDataCalcPass()
        {
            return !(new List<CalibrationRecordTestItemStatus> { this.TestItemOfBaseError, this.TestItemOfHysteresisError }.Any(t => t == CalibrationRecordTestItemStatus.UnPass));
        }

        #endregion

        /// <summary>
        /// Fills UUT readings from the AscRefEMFValueStr of cycle 1. When that string is non-empty,
        /// it is rounded to UUTDecimalDigits and written to both the ascending and descending UUT
        /// strings of cycle 1. Only strings change here; AssignmentData is what parses them into
        /// numbers.
        /// </summary>
        public void PaddingTestData()
        {
            if (SourceProcessData == null)
                return;
            foreach (var point in SourceProcessData)
            {
                var processDataT = point;
                if (processDataT.DataCycle1 != null)
                {
                    var dataCycle1 = processDataT.DataCycle1;
                    if (!string.IsNullOrEmpty(dataCycle1.AscRefEMFValueStr))
                    {
                        dataCycle1.AscUUTValueStr = dataCycle1.DescUUTValueStr = DecimalDigitsRound.Round(dataCycle1.AscRefEMFValueStr, UUTDecimalDigits);
                    }
                }

                // Cycles 2 and 3 reuse the cycle 1 UUT strings, which is why cycle 1 is filled
                // first. Empty cycle 1 strings leave the later cycles as they are.
                if (processDataT.DataCycle2 != null)
                {
                    var dataCycle1 = processDataT.DataCycle1;
                    var dataCycle2 = processDataT.DataCycle2;
                    if (!string.IsNullOrEmpty(dataCycle1.AscUUTValueStr))
                    {
                        dataCycle2.AscUUTValueStr = dataCycle1.AscUUTValueStr;
                    }

                    if (!string.IsNullOrEmpty(dataCycle1.DescUUTValueStr))
                    {
                        dataCycle2.DescUUTValueStr = dataCycle1.DescUUTValueStr;
                    }
                }

                if (processDataT.DataCycle3 != null)
                {
                    var dataCycle1 = processDataT.DataCycle1;
                    var dataCycle3 = processDataT.DataCycle3;
                    if (!string.IsNullOrEmpty(dataCycle1.AscUUTValueStr))
                    {
                        dataCycle3.AscUUTValueStr = dataCycle1.AscUUTValueStr;
                    }

                    if (!string.IsNullOrEmpty(dataCycle1.DescUUTValueStr))
                    {
                        dataCycle3.DescUUTValueStr = dataCycle1.DescUUTValueStr;
                    }
                }
            }
        }

        /// <summary>
        /// Fixed at 2; it reads no gauge data.
        /// </summary>
        public int GetDecimalDigitsByLengthAndRange()
        {
            return 2;
        }

        /// <summary>
        /// The base tolerance is the full-scale accuracy percentage applied to the output span.
        /// Example: accuracy 0.5 with outputs 4 to 20 gives 0.5 * 16 / 100 = 0.08. It is shown
        /// rounded to three digits and followed by the output unit. Returns false only when UUTInfo
        /// is not a differential-pressure flowmeter gauge.
        /// </summary>
        public bool CalculateTolerance()
        {
            var uutInfoT = this.UUTInfo as FLOWDeltaPressureFlowmetersGaugeInfo;
            if (uutInfoT == null)
                return false;

            ToleranceOfBase = Math.Abs( uutInfoT.FullScaleAccuracy * Math.Abs(uutInfoT.OutputUpValue - uutInfoT.OutputDownValue) / 100);
            ToleranceOfBaseStr = String.Format("±{0}{1}", DecimalDigitsRound.Round(ToleranceOfBase, 3), uutInfoT.OutputUnitStr);

            // Hysteresis uses the same limit as the base error, but its string has no ± sign.
            ToleranceOfHysteresis = ToleranceOfBase;
            ToleranceOfHysteresisStr = string.Format("{0}{1}", DecimalDigitsRound.Round(ToleranceOfBase, 3), uutInfoT.OutputUnitStr);
            return true;
        }

        public void CalculateError(StringBuilder NoPassContentStringBuilder)
        {
            // If any reading is invalid, nothing is computed. The previous maxima are left as they
            // were, and a Pass status goes back to InCalibration.
            if (!IsValidSensorData())
            {
                if (TestItemOfBaseError == CalibrationRecordTestItemStatus.Pass)
                    TestItemOfBaseError = CalibrationRecordTestItemStatus.InCalibration;
                if (TestItemOfHysteresisError == CalibrationRecordTestItemStatus.Pass)
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                return;
            }

            var uutInfoT = UUTInfo as RTDTransmittersGaugeInfo;

            List<double> linearityOfAscendList = new List<double>();
            double maxValueOfAscend, minValueOfDecend;
            // Each container works out its own errors and pass flags against the two tolerances.
            // This loop runs before the maxima below read its ThisSetPointMaxValueEoor and
            // ThisSetPointMaxHysteresisError.
            foreach (var setPointData in SourceProcessData)
            {
                setPointData.Calculate();
                setPointData.GetThisSetPintMaxValueError(UUTDecimalDigits);
                setPointData.GetThisPointMaxValueErrorPercent();
                setPointData.GetThisSetPointMaxHysteresisError(UUTDecimalDigits);
                setPointData.GetThisSetPointIsPassed(ToleranceOfBase);
                setPointData.GetThisSetPointHysteresisIsPassed(ToleranceOfHysteresis);
            }
            // IsValidSensorData has just confirmed that SourceProcessData is non-empty, so Max and
            // Min have a sequence to work on. Of the largest and smallest per-point values, the
            // one with the bigger magnitude is kept with its sign; on equal magnitude, the smaller
            // one wins. Example: 0.05 and -0.07 give -0.07.
            maxValueOfAscend = SourceProcessData.Max(t => t.ThisSetPointMaxValueEoor);
            minValueOfDecend = SourceProcessData.Min(t => t.ThisSetPointMaxValueEoor);
            
            if(Math.Abs(maxValueOfAscend)>Math.Abs(minValueOfDecend))
            {
                MaxReadingError = maxValueOfAscend;
            }
            else
            {
                MaxReadingError = minValueOfDecend;
            }
            MaxReadingErrorStr = DecimalDigitsRound.Round(MaxReadingError, UUTDecimalDigits);
            
            // The same signed, largest-magnitude choice is applied to the per-point hysteresis
            // errors.
            maxValueOfAscend = SourceProcessData.Max(t => t.ThisSetPointMaxHysteresisError);
            minValueOfDecend = SourceProcessData.Min(t => t.ThisSetPointMaxHysteresisError);
            if (Math.Abs(maxValueOfAscend) > Math.Abs(minValueOfDecend))
            {
                MaxHysterisisError = maxValueOfAscend;
            }
            else
            {
                MaxHysterisisError = minValueOfDecend;
            }
            MaxHysterisisErrorStr = DecimalDigitsRound.Round(MaxHysterisisError, UUTDecimalDigits);
            if (!string.IsNullOrEmpty(MaxReadingErrorStr) && !string.IsNullOrEmpty(MaxHysterisisErrorStr))
            {
                this.IsAllValueCalculatedValid = true;
            }
            else
            {
                this.IsAllValueCalculatedValid = false;
            }

            #region Set Test Item

            // The base-error item is set here whatever its previous status, including
            // NotCalibration. An error equal to the tolerance still passes. Example: tolerance
            // 0.08 with maximum -0.07 gives Pass.
            if (Math.Abs(this.MaxReadingError) > Math.Abs(this.ToleranceOfBase))
            {
                this.TestItemOfBaseError = CalibrationRecordTestItemStatus.UnPass;
                this.BaseErrorTestItemPass = false;
            }
            else
            {
                this.TestItemOfBaseError = CalibrationRecordTestItemStatus.Pass;
                this.BaseErrorTestItemPass = true;
            }

            // This unbraced if covers the whole if/else below, so a NotCalibration hysteresis item
            // keeps that status.
            if (this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            if (Math.Abs(this.MaxHysterisisError) > ToleranceOfHysteresis)
            {
                this.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.UnPass;
                this.HysteresisErrorTestItemPass = false;
            }
            else
            {
                this.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Pass;
                this.HysteresisErrorTestItemPass = true;
            }
            #endregion
        }

        /// <summary>
        /// A null or empty collection, or any container with no cycle records, fails at once.
        /// Otherwise every cycle record is checked with ValidData, and a single failure makes the
        /// result false.
        /// </summary>
        public bool IsValidSensorData()
        {
            bool isValid = true;
            if (this.SourceProcessData == null || this.SourceProcessData.Count == 0)
                return false;
            foreach (var point in SourceProcessData)
            {
                if (point.SetPointDataList == null || point.SetPointDataList.Count == 0)
                    return false;
                foreach (var spData in point.SetPointDataList)
                    if (!spData.ValidData())
                    {
                        isValid = false;
                    }
            }
            return isValid;
        }
        
        /// <summary>
        /// The base-error item is always reset to InCalibration. The hysteresis item follows the
        /// setting with code HysteresisError. If that setting selects InCalibration, the item
        /// becomes InCalibration when isNew is true or when it holds no Pass or UnPass result yet.
        /// Any other selected status is copied by StatusID; for example, NotCalibration switches
        /// the item off. Without such a setting, the hysteresis status is unchanged.
        /// </summary>
        public void InitialCalibrationItems(bool isNew, ObservableCollection<CalibrationItem> calItemsSetting)
        {
            var hostStatus = CalibrationRecordTestItemStatus.Unknown;
            CalibrationItem calitem = null;
            PressureSensorInfo pressureInfo = this.UUTInfo as PressureSensorInfo;

            TestItemOfBaseError = CalibrationRecordTestItemStatus.InCalibration;

            calitem = calItemsSetting.Where(t => t.Code == "HysteresisError").FirstOrDefault();
            if (calitem != null)
            {
                if (calitem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    if (isNew || (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Pass && TestItemOfHysteresisError != CalibrationRecordTestItemStatus.UnPass))
                    {
                        TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Parse(calitem.SelectedStatus.StatusID);
                }
            }
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Builds the error curve from cycle 1 only. Ascending errors are added in set-point order
        /// as Stroke.Up, then descending errors in reverse order as Stroke.Down, so the series runs
        /// up and back. Points with NaN errors are skipped. Example: three points with all errors
        /// present give six chart points, ordered 1, 2, 3 up and then 3, 2, 1 down. A null,
        /// other-type or empty input yields an empty collection, not null.
        /// </summary>
        public static ObservableCollection<ChartPoint> GetChartPointList(TestDataBase Data)
        {
            Process_FLOW_DeltaPressureFlowmeters_TestData testData = Data as Process_FLOW_DeltaPressureFlowmeters_TestData;
            ObservableCollection<ChartPoint> chartPointList = new ObservableCollection<ChartPoint>();
            if (testData != null &&
                testData.SourceProcessData != null &&
                testData.SourceProcessData.Count > 0)
            {
                for (int i = 0; i < testData.SourceProcessData.Count; i++)
                {
                    if (testData.SourceProcessData[i].SetPointDataList != null &&
                        testData.SourceProcessData[i].SetPointDataList.Count > 0)
                    {
                        var singleCyclePoint = testData.SourceProcessData[i].DataCycle1;
                        if (singleCyclePoint != null)
                        {
                            if (!Double.IsNaN(singleCyclePoint.AscReadingError))
                            {
                                ChartPoint item = new ChartPoint();
                                item.SetPoint = singleCyclePoint.SetPoint;
                                item.Error = singleCyclePoint.AscReadingError;
                                item.ErrorPercent = singleCyclePoint.AscReadingErrorPercent;

                                // Every chart point carries the same base tolerance and UUT
                                // decimal digits.
                                item.Tolerance = testData.ToleranceOfBase;
                                item.DecimalDigits = testData.UUTDecimalDigits;
                                item.Stroke = Stroke.Up;

                                chartPointList.Add(item);
                            }
                        }
                    }
                }
                for (int i = testData.SourceProcessData.Count - 1; i > -1; i--)
                {
                    if (testData.SourceProcessData[i].SetPointDataList != null &&
                        testData.SourceProcessData[i].SetPointDataList.Count > 0)
                    {
                        var singleCyclePoint = testData.SourceProcessData[i].DataCycle1;
                        if (singleCyclePoint != null)
                        {
                            if (!Double.IsNaN(singleCyclePoint.DescReadingError))
                            {
                                ChartPoint item = new ChartPoint();
                                item.SetPoint = singleCyclePoint.SetPoint;
                                item.Error = singleCyclePoint.DescReadingError;
                                item.ErrorPercent = singleCyclePoint.DescReadingErrorPencent;
                                item.Tolerance = testData.ToleranceOfBase;
                                item.DecimalDigits = testData.UUTDecimalDigits;
                                item.Stroke = Stroke.Down;

                                chartPointList.Add(item);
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
