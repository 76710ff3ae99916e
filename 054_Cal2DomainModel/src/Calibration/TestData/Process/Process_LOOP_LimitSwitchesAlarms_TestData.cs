/*
 * Holds and grades the calibration record of a loop limit switch or alarm device. Each profile
 * calibration point gets one set-point entry, and each entry holds one per-cycle entry for every
 * profile cycle. InitilizeProfile builds that tree, plus a flat cycle list grouped by cycle index
 * for display. AssignmentData parses and rounds the entered strings. Calculate derives the base
 * tolerance from the gauge's full-scale accuracy and span, runs each entry's own calculations, and
 * folds the results into extremes, display strings and two item statuses, set-point error and
 * hysteresis, which IsPass and GetIsDataCalcPass read. It expects UUTInfo to be a
 * LOOPLimitSwitchesAlarmsGaugeInfo.
 */
using Cal2.MetrologyBase;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using Cal2.Core.Services;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.Profiles;
using System.Windows.Controls;
using System.Windows.Data;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.Wpf.ModuleBase.Localization;
using System.Windows;
using Cal2.Util;
using Cal2Chart.Helper;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.TestConfiguration;


namespace Cal2.DomainModel.Calibration.TestData.Process
{
    [Serializable]
    public class Process_LOOP_LimitSwitchesAlarms_TestData : TestDataBase
    {
        /// <summary>
        /// The three view-facing fields are marked NonSerialized, so binary serialization skips
        /// them and a deserialized instance has them null until they are assigned again.
        /// </summary>
        [NonSerialized]
        private ObservableCollection<ProcessDataTabItem> _BindingProcessData;
        [NonSerialized]
        private ListCollectionView _GroupedTestDataList;
        [NonSerialized]
        private ProcessDataTabItem _SelectedCycleItem;

        /// <summary>
        /// One entry per profile calibration point, in profile order; each entry's SetPointDataList
        /// holds its per-cycle entries. InitilizeProfile replaces the whole collection, dropping
        /// any entered data.
        /// </summary>
        private ObservableCollection<LOOPLimitSwitchesAlarms_SetPointData> _SourceProcessData;
        /// <summary>
        /// 最低动作值，应该等于选择的几组数据中动作点中最小的值
        /// </summary>
        private double _MinDeadValue;
        /// <summary>
        /// Display form of _MinDeadValue, rounded to UUTDecimalDigits with the input unit appended
        /// by CalculateError; the other *Str fields below that CalculateError fills follow the same
        /// pattern.
        /// </summary>
        private string _MinDeadValueStr;
        /// <summary>
        /// 最高动作值，应该等于选择的几组数据中动作点中最大的值
        /// </summary>
        private double _MaxDeadValue;
        private string _MaxDeadValueStr;
        /// <summary>
        /// 动作死区误差
        /// </summary>
        private double _MaxDeadValueError;
        private string _MaxDeadValueErrorStr;
        /// <summary>
        /// 设定点误差
        /// </summary>
        private double _MaxSetPointError;
        /// <summary>
        /// 设定点误差
        /// </summary>
        private string _MaxReadingErrorStr;
        /// <summary>
        /// Written by CalculateTolerance as "±", the rounded tolerance and the input unit, with no
        /// space between them.
        /// </summary>
        private string _ToleranceOfBaseStr;
        /// <summary>
        /// 动作死区误差容差
        /// </summary>
        private string _ToleranceOfDeadValueStr;
        /// <summary>
        /// 动作值判定结果
        /// </summary>
        private string _DeadValueErrorStr;


        /// <summary>
        /// Set by CalculateError to true only when the reading-error string and both dead-value
        /// strings are non-empty after a calculation.
        /// </summary>
        private bool _IsAllValueCalculatedValid = false; 

        /// <summary>
        /// Starts true; CalculateError sets it false whenever the largest dead-band error is
        /// non-zero and back to true when it is exactly zero.
        /// </summary>
        private bool _IsPassedDeadValueError=true;
        private CalibrationRecordTestItemStatus _TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;//默认初始化的值为在校
        public bool IsPassedDeadValueError 
        {
            get
            {
                return _IsPassedDeadValueError;
            }
            set
            {
                SetPropertyValue(ref _IsPassedDeadValueError, value, () => this.IsPassedDeadValueError);
            }
        }
        /// <summary>
        /// Graded by CalculateError from MaxDeadValueError, or taken from the "HysteresisError"
        /// calibration item by InitialCalibrationItems.
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfHysteresisError
        {
            get
            {
                return _TestItemOfHysteresisError;
            }
            set
            {
                SetPropertyValue(ref _TestItemOfHysteresisError, value, "TestItemOfHysteresisError", true);
            }
        }
        private CalibrationRecordTestItemStatus _TestItemOfBaseError = CalibrationRecordTestItemStatus.InCalibration;//默认初始化的值为在校
        /// <summary>
        /// Reset to InCalibration by InitialCalibrationItems and graded by CalculateError by
        /// comparing MaxSetPintError with ToleranceOfBase.
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfBaseError
        {
            get
            {
                return _TestItemOfBaseError;
            }
            set
            {
                if (SetPropertyValue(ref _TestItemOfBaseError, value, "TestItemOfBaseError", true))
                {
                    if (_TestItemOfBaseError == CalibrationRecordTestItemStatus.NotCalibration)
                    {
                    }
                }
            }
        }


        /// <summary>
        /// Initialize returns at once while UUTInfo is null, so this constructor only builds the
        /// tree if UUTInfo is already set when it runs.
        /// </summary>
        public Process_LOOP_LimitSwitchesAlarms_TestData()
        {
            this.Initialize();
        }

        public Process_LOOP_LimitSwitchesAlarms_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, AccuracyGradesSetting accuracy)
            : base(uutInfo, profile, accuracy)
        {
            // Runs after the base constructor, so Initialize can use whatever that constructor
            // stored from the passed gauge info and profile.
            this.Initialize();
            LOOPLimitSwitchesAlarmsGaugeInfo gage = uutInfo as LOOPLimitSwitchesAlarmsGaugeInfo;
        }


        public ObservableCollection<ProcessDataTabItem> BindingProcessData
        {
            get
            {
                return _BindingProcessData;
            }
            set
            {
                SetPropertyValue(ref _BindingProcessData, value);
            }
        }

        /// <summary>
        /// A view over the flat per-cycle list built in InitilizeProfile, grouped by CycleIndex so
        /// all entries of one cycle appear together.
        /// </summary>
        public ListCollectionView GroupedTestDataList
        {
            get
            {
                return _GroupedTestDataList;
            }
            set
            {
                SetPropertyValue(ref _GroupedTestDataList, value);
            }
        }

        public ProcessDataTabItem SelectedCycleItem
        {
            get
            {
                return _SelectedCycleItem;
            }
            set
            {
                SetPropertyValue(ref _SelectedCycleItem, value);
            }
        }

        public ObservableCollection<LOOPLimitSwitchesAlarms_SetPointData> SourceProcessData
        {
            get
            {
                return _SourceProcessData;
            }
            set
            {
                SetPropertyValue(ref _SourceProcessData, value);
            }
        }
        /// <summary>
        /// Smallest ThisSetPointMinDeadValue across all set-point entries, set by CalculateError.
        /// </summary>
        public double MinDeadValue
        {
            get
            {
                return _MinDeadValue;
            }
            set
            {
                SetPropertyValue(ref _MinDeadValue, value);
            }
        }
        public string MinDeadValueStr
        {
            get
            {
                return _MinDeadValueStr;
            }
            set
            {
                SetPropertyValue(ref _MinDeadValueStr, value);
            }
        }
        /// <summary>
        /// Largest ThisSetPointMaxDeadValue across all set-point entries, set by CalculateError.
        /// </summary>
        public double MaxDeadValue
        {
            get
            {
                return _MaxDeadValue;
            }
            set
            {
                SetPropertyValue(ref _MaxDeadValue, value);
            }
        }
        public string MaxDeadValueStr
        {
            get
            {
                return _MaxDeadValueStr;
            }
            set
            {
                SetPropertyValue(ref _MaxDeadValueStr, value);
            }
        }

        /// <summary>
        /// Result of PressureDataCalculator.GetAbsMaxValue over each entry's ThisSetPointDeadError;
        /// any non-zero value fails the hysteresis item.
        /// </summary>
        public double MaxDeadValueError
        {
            get
            {
                return _MaxDeadValueError;
            }
            set
            {
                SetPropertyValue(ref _MaxDeadValueError, value);
            }
        }
        public string MaxDeadValueErrorStr
        {
            get
            {
                return _MaxDeadValueErrorStr;
            }
            set
            {
                SetPropertyValue(ref _MaxDeadValueErrorStr, value);
            }
        }
        /// <summary>
        /// Result of PressureDataCalculator.GetAbsMaxValue over each entry's
        /// ThisSetPointMaxValueEoor; its absolute value is compared with ToleranceOfBase to grade
        /// the base error.
        /// </summary>
        public double MaxSetPintError
        {
            get
            {
                return _MaxSetPointError;
            }
            set
            {
                SetPropertyValue(ref _MaxSetPointError, value);
            }
        }
        public string MaxReadingErrorStr
        {
            get
            {
                return _MaxReadingErrorStr;
            }
            set
            {
                SetPropertyValue(ref _MaxReadingErrorStr, value);
            }
        }
        /// <summary>
        /// 基准误差容差
        /// </summary>
        public double ToleranceOfBase
        {
            // Plain auto-property that does not go through SetPropertyValue like the others;
            // CalculateTolerance writes it and the chart points copy it.
            get;
            set;
        }

        public string ToleranceOfBaseStr
        {
            get { return _ToleranceOfBaseStr; }
            set { SetPropertyValue(ref _ToleranceOfBaseStr, value); }
        }

        public string ToleranceOfDeadValueStr
        {
            get
            {
                return _ToleranceOfDeadValueStr;
            }
            set
            {
                SetPropertyValue(ref _ToleranceOfDeadValueStr, value, () => this.ToleranceOfDeadValueStr);
            }
        }

        public string DeadValueErrorStr
        {
            get
            {
                return _DeadValueErrorStr;
            }
            set
            {
                SetPropertyValue(ref _DeadValueErrorStr, value, () => this.DeadValueErrorStr);
            }
        }

        public bool IsAllValueCalculatedValid
        {
            get
            {
                return _IsAllValueCalculatedValid;
            }
            set
            {
                SetPropertyValue(ref _IsAllValueCalculatedValid,value);
            }
        }

        /// <summary>
        /// Builds a new list on every read, always base error first and hysteresis second; IsPass
        /// checks every element.
        /// </summary>
        public List<CalibrationRecordTestItemStatus> TestItemStatusList
        {
            get
            {
                return new List<CalibrationRecordTestItemStatus> {TestItemOfBaseError,TestItemOfHysteresisError};
            }
        }


        /// <summary>
        /// Turns the entered strings of every cycle entry into numbers and rewrites the strings
        /// rounded to UUTDecimalDigits.
        /// </summary>
        public override void AssignmentData()
        {

            if (SourceProcessData != null)
            {
                foreach (var spd in SourceProcessData)
                {
                    foreach (var cycleData in spd.SetPointDataList)
                    {
                        // Both numbers are reset to NaN first, so an empty or unparseable string
                        // leaves NaN rather than the value from a previous run; for example a
                        // SetValueStr of "abc" gives SetValue NaN and the string stays as typed.
                        cycleData.SetValue = cycleData.ResetValue = Double.NaN;

                        double value = Double.NaN;
                        if (Double.TryParse(cycleData.SetValueStr, out value))
                        {
                            cycleData.SetValue = value;
                            cycleData.SetValueStr = DecimalDigitsRound.Round(cycleData.SetValueStr, UUTDecimalDigits);
                        }
                        if (Double.TryParse(cycleData.ResetValueStr, out value))
                        {
                            cycleData.ResetValue = value;
                            cycleData.ResetValueStr = DecimalDigitsRound.Round(cycleData.ResetValueStr, UUTDecimalDigits);
                        }
                        // The difference and the set-point error are only read here; their strings
                        // are refreshed only when the value is a number, so a NaN keeps whatever
                        // string was there before.
                        if (!Double.IsNaN(cycleData.SetResetDiffValue))
                        {
                            cycleData.SetResetDiffValueStr = DecimalDigitsRound.Round(cycleData.SetResetDiffValue, UUTDecimalDigits);
                        }
                        if (!Double.IsNaN(cycleData.SetPointError))
                        {
                            cycleData.SetPointErrorStr = DecimalDigitsRound.Round(cycleData.SetPointError, UUTDecimalDigits);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Clears results, derives the UUT decimal digits from the gauge resolution, then rebuilds
        /// the set-point tree from the profile.
        /// </summary>
        public override void Initialize()
        {
            if (this.UUTInfo == null)
                return;
            this.Clear();
            // UUTInfo must be a LOOPLimitSwitchesAlarmsGaugeInfo here; any other type makes gage
            // null and reading Resolution throws NullReferenceException.
            LOOPLimitSwitchesAlarmsGaugeInfo gage = this.UUTInfo as LOOPLimitSwitchesAlarmsGaugeInfo;
            this.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(gage.Resolution);
            // Reference readings carry one digit more than the device, for example 2 UUT digits
            // give 3 reference digits.
            this.ReferenceDecimalDigits = this.UUTDecimalDigits + 1;

            // Clear ran first, so the old entries are cleared before this rebuild replaces them.
            this.InitilizeProfile();
        }

        /// <summary>
        /// Resets the overall result, the failure text and every entry's test data, but leaves the
        /// two item statuses and the aggregate values and strings untouched.
        /// </summary>
        public override void Clear()
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;
            if (this.SourceProcessData != null)
            {
                foreach (var spd in this.SourceProcessData)
                    spd.ClearTestData();
            }
        }

        public override bool IsValidData()
        {
            if (!IsValidSensorData())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Order matters: the tolerance must exist before CalculateError compares errors against
        /// it. When the tolerance cannot be computed the method returns false without touching
        /// NoPassContent or TestResult.
        /// </summary>
        public override bool Calculate()
        {
            StringBuilder noPassContentStringBuilder = new StringBuilder();

            if (!CalculateTolerance())
                return false;
            CalculateError(noPassContentStringBuilder);

            NoPassContent = noPassContentStringBuilder.ToString();

            TestResult = IsPass();
            // Returns true only for an overall Pass; UnPass and every other status give false.
            return TestResult == CalibrationRecordTestItemStatus.Pass;
        }

        /// <summary>
        /// NotCalibration counts as passing but InCalibration does not, so a hysteresis item still
        /// InCalibration makes the result UnPass even when the base error passed.
        /// </summary>
        public override CalibrationRecordTestItemStatus IsPass()
        {
            if (TestItemStatusList.All(b => (b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration)))
            {
                return CalibrationRecordTestItemStatus.Pass;
            }
            else
            {
                return CalibrationRecordTestItemStatus.UnPass;
            }
        }

        public override string GetNoPassItem()
        {
            return NoPassContent;
        }

        /// <summary>
        /// Points every set-point entry and every cycle entry back at this instance.
        /// InitilizeProfile sets these links when it builds the tree; this restores them for a tree
        /// assigned some other way.
        /// </summary>
        public override void DataMapping()
        {
            if (this.SourceProcessData != null)
            {
                foreach (var pd in this.SourceProcessData)
                {
                    pd.TestData = this;
                    foreach (var childPD in pd.SetPointDataList)
                        childPD.TestData = this;
                }
            }
        }

        /// <summary>
        /// This type has no per-point tolerance; the value is always NaN and grading goes through
        /// Calculate over the whole record.
        /// </summary>
        public override double GetSingleSetPointTolerance(SetPointDataBase spData)
        {
            return double.NaN;
        }

        public override void InitialSingleSetPoint(SetPointDataBase spData)
        {
        }

        /// <summary>
        /// Accepts any single point; validation of entered values happens in IsValidSensorData
        /// across all cycles.
        /// </summary>
        public override bool ValidSingleSetPoint(SetPointDataBase spData)
        {
            return true;
        }

        /// <summary>
        /// Reports success without computing; per-point results come from each entry's own
        /// Calculate, called from CalculateError.
        /// </summary>
        public override bool CalculateSingleSetPoint(SetPointDataBase spData)
        {
            return true;
        }

        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            // Passes isNew as false, so a hysteresis status already graded Pass or UnPass is kept
            // when the setting says InCalibration.
            InitialCalibrationItems(false, calItemsSetting);
        }

        /// <summary>
        /// Builds points × cycles cycle entries: with 3 points and 2 cycles it makes 3 set-point
        /// entries and 6 cycle entries. The flat list comes out ordered point 1 cycle 1, point 1
        /// cycle 2, point 2 cycle 1 and so on, and grouping by CycleIndex then gives 2 groups of 3.
        /// </summary>
        public override void InitilizeProfile(bool isInitilizeRefValue)
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;

            this.SourceProcessData = new ObservableCollection<LOOPLimitSwitchesAlarms_SetPointData>();
            ObservableCollection<LOOPLimitSwitchesAlarms_SingleCyclePointData> cycleList = new ObservableCollection<LOOPLimitSwitchesAlarms_SingleCyclePointData>();

            if (this.Profile != null && this.Profile.Points != null)
            {
                for (int i = 0; i < this.Profile.Points.Count; i++)
                {
                    LOOPLimitSwitchesAlarms_SetPointData pd = new LOOPLimitSwitchesAlarms_SetPointData(this);//增加this备注，方便测试数据的二次编辑
                    for (int j = 0; j < this.Profile.Cycles; j++)
                    {
                        LOOPLimitSwitchesAlarms_SingleCyclePointData childPD = new LOOPLimitSwitchesAlarms_SingleCyclePointData();
                        childPD.TestData = this;
                        // CycleIndex and SequenceNumber are both 1-based; SequenceNumber is the
                        // point's position in the profile.
                        childPD.CycleIndex = j + 1;
                        childPD.SequenceNumber = i + 1;
                        childPD.SetPoint = this.Profile.Points[i].SetPoint;
                        childPD.CalibrationPoint = this.Profile.Points[i];
                        pd.SetPointDataList.Add(childPD);
                        cycleList.Add(childPD);
                    }
                    pd.SetPoint = this.Profile.Points[i].SetPoint;
                    pd.CalibrationPoint = this.Profile.Points[i];
                    // Every profile point must be a Pro_SwitchCalibrationPointInfo; for any other
                    // type the cast yields null and reading DeadBandMin throws
                    // NullReferenceException.
                    pd.MinSwitchingValue = (this.Profile.Points[i] as Pro_SwitchCalibrationPointInfo).DeadBandMin;
                    pd.MaxSwitchingValue = (this.Profile.Points[i] as Pro_SwitchCalibrationPointInfo).DeadBandMax;
                    pd.Type = (this.Profile.Points[i] as Pro_SwitchCalibrationPointInfo).Type;
                    SourceProcessData.Add(pd);
                }
                // 数据量程精度位数和四舍五入
                this.Profile.RoundSetPoint(this.SourceProcessData.Select(t => t.CalibrationPoint));
                SequencingService.SetCollectionSequence(SourceProcessData);
            }

            // Runs even when the profile or its points are null, giving a grouped view over an
            // empty list.
            GroupedTestDataList = TestDataBase.CreateGroupedTestDataList(cycleList, "CycleIndex");
        }

        /// <summary>
        /// Prefills entered strings for every set-point entry so an operator can edit instead of
        /// typing each cycle. Cycle 1 is completed first, then cycles 2 and 3 copy cycle 1's
        /// strings.
        /// </summary>
        public void PaddingTestData()
        {
            if (SourceProcessData == null)
                return;
            foreach (var pd in SourceProcessData)
            {
                LOOPLimitSwitchesAlarms_SetPointData pData = pd;
                if (pData.DataCycle1 != null)
                {
                    LOOPLimitSwitchesAlarms_SingleCyclePointData data1 = pData.DataCycle1;
                    if (!String.IsNullOrEmpty(data1.SetValueStr))
                    {
                        //第一循环
                        //先判断设定点值是否有数据，如果有数据，则将设定点值作为复位点填入数据，如果没有数据（没动作），则判断复位点是否有数据，
                        //如果有则将复位点的值填入设定点作为数据，如果都没有数据，则将额定设定点作为第一循环的数据
                        data1.ResetValueStr = data1.SetValueStr;
                    }
                    else
                    {
                        if (!String.IsNullOrEmpty(data1.ResetValueStr))
                        {
                            if (String.IsNullOrEmpty(data1.SetValueStr))
                            {
                                data1.SetValueStr = data1.ResetValueStr;
                            }
                        }
                        else
                        {
                            // Neither value was entered, so both take the nominal set point
                            // rounded to the UUT digits.
                            data1.ResetValueStr = data1.SetValueStr = Cal2.Util.DecimalDigitsRound.Round(pData.SetPoint.ToString(), UUTDecimalDigits);
                        }
                    }
                }
                if (pData.DataCycle2 != null)
                {
                    //第一循环
                    LOOPLimitSwitchesAlarms_SingleCyclePointData data1 = pData.DataCycle1;
                    //第二循环
                    LOOPLimitSwitchesAlarms_SingleCyclePointData data2 = pData.DataCycle2;
                    // After the cycle 1 block both of its strings are normally filled, so this
                    // copy overwrites anything already typed into cycle 2; for example cycle 1 set
                    // "5.00" with reset empty gives "5.00" for both values in cycles 1, 2 and 3.
                    if (!String.IsNullOrEmpty(data1.SetValueStr))
                    {
                        //如果第一循环设定点有数据，则第二循环设定点给其赋值
                        data2.SetValueStr = data1.SetValueStr;
                    }
                    if (!String.IsNullOrEmpty(data1.ResetValueStr))
                    {
                        //如果第一循环复位点有数据，则第二循环复位点给其赋值
                        data2.ResetValueStr = data1.ResetValueStr;
                    }

                }
                if (pData.DataCycle3 != null)
                {
                    LOOPLimitSwitchesAlarms_SingleCyclePointData data1 = pData.DataCycle1;
                    LOOPLimitSwitchesAlarms_SingleCyclePointData data3 = pData.DataCycle3;
                    if (!String.IsNullOrEmpty(data1.SetValueStr))
                    {
                        data3.SetValueStr = data1.SetValueStr;
                    }
                    if (!String.IsNullOrEmpty(data1.ResetValueStr))
                    {
                        data3.ResetValueStr = data1.ResetValueStr;
                    }
                }
            }
        }

        /// <summary>
        /// Makes one chart point per set-point entry from cycle 1 alone, skipping entries whose
        /// cycle-1 SetPointError is NaN; a null or empty record gives an empty collection.
        /// </summary>
        public static ObservableCollection<ChartPoint> GetChartPointList(Process_LOOP_LimitSwitchesAlarms_TestData testData)
        {
            ObservableCollection<ChartPoint> chartPointList = new ObservableCollection<ChartPoint>();
            if (testData != null && testData.SourceProcessData != null && testData.SourceProcessData.Count > 0)
            {
                for (int i = 0; i < testData.SourceProcessData.Count; i++)
                {
                    if (testData.SourceProcessData[i].SetPointDataList != null && testData.SourceProcessData[i].SetPointDataList.Count > 0)
                    {
                        LOOPLimitSwitchesAlarms_SingleCyclePointData source = testData.SourceProcessData[i].DataCycle1;
                        if (source != null)
                            if (!Double.IsNaN(source.SetPointError))
                            {

                                ChartPoint pt = new ChartPoint();
                                pt.SetPoint = source.SetPoint;
                                pt.Error = source.SetPointError;
                                // Every point carries the same band, the record-wide
                                // ToleranceOfBase, and all are drawn on the up stroke.
                                pt.Tolerance = testData.ToleranceOfBase;
                                pt.DecimalDigits = testData.UUTDecimalDigits;
                                pt.Stroke = Stroke.Up;
                                chartPointList.Add(pt);
                            }
                    }
                }
            }
            return chartPointList;
        }
        public int GetDecimalDigitsByLengthAndRange()
        {
            // Returns 2 whatever the data or gauge range.
            return 2;
        }
        /// <summary>
        /// Derives the allowed set-point error as a percentage of the input span and formats it for
        /// display; returns false only when UUTInfo is not the expected gauge type.
        /// </summary>
        public bool CalculateTolerance()
        {
            LOOPLimitSwitchesAlarmsGaugeInfo gageInfo = this.UUTInfo as LOOPLimitSwitchesAlarmsGaugeInfo;

            if (gageInfo == null)
                return false;

            // Worked example: accuracy 0.5 over an input range of 4 to 20 gives 0.5 × 16 / 100 =
            // 0.08. Math.Abs makes a range entered high to low give the same result.
            this.ToleranceOfBase = gageInfo.FullScaleAccuracy * Math.Abs(gageInfo.InputUpValue - gageInfo.InputDownValue) / 100.0;

            ToleranceOfBaseStr = String.Format("±{0}{1}", Cal2.Util.DecimalDigitsRound.Round(this.ToleranceOfBase, this.UUTDecimalDigits), gageInfo.InputUnitStr);
            return true;
        }


        public void CalculateError(StringBuilder NoPassContentStringBuilder)
        {
            // Invalid cycle data stops all error work, leaving the strings from the previous run
            // in place; items graded Pass before go back to InCalibration so they do not grade Pass.
            if (!IsValidSensorData())
            {
                if (TestItemOfBaseError == CalibrationRecordTestItemStatus.Pass)
                    TestItemOfBaseError = CalibrationRecordTestItemStatus.InCalibration;
                if (TestItemOfHysteresisError == CalibrationRecordTestItemStatus.Pass)
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                return;
            }

            // Not checked for null here; Calculate only reaches this after CalculateTolerance has
            // confirmed the type.
            LOOPLimitSwitchesAlarmsGaugeInfo gageInfo = this.UUTInfo as LOOPLimitSwitchesAlarmsGaugeInfo;
            var maxOfReadingErrorPerTest = new List<double>();
            //计算死区
            foreach (var SPdata in this.SourceProcessData)
            {
                // Each entry computes its own values first; the aggregates below read
                // ThisSetPointMaxValueEoor, ThisSetPointMaxDeadValue, ThisSetPointMinDeadValue and
                // ThisSetPointDeadError from these calls.
                SPdata.Calculate();
                SPdata.GetThisSetPintMaxValueError(this.UUTDecimalDigits);
                SPdata.GetThisSetPintMaxDeadValue(this.UUTDecimalDigits);
                SPdata.GetThisSetPintMinDeadValue(this.UUTDecimalDigits);
                // The per-entry pass check uses ToleranceOfBase, so CalculateTolerance must have
                // run before this.
                SPdata.GetThisSetPointIsPassed(ToleranceOfBase);
            }

            //计算设定点误差
            this.MaxSetPintError = PressureDataCalculator.GetAbsMaxValue(this.SourceProcessData.Select(t => t.ThisSetPointMaxValueEoor).ToList());
            this.MaxReadingErrorStr = String.Format("{0}{1}", Cal2.Util.DecimalDigitsRound.Round(MaxSetPintError, this.UUTDecimalDigits), gageInfo.InputUnitStr);
            //计算最高动作点
            this.MaxDeadValue = this.SourceProcessData.Max(t => t.ThisSetPointMaxDeadValue);
            this.MaxDeadValueStr = String.Format("{0}{1}", Cal2.Util.DecimalDigitsRound.Round(this.MaxDeadValue, this.UUTDecimalDigits), gageInfo.InputUnitStr);
            //计算最低动作点
            this.MinDeadValue = this.SourceProcessData.Min(t => t.ThisSetPointMinDeadValue);
            this.MinDeadValueStr = String.Format("{0}{1}", Cal2.Util.DecimalDigitsRound.Round(this.MinDeadValue, this.UUTDecimalDigits), gageInfo.InputUnitStr);

            this.MaxDeadValueError = PressureDataCalculator.GetAbsMaxValue(this.SourceProcessData.Select(t => t.ThisSetPointDeadError).ToList());
            this.MaxDeadValueErrorStr = String.Format("{0}{1}", Cal2.Util.DecimalDigitsRound.Round(this.MaxDeadValueError, this.UUTDecimalDigits), gageInfo.InputUnitStr);

            if (!String.IsNullOrEmpty(MaxReadingErrorStr) && !String.IsNullOrEmpty(MaxDeadValueStr) && !String.IsNullOrEmpty(MinDeadValueStr))
            {
                IsAllValueCalculatedValid = true;

            }else
            {
                IsAllValueCalculatedValid = false;
            }

            //设定点误差判定
            if (Math.Abs(MaxSetPintError) > ToleranceOfBase)
            {
                TestItemOfBaseError = CalibrationRecordTestItemStatus.UnPass;
            }
            else
            {
                TestItemOfBaseError = CalibrationRecordTestItemStatus.Pass;
            }
            //死区判定
            if (Math.Abs(MaxDeadValueError) > 0)
            {
                // Any non-zero dead-band error, of either sign, fails the hysteresis item; only
                // exactly zero passes.
                IsPassedDeadValueError = false;
                TestItemOfHysteresisError = CalibrationRecordTestItemStatus.UnPass;
                // Looks for the entry whose dead error equals the maximum exactly; if none
                // matches, both strings below keep their earlier content.
                var data = this.SourceProcessData.Where(t => t.ThisSetPointDeadError == MaxDeadValueError).FirstOrDefault();
                if(data!=null)
                {
                    // The localized message gets the lowest and highest dead values, and an empty
                    // string for its third placeholder.
                    DeadValueErrorStr=string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRONEW_DEADVALUE_UNQUALIFIED"), MinDeadValueStr, MaxDeadValueStr, "");
                    ToleranceOfDeadValueStr=string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_PRONEW_DEADVALUE_TOLERANCE"), data.MinSwitchingValueStr, data.MaxSwitchingValueStr, gageInfo.InputUnitStr);
                }
            }
            else
            {
                IsPassedDeadValueError = true;
                TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Pass;
            }
        }

        /// <summary>
        /// Returns false at once for a null or empty collection or for any entry without cycle
        /// entries. Otherwise it checks every cycle entry without stopping early and returns false
        /// if any of them fails its own ValidData.
        /// </summary>
        public bool IsValidSensorData()
        {
            bool isValid = true;

            if (this.SourceProcessData == null || this.SourceProcessData.Count == 0)
                return false;
            foreach (var spd in this.SourceProcessData)
            {
                if (spd.SetPointDataList == null || spd.SetPointDataList.Count == 0)
                    return false;
                foreach (var cycleData in spd.SetPointDataList)
                    if (!cycleData.ValidData())
                    {
                        isValid = false;
                    }
            }
            return isValid;
        }

        /// <summary>
        /// The base error is always reset to InCalibration. The hysteresis status follows the
        /// "HysteresisError" item: when that item's selected status is InCalibration, an existing
        /// Pass or UnPass is kept unless isNew; any other selected status is copied over. With no
        /// matching item the hysteresis status stays unchanged.
        /// </summary>
        public void InitialCalibrationItems(bool isNew, ObservableCollection<CalibrationItem> calItemsSetting)
        {
            CalibrationRecordTestItemStatus testItemStatus = CalibrationRecordTestItemStatus.Unknown;
            CalibrationItem calibrationItem = null;

            PressureSensorInfo pressureSensorInfo = this.UUTInfo as PressureSensorInfo;

            TestItemOfBaseError = CalibrationRecordTestItemStatus.InCalibration;

            calibrationItem = calItemsSetting.Where(t => t.Code == "HysteresisError").FirstOrDefault();
            if (calibrationItem != null)
            {
                if (calibrationItem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    if (isNew || (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Pass && TestItemOfHysteresisError != CalibrationRecordTestItemStatus.UnPass))
                        TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                }
                else
                {
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Parse(calibrationItem.SelectedStatus.StatusID);
                }
            }
        }

        public override bool GetIsDataCalcPass()
        {

            // Unlike IsPass, InCalibration also counts here, so this is false only when an item is
            // UnPass or holds another status such as Unknown; for example base Pass with
            // hysteresis InCalibration gives true.
            bool isPass = new List<CalibrationRecordTestItemStatus>() { this.TestItemOfBaseError, this.TestItemOfHysteresisError }.All(b => ((b == CalibrationRecordTestItemStatus.Pass) ||
                (b == CalibrationRecordTestItemStatus.NotCalibration) ||(b==CalibrationRecordTestItemStatus.InCalibration)));

            return isPass;
        }
    }
}
