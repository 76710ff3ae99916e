/*
 * Holds calibration data for a thermocouple switch gauge: it builds one set-point entry per
 * profile point, with one row per cycle. It parses and rounds the entered set and reset values,
 * works out the base tolerance from full-scale accuracy and range, and grades the base-error item
 * from the largest set-point error. The constructor with UUT info calls Initialize, which clears
 * the data, derives decimal digits from the gauge resolution and builds the rows from the profile.
 * Calculate then runs CalculateTolerance before CalculateError, because grading reads
 * ToleranceOfBase, and finally combines both test-item statuses through IsPass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.Core.Services;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.Util;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using System.Collections.ObjectModel;
using Cal2.Wpf.Helpers;
using Selbera.ExpressionCal;
using System.Windows.Data;
using Cal2.Device.Base;
using Cal2.Device.Interfaces;
using Cal2.Core;
using Cal2Chart.Helper;

namespace Cal2.DomainModel.Calibration.TestData.Process
{
    /// <summary>
    /// 热电偶开关校验数据
    /// </summary>
    [Serializable]
    public class Process_TC_Switches_TestData : TestDataBase
    {
        #region fields

        /// <summary>
        /// Fields marked NonSerialized are left out of binary serialization, so after
        /// deserialization they stay null until something assigns them again.
        /// </summary>
        [NonSerialized]
        private ObservableCollection<ProcessDataTabItem> _BindingProcessData; //增加该项，使得数据类型可变（1024）

        [NonSerialized]
        private ListCollectionView _GroupedTestDataList;
        [NonSerialized]
        private ProcessDataTabItem _SelectedCycleItem;

        /// <summary>
        /// This collection is serialized. It has one entry per profile point, and each entry holds
        /// one row per cycle.
        /// </summary>
        private ObservableCollection<TCSwitches_SetPointData> _SourceProcessData;

        private double _MinDeadValue;
        private String _MinDeadValueStr;
        private double _MaxDeadValue;
        private String _MaxDeadValueStr;
        private double _MaxSetPointError = 0;
        private String _MaxReadingErrorStr;
        private String _ToleranceOfBaseStr;
        private bool _IsAllValueCalculatedValid = false;

        /// <summary>
        /// Hysteresis starts as NotCalibration, which IsPass and GetIsDataCalcPass both count as
        /// passing. Base error starts as InCalibration, which IsPass counts as failing until it has
        /// been graded.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfHysteresisError = CalibrationRecordTestItemStatus.NotCalibration;
        private CalibrationRecordTestItemStatus _TestItemOfBaseError = CalibrationRecordTestItemStatus.InCalibration;

        #endregion
        
        #region constructors

        /// <summary>
        /// Initialize returns at once when UUTInfo is null, so this constructor builds no rows in
        /// that case.
        /// </summary>
        public Process_TC_Switches_TestData()
        {
            Initialize();
        }

        public Process_TC_Switches_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, AccuracyGradesSetting accuracy)
            : base(uutInfo, profile, accuracy)
        {
            // Runs after the base constructor, so it sees whatever UUT info and profile the base
            // stored.
            Initialize();
            var isc = uutInfo as TCSwitchesGaugeInfo;
        }

        #endregion

        #region properties

        /// <summary>
        /// 数据项目集合（1024）
        /// </summary>
        public ObservableCollection<ProcessDataTabItem> BindingProcessData
        {
            get { return _BindingProcessData; }

            set
            {
                SetPropertyValue(ref _BindingProcessData, value, "BindingProcessData");
            }
        }

        public ListCollectionView GroupedTestDataList
        {
            get { return _GroupedTestDataList; }
            set
            {
                SetPropertyValue(ref _GroupedTestDataList, value, "GroupedTestDataList");
            }
        }

        public ProcessDataTabItem SelectedCycleItem
        {
            get { return _SelectedCycleItem; }
            set { SetPropertyValue(ref _SelectedCycleItem, value, "SelectedCycleItem"); }
        }
        /// <summary>
        /// SourceProcessData
        /// </summary>
        public ObservableCollection<TCSwitches_SetPointData> SourceProcessData
        {
            get { return _SourceProcessData; }
            set
            {
                SetPropertyValue(ref _SourceProcessData, value, "SourceProcessData");
            }
        }
        
        /// <summary>
        /// 最小回差所在设定点的回差值
        /// </summary>
        public double MinDeadValue
        {
            get { return _MinDeadValue; }
            set { SetPropertyValue(ref _MinDeadValue, value, "MinDeadValue"); }
        }

        public String MinDeadValueStr
        {
            get { return this._MinDeadValueStr; }
            set { SetPropertyValue(ref this._MinDeadValueStr, value, "MinDeadValueStr"); }
        }

        /// <summary>
        /// 最大回差所在设定点的回差值
        /// </summary>
        public double MaxDeadValue
        {
            get { return _MaxDeadValue; }
            set { SetPropertyValue(ref _MaxDeadValue, value, "MaxDeadValue"); }
        }

        public String MaxDeadValueStr
        {
            get { return this._MaxDeadValueStr; }
            set { SetPropertyValue(ref this._MaxDeadValueStr, value, "MaxDeadValueStr"); }
        }
        
        /// <summary>
        /// 最大设定点点误差
        /// </summary>
        public double MaxSetPintError
        {
            get { return _MaxSetPointError; }
            set { SetPropertyValue(ref _MaxSetPointError, value, "MaxSetPintError"); }
        }

        public String MaxReadingErrorStr
        {
            get { return this._MaxReadingErrorStr; }
            set { SetPropertyValue(ref this._MaxReadingErrorStr, value, "MaxReadingErrorStr"); }
        }

        /// <summary>
        /// 基本误差，允许误差
        /// </summary>
        public double ToleranceOfBase { get; set; }

        public String ToleranceOfBaseStr
        {
            get { return _ToleranceOfBaseStr; }
            set { SetPropertyValue(ref _ToleranceOfBaseStr, value, "ToleranceOfBaseStr"); }
        }

        public bool IsAllValueCalculatedValid
        {
            get { return _IsAllValueCalculatedValid; }
            set { SetPropertyValue(ref _IsAllValueCalculatedValid, value, "IsAllValueCalculatedValid"); }
        }

        
        public List<CalibrationRecordTestItemStatus> TestItemStatusList
        {
            get
            {
                // A new list is built on every read, always in the order base error then
                // hysteresis; IsPass evaluates exactly these two statuses.
                var statusList = new List<CalibrationRecordTestItemStatus> { 
                    TestItemOfBaseError,
                TestItemOfHysteresisError
                };

                return statusList;
            }
        }

        public CalibrationRecordTestItemStatus TestItemOfHysteresisError
        {
            get { return _TestItemOfHysteresisError; }
            set
            {
                SetPropertyValue(ref _TestItemOfHysteresisError, value, "TestItemOfHysteresisError", true);
            }
        }
        /// <summary>
        /// （基本误差,Test ）试验项目结果值
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfBaseError
        {
            get { return _TestItemOfBaseError; }
            set
            {
                if (SetPropertyValue(ref _TestItemOfBaseError, value, "TestItemOfBaseError", true))
                {
                    if (_TestItemOfBaseError == CalibrationRecordTestItemStatus.NotCalibration)
                        return;
                }
            }
        } 
        #endregion


        #region methods

        /// <summary>
        /// 对输入的设定值和返回值实行转化
        /// </summary>
        public override void AssignmentData()
        {
            // Walks every cycle row of every set point, turning the entered strings into numbers
            // and rounded display strings; with no data there is nothing to do.
            if (SourceProcessData == null)
                return;

            //正行程、反行行程数据
            foreach (var setpointData in SourceProcessData)
            {
                foreach (TCSwitches_SingleCyclePointData cpData in setpointData.SetPointDataList)
                {
                    // Both numbers are reset to NaN first, so a string that no longer parses
                    // cannot keep an old value.
                    cpData.SetValue = cpData.ResetValue = double.NaN;

                    //--设定点和设定值
                    double tempValue = double.NaN;
                    //--设定点
                    if (double.TryParse(cpData.SetValueStr, out tempValue))
                    {
                        // The display string is rounded to ReferenceDecimalDigits (two places when
                        // the gauge has one), while the numeric value keeps the unrounded parse
                        // result.
                        cpData.SetValueStr = DecimalDigitsRound.Round(cpData.SetValueStr, ReferenceDecimalDigits);
                        cpData.SetValue = tempValue;
                    }

                    //--返回值
                    if (double.TryParse(cpData.ResetValueStr, out tempValue))
                    {
                        cpData.ResetValueStr = DecimalDigitsRound.Round(cpData.ResetValueStr, ReferenceDecimalDigits);
                        cpData.ResetValue = tempValue;
                    }

                    //--设定值-返回值差
                    if (!double.IsNaN(cpData.SetResetDiffValue))
                    {
                        // The difference and the error are read from the row and only formatted
                        // when they are not NaN, so a row missing either entry keeps its previous
                        // strings.
                        cpData.SetResetDiffValueStr = DecimalDigitsRound.Round(cpData.SetResetDiffValue, ReferenceDecimalDigits);
                    }

                    //--设定点误差
                    if (!double.IsNaN(cpData.SetPointError))
                    {
                        // The error is shown at the gauge's own digits, one fewer than the
                        // reference digits used for set and reset values.
                        cpData.SetPointErrorStr = DecimalDigitsRound.Round(cpData.SetPointError, UUTDecimalDigits);
                    }

                    //--满量程
                    double tempRange = Math.Abs((UUTInfo as TCSwitchesGaugeInfo).UpValue - (UUTInfo as TCSwitchesGaugeInfo).DownValue);

                }
            }
        }

        /// <summary>
        /// 初始化校准数据
        /// </summary> 
        public override void Initialize()
        {
            // Without UUT info there is no resolution to derive digits from, so nothing is cleared
            // or rebuilt.
            if (UUTInfo == null)
                return;

            Clear();

            var er1 = UUTInfo as TCSwitchesGaugeInfo;
            //设置小数点位数              
            this.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(er1.Resolution);
            //标准表为UUT+1               
            this.ReferenceDecimalDigits = this.UUTDecimalDigits + 1;
           
            InitilizeProfile();
        }

        /// <summary>
        /// 清空校准数据
        /// </summary>
        public override void Clear()
        {
            // Resets only the overall result and failure text plus each set point's test data; the
            // two test-item statuses are not touched.
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;

            if (SourceProcessData != null)
            {
                foreach (var spd in SourceProcessData)
                    spd.ClearTestData();
            }
        }

        public override bool IsValidData()
        {
            // Validity here means exactly what IsValidSensorData reports: every cycle row of every
            // set point holds valid data.
            if (!IsValidSensorData())
                return false;
            else
                return true;
        }

        /// <summary>
        /// 复位计算
        /// </summary>
        public override bool Calculate()
        {
            StringBuilder NoPassContentStringBuilder = new StringBuilder();
            // When the UUT info is not a thermocouple switch gauge, the method returns false
            // before NoPassContent or TestResult are written.
            if (!CalculateTolerance()) return false;
            CalculateError(NoPassContentStringBuilder);
            // NoPassContent becomes whatever CalculateError appended to the builder.
            NoPassContent = NoPassContentStringBuilder.ToString();
            TestResult = IsPass();
            return TestResult == CalibrationRecordTestItemStatus.Pass;
        }

        public override CalibrationRecordTestItemStatus IsPass()
        {
            // An item passes when it is Pass or NotCalibration. For example, base Pass with
            // hysteresis NotCalibration gives Pass, while base InCalibration gives UnPass.
            bool b = TestItemStatusList.All(d => d == CalibrationRecordTestItemStatus.Pass || d == CalibrationRecordTestItemStatus.NotCalibration);

            return b ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
        }

        public override string GetNoPassItem()
        {
            return NoPassContent;
        }

        public override void DataMapping()
        {
            // Points every set-point entry and every cycle row back to this instance, so they can
            // reach its tolerance and digit settings; it must be called again whenever
            // SourceProcessData is replaced from outside.
            if (this.SourceProcessData != null)
            {
                foreach (var set in this.SourceProcessData)
                {
                    set.TestData = this;
                    foreach (var cpd in set.SetPointDataList)
                        cpd.TestData = this;
                }
            }
        }

        public override double GetSingleSetPointTolerance(SetPointDataBase spData)
        {
            // The per-point hooks do nothing here: no per-point tolerance (NaN), every point is
            // valid and every point calculates; all grading happens in CalculateError.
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

        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            // Delegates with isNew false, so hysteresis results already graded Pass or UnPass are
            // kept.
            InitialCalibrationItems(false, calItemsSetting);
        }

        /// <summary>
        /// 初始化标定点信息
        /// 标定点信息从Profile中获取
        /// </summary>
        public override void InitilizeProfile(bool isInitilizeRefValue)
        {
            // Replaces all existing rows. With 3 profile points and 2 cycles it creates 3
            // set-point entries of 2 rows each, and alldata holds all 6 rows.
            TestResult = CalibrationRecordTestItemStatus.InCalibration;

            SourceProcessData =
            new ObservableCollection<TCSwitches_SetPointData>();

            var alldata = new ObservableCollection<TCSwitches_SingleCyclePointData>();

            if (Profile != null && Profile.Points != null)
            {
                for (int i = 0; i < Profile.Points.Count; i++)
                {
                    TCSwitches_SetPointData setpointdata = new TCSwitches_SetPointData(this);

                    for (int j = 0; j < Profile.Cycles; j++)
                    {
                        TCSwitches_SingleCyclePointData scd = new TCSwitches_SingleCyclePointData();

                        scd.TestData = this;

                        // CycleIndex and SequenceNumber are 1-based: the cycle number and the
                        // point's position in the profile.
                        scd.CycleIndex = (j + 1);
                        scd.SequenceNumber = (i + 1);
                        scd.SetPoint = Profile.Points[i].SetPoint;
                        scd.CalibrationPoint = Profile.Points[i];
                        setpointdata.SetPointDataList.Add(scd);
                        alldata.Add(scd);
                    }
                    setpointdata.SetPoint = Profile.Points[i].SetPoint;
                    setpointdata.CalibrationPoint = Profile.Points[i];
                    SourceProcessData.Add(setpointdata);
                }
                // Rounding runs on the calibration points after all entries exist, and sequencing
                // then numbers the set-point collection.
                Profile.RoundSetPoint(SourceProcessData.Select(t => t.CalibrationPoint));

                SequencingService.SetCollectionSequence(this.SourceProcessData);
            }
            // The view groups every row by CycleIndex. It is built even without a profile, in
            // which case it wraps an empty collection.
            GroupedTestDataList = TestDataBase.CreateGroupedTestDataList(alldata, "CycleIndex");
        }
        #endregion






        public int GetDecimalDigitsByLengthAndRange()
        {
            // Always returns 2, whatever the gauge or range.
            return 2;
        }

        public bool CalculateTolerance()
        {
            var uut = UUTInfo as TCSwitchesGaugeInfo;
            if (uut == null) return false;
            // Tolerance is the full-scale accuracy percentage times the span. For example, 1.5
            // with a range of 0 to 400 gives 1.5 × 400 / 100 = 6, shown as "±" followed by the
            // value rounded to 3 digits; Abs makes swapped limits give the same result.
            ToleranceOfBase = uut.FullScaleAccuracy * Math.Abs(uut.UpValue - uut.DownValue) / 100.00;
            ToleranceOfBaseStr = string.Format("±{0}", DecimalDigitsRound.Round(ToleranceOfBase, 3));

            return true;
        }


        public void CalculateError(StringBuilder NoPassContentStringBuilder)
        {
            // Calculation runs only when every cycle of every set point holds valid data;
            // otherwise the summary values are left unchanged and items graded Pass go back to
            // InCalibration.
            if (!IsValidSensorData())
            {
                if (TestItemOfBaseError == CalibrationRecordTestItemStatus.Pass)
                    TestItemOfBaseError = CalibrationRecordTestItemStatus.InCalibration;
                if (TestItemOfHysteresisError == CalibrationRecordTestItemStatus.Pass)
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                return;
            }

            // Set-point errors are compared against ToleranceOfBase, so CalculateTolerance must
            // run before this method.
            var uut = UUTInfo as TCSwitchesGaugeInfo;
            List<double> lst_temp = new List<double>();
            foreach (var stData in this.SourceProcessData)
            {
                // Each set point must calculate its own values first, because the max-error,
                // dead-value and pass checks read those results; all of them round at the UUT
                // digits.
                stData.Calculate();

                stData.GetThisSetPintMaxValueError(UUTDecimalDigits);
                stData.GetThisSetPintMaxDeadValue(UUTDecimalDigits);
                stData.GetThisSetPintMinDeadValue(UUTDecimalDigits);

                stData.GetThisSetPointIsPassed(ToleranceOfBase);
            }
            // Keeps the signed extreme with the larger magnitude. For example, max 0.4 and min
            // -0.7 give -0.7; on equal magnitudes the minimum is chosen.
            double max = this.SourceProcessData.Max(t => t.ThisSetPointMaxValueEoor);
            double min = this.SourceProcessData.Min(t => t.ThisSetPointMaxValueEoor);
            if (Math.Abs(max) > Math.Abs(min))
            {
                MaxSetPintError = max;
            }
            else
            {
                MaxSetPintError = min;
            }

            MaxReadingErrorStr = DecimalDigitsRound.Round(MaxSetPintError, UUTDecimalDigits);


            // The largest and smallest dead values are taken across all set points, each from that
            // point's own maximum and minimum.
            MaxDeadValue = this.SourceProcessData.Max(t => t.ThisSetPointMaxDeadValue);
            MaxDeadValueStr = DecimalDigitsRound.Round(MaxDeadValue, UUTDecimalDigits);


            MinDeadValue = this.SourceProcessData.Min(t => t.ThisSetPointMinDeadValue);
            MinDeadValueStr = DecimalDigitsRound.Round(MinDeadValue, UUTDecimalDigits);

            // The flag is true only when all three rounded strings came back non-empty.
            if (!string.IsNullOrEmpty(MaxReadingErrorStr)
              && !string.IsNullOrEmpty(MaxDeadValueStr)
              && !string.IsNullOrEmpty(MinDeadValueStr))
            {
                IsAllValueCalculatedValid = true;
            }
            else
            {
                IsAllValueCalculatedValid = false;
            }

            //根据检定数据判断试验项目结果BaseError（基本误差，允许误差）
            {
                // NotCalibration is left as it is. An error beyond the tolerance gives UnPass.
                // Within tolerance the item becomes Pass only if every set point passed; otherwise
                // it keeps its current status. For example, tolerance 6 with a largest error of
                // -0.7 is within tolerance.
                if (TestItemOfBaseError != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    if (Math.Abs(MaxSetPintError) > ToleranceOfBase)
                    {
                        TestItemOfBaseError = CalibrationRecordTestItemStatus.UnPass;
                    }
                    else
                    {
                        if (this.SourceProcessData.Where(t => t.Passed == false).ToList().Count <= 0)
                            TestItemOfBaseError = CalibrationRecordTestItemStatus.Pass;
                    }
                }
            }
        }

        /// <summary>
        /// 判断温差计是否能够进行数据计算
        /// </summary>
        /// <returns></returns>
        public bool IsValidSensorData()
        {
            // Returns false at once for no set points, or for any set point with no rows. An
            // invalid row only clears the result, so every row is still checked.
            bool result = true;

            if (SourceProcessData == null || SourceProcessData.Count == 0)
                return false;
            foreach (var sd in SourceProcessData)
            {
                if (sd.SetPointDataList == null || sd.SetPointDataList.Count == 0)
                    return false;

                foreach (var scpd in sd.SetPointDataList)
                    if (!scpd.ValidData())
                    {
                        result = false;
                    }

            }
            return result;
        }

        public void InitialCalibrationItems(bool isNew, ObservableCollection<CalibrationItem> calItemsSetting)
        {
            // The base-error item is always reset to InCalibration. Hysteresis is only changed
            // when the settings contain an item with code "HysteresisError"; otherwise it keeps
            // its value.
            CalibrationRecordTestItemStatus status = CalibrationRecordTestItemStatus.Unknown;
            CalibrationItem ci = null;
            PressureSensorInfo info = UUTInfo as PressureSensorInfo;

            //初始化试验项目结果状态
            TestItemOfBaseError = CalibrationRecordTestItemStatus.InCalibration;


            {
                //01迟滞误差ErrorHysteresis
                ci = calItemsSetting.Where(t => t.Code == "HysteresisError").FirstOrDefault();
                if (ci != null)
                {
                    // When the setting asks for calibration, the status goes back to InCalibration
                    // if this is a new record, or if the current status is anything other than
                    // Pass or UnPass; an existing Pass or UnPass is kept. Any other setting is
                    // copied through Parse of its status id.
                    if (ci.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                    {
                        //如果isNew==true,表新的,这个对话框第一次初始化,必须将项目初始为InCalibration
                        //如果当前状态值不是InCalibration,那也要清除,以便重新计算!所以保留Pass,UnPass两个值,暂时不计算
                        if ((isNew || (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Pass && TestItemOfHysteresisError != CalibrationRecordTestItemStatus.UnPass)))
                            TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                    }
                    else
                    {
                        //这时返回的状态一定是Pass,UnPass,NotCalibration
                        TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Parse(ci.SelectedStatus.StatusID);
                    }
                }
            }
        }

        /// <summary>
        /// 计算试验结论的结果判断
        /// </summary>
        /// <returns></returns>
        public override bool GetIsDataCalcPass()
        {
            // Unlike IsPass, InCalibration also counts as acceptable here, so only statuses
            // outside Pass, NotCalibration and InCalibration (such as UnPass) make this false.
            bool result = true;
            bool b = new List<CalibrationRecordTestItemStatus>
            { 
                TestItemOfBaseError,
                TestItemOfHysteresisError
            }.All(
                delegate(CalibrationRecordTestItemStatus s)
                {
                    if (s == CalibrationRecordTestItemStatus.Pass || s == CalibrationRecordTestItemStatus.NotCalibration || s == CalibrationRecordTestItemStatus.InCalibration)
                        return true;
                    else
                        return false;
                });
            result = b;

            return result;
        }


        public static ObservableCollection<ChartPoint> GetChartPointList(Process_TC_Switches_TestData testData)
        {

            // Null or empty data gives an empty collection.
            ObservableCollection<ChartPoint> chartpointList = new ObservableCollection<ChartPoint>();

            if (testData != null && testData.SourceProcessData != null && testData.SourceProcessData.Count > 0)
            {
                for (int i = 0; i < testData.SourceProcessData.Count; i++)
                {

                    if (testData.SourceProcessData[i].SetPointDataList != null && testData.SourceProcessData[i].SetPointDataList.Count > 0)
                    {
                        // Only the first cycle of each set point is charted, and points whose
                        // error is NaN are skipped.
                        var setpoint = testData.SourceProcessData[i].DataCycle1;
                        if (setpoint != null)
                        {
                            if (!double.IsNaN(setpoint.SetPointError))
                            {
                                ChartPoint cp = new ChartPoint();
                                cp.SetPoint = setpoint.SetPoint;
                                cp.Error = setpoint.SetPointError;
                                // Every chart point carries the same base tolerance and UUT
                                // digits, and is marked as an upward stroke.
                                cp.Tolerance = testData.ToleranceOfBase;
                                cp.DecimalDigits = testData.UUTDecimalDigits;
                                cp.Stroke = Stroke.Up;
                                chartpointList.Add(cp);
                            }
                        }
                    }
                }
            }

            return chartpointList;
        }
    }
}
