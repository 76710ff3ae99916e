/*
 * Holds the calibration test data for an RTD transmitter and grades it. The data has one set point
 * per profile point, and each set point has one entry per cycle with ascending and descending
 * reference and unit-under-test readings. InitilizeProfile builds that structure from the profile.
 * AssignmentData parses the entered strings into numbers and fills in the error texts and
 * percentages of span. Calculate computes the tolerance and then, through CalculateError, the
 * worst reading and hysteresis errors, which set two item statuses that IsPass combines.
 * GetChartPointList turns the per-point errors into an up-stroke then down-stroke series.
 */
namespace Cal2.DomainModel.Calibration.TestData.Process
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Text;
    using System.Windows.Data;

    using Cal2.Core.Services;
    using Cal2.DomainModel.Calibration.CalibrationPoint;
    using Cal2.DomainModel.Calibration.Profiles;
    using Cal2.DomainModel.Calibration.SetPointData;
    using Cal2.DomainModel.Calibration.TestData;
    using Cal2.DomainModel.Calibration.UUTInfo;
    using Cal2.DomainModel.Calibration.UUTInfo.Process;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.MetrologyBase;
    using Cal2.Util;
    using Cal2Chart.Helper;

    using Newtonsoft.Json;


    /// <summary>
    /// Test data for one RTD transmitter calibration; its two graded items are the base (reading)
    /// error and the hysteresis error.
    /// </summary>
    [Serializable, JsonObject(MemberSerialization.OptOut)]
    public class Process_RTD_Transmitters_TestData : TestDataBase
    {
        /// <summary>
        /// These three view-facing fields are marked NonSerialized, so binary serialization skips
        /// them and they must be rebuilt after loading.
        /// </summary>
        [NonSerialized] private System.Collections.ObjectModel.ObservableCollection<ProcessDataTabItem> _BindingProcessData;
        [NonSerialized] private ListCollectionView _GroupedTestDataList;
        [NonSerialized] private ProcessDataTabItem _SelectedCycleItem;
        /// <summary>
        /// One entry per profile point, each holding its per-cycle readings; most calculations here
        /// walk this collection.
        /// </summary>
        private ObservableCollection<RTDTransmitters_SetPointData> _SourceProcessData;

        private bool _IsAllValueCalculatedValid = false;
        private double _MaxHysterisisError;
        private string _MaxHysterisisErrorStr;
        private double _MaxReadingError;
        private string _MaxReadingErrorStr;
        private string _ToleranceOfBaseStr;
        /// <summary>
        /// Hysteresis starts as NotCalibration and base error as InCalibration;
        /// InitialCalibrationItems later sets both from the calibration item settings.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfHysteresisError = CalibrationRecordTestItemStatus.NotCalibration;
        private CalibrationRecordTestItemStatus _TestItemOfBaseError = CalibrationRecordTestItemStatus.InCalibration;

        /// <summary>
        /// Initialize returns at once while UUTInfo is null, so an object made this way gets no
        /// digits or profile data from it.
        /// </summary>
        public Process_RTD_Transmitters_TestData() {
            this.Initialize();
        }

        public Process_RTD_Transmitters_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, AccuracyGradesSetting accuracy)
            : base(uutInfo, profile, accuracy) {
            this.Initialize();
        }

        public ObservableCollection<ProcessDataTabItem> BindingProcessData {
            get { return this._BindingProcessData; }
            set { this.SetPropertyValue(ref this._BindingProcessData, value, "BindingProcessData"); }
        }

        public ListCollectionView GroupedTestDataList {
            get { return this._GroupedTestDataList; }
            set { this.SetPropertyValue(ref this._GroupedTestDataList, value, "GroupedTestDataList"); }
        }

        public ProcessDataTabItem SelectedCycleItem {
            get { return this._SelectedCycleItem; }
            set { this.SetPropertyValue(ref this._SelectedCycleItem, value, "SelectedCycleItem"); }
        }

        /// <summary>
        /// 原始数据
        /// </summary>
        public ObservableCollection<RTDTransmitters_SetPointData> SourceProcessData {
            get { return this._SourceProcessData; }
            set { this.SetPropertyValue(ref this._SourceProcessData, value, "SourceProcessData"); }
        }

        /// <summary>
        /// 迟滞误差（绝对值最大）
        /// </summary>
        public double MaxHysterisisError {
            get { return this._MaxHysterisisError; }
            set { this.SetPropertyValue(ref this._MaxHysterisisError, value, "MaxHysterisisError"); }
        }

        public string MaxHysterisisErrorStr {
            get { return this._MaxHysterisisErrorStr; }
            set { this.SetPropertyValue(ref this._MaxHysterisisErrorStr, value, "MaxHysterisisErrorStr"); }
        }

        /// <summary>
        /// 仪表指示误差（绝对值最大）
        /// </summary>
        public double MaxReadingError {
            get { return this._MaxReadingError; }
            set { this.SetPropertyValue(ref this._MaxReadingError, value, "MaxReadingError"); }
        }

        public string MaxReadingErrorStr {
            get { return this._MaxReadingErrorStr; }
            set { this.SetPropertyValue(ref this._MaxReadingErrorStr, value, "MaxReadingErrorStr"); }
        }
        /// <summary>
        /// 基本误差的允许误差
        /// </summary>
        public double ToleranceOfBase {
            // Unlike its neighbours this is a plain auto-property and does not go through
            // SetPropertyValue; CalculateTolerance sets it, and CalculateError and the chart
            // points read it.
            get;
            set;
        }

        public string ToleranceOfBaseStr {
            get { return this._ToleranceOfBaseStr; }
            set { this.SetPropertyValue(ref this._ToleranceOfBaseStr, value, "ToleranceOfBaseStr"); }
        }

        /// <summary>
        /// 指示看是计算的数值是否有效
        /// </summary>
        public bool IsAllValueCalculatedValid {
            get { return this._IsAllValueCalculatedValid; }
            set { this.SetPropertyValue(ref this._IsAllValueCalculatedValid, value, "IsAllValueCalculatedValid"); }
        }

        /// <summary>
        /// A new list is built on each read, base error first and hysteresis second; IsPass checks
        /// every entry in it.
        /// </summary>
        public List<CalibrationRecordTestItemStatus> TestItemStatusList {
            get {
                return new List<CalibrationRecordTestItemStatus>()
                    {
                        this.TestItemOfBaseError,
                        this.TestItemOfHysteresisError
                    };
            }
        }

        /// <summary>
        /// 迟滞误差（关联状态：是否校准、计算结果是否Pass）
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfHysteresisError {
            get { return _TestItemOfHysteresisError; }
            set {
                this.SetPropertyValue(ref this._TestItemOfHysteresisError, value, "TestItemOfHysteresisError", true);
            }
        }

        /// <summary>
        /// 基本误差（关联状态：是否校准、计算结果是否Pass）
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfBaseError {
            get { return _TestItemOfBaseError; }
            set {
                this.SetPropertyValue(ref this._TestItemOfBaseError, value, "TestItemOfBaseError", true);
            }
        }

        #region Public Methods and Operators

        /// <summary>
        /// 将点绑定到测试数据中
        /// </summary>
        public override void AssignmentData() {
            // Nothing happens while SourceProcessData is null. Each cycle point's four numeric
            // readings are rebuilt from their strings, and then the error texts and span
            // percentages are derived.
            if (SourceProcessData == null) return;
            foreach (RTDTransmitters_SetPointData setPoint in SourceProcessData) {
                foreach (var point in setPoint.SetPointDataList) {
                    var rtdPoint = point;
                    // All four numbers are first reset to NaN, so any string that does not parse
                    // leaves its value as NaN rather than keeping an old number.
                    double d = rtdPoint.AscUUTValue = rtdPoint.DescUUTValue = double.NaN;
                    rtdPoint.DescRefValue = rtdPoint.AscRefValue = d;
                    var dou = double.NaN;
                    // The number is taken from the string as parsed, before rounding, so it keeps
                    // full precision while the string itself is rounded; reference values get one
                    // more digit than unit readings.
                    if (double.TryParse(point.AscRefValueStr, out dou)) {
                        point.AscRefValueStr = DecimalDigitsRound.Round(point.AscRefValueStr, ReferenceDecimalDigits);
                        point.AscRefValue = dou;
                    }

                    if (double.TryParse(point.DescRefValueStr, out dou)) {
                        point.DescRefValueStr = DecimalDigitsRound.Round(point.DescRefValueStr, ReferenceDecimalDigits);
                        point.DescRefValue = dou;
                    }

                    if (double.TryParse(point.AscUUTValueStr, out dou)) {
                        point.AscUUTValueStr = DecimalDigitsRound.Round(point.AscUUTValueStr, UUTDecimalDigits);
                        point.AscUUTValue = dou;
                    }

                    if (double.TryParse(point.DescUUTValueStr, out dou)) {
                        point.DescUUTValueStr = DecimalDigitsRound.Round(point.DescUUTValueStr, UUTDecimalDigits);
                        point.DescUUTValue = dou;
                    }
                    // Error texts are written only for errors that are not NaN, so a missing error
                    // keeps whatever text it already had.
                    if (!double.IsNaN(point.AscReadingError))
                        point.AscReadingErrorStr = DecimalDigitsRound.Round(point.AscReadingError, UUTDecimalDigits);
                    if (!double.IsNaN(point.DescReadingError))
                        point.DescReadingErrorStr = DecimalDigitsRound.Round(point.DescReadingError, UUTDecimalDigits);
                    if (!double.IsNaN(point.HysterisisError))
                        point.HysterisisErrorStr = DecimalDigitsRound.Round(point.HysterisisError, UUTDecimalDigits);
                    // The hard cast throws if UUTInfo is not an RTDTransmittersGaugeInfo. The span
                    // is the absolute distance between the two transmitter range ends, so their
                    // order does not matter.
                    var spa = Math.Abs(((RTDTransmittersGaugeInfo)this.UUTInfo).TransMitterUpValue - ((RTDTransmittersGaugeInfo)this.UUTInfo).TransMitterDownValue);
                    // The percent is taken of the span, e.g. a 0.25 error on a 0 to 100 span gives
                    // 0.25 / 100 × 100 = 0.25 %; a zero span makes double division yield an
                    // infinity or NaN.
                    if (!double.IsNaN(point.AscReadingError))
                        point.AscReadingErrorPercent = point.AscReadingError/spa*100d;
                    if (!double.IsNaN(point.DescReadingError))
                        point.DescReadingErrorPencent = point.DescReadingError/spa*100d;
                }
            }
        }

        public override void Initialize() {
            // Without UUTInfo nothing is set up. Otherwise the `as` cast is dereferenced directly,
            // so UUTInfo must be an RTDTransmittersGaugeInfo.
            if (this.UUTInfo == null) return;

            this.Clear();
            var gaugeInfo = this.UUTInfo as RTDTransmittersGaugeInfo;
            this.UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(gaugeInfo.Resolution);
            // Reference readings are shown with one more decimal digit than the unit's resolution
            // gives, e.g. 2 unit digits give 3 reference digits.
            this.ReferenceDecimalDigits = this.UUTDecimalDigits + 1;
            this.InitilizeProfile();
        }

        public override void Clear() {
            // Only the overall result, the no-pass text and each set point's readings are reset;
            // the item statuses, maxima and tolerance keep their values.
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            this.NoPassContent = string.Empty;
            if (this.SourceProcessData != null) {
                foreach (RTDTransmitters_SetPointData setPointData in this.SourceProcessData)
                    setPointData.ClearTestData();
            }
        }

        public override bool IsValidData() {
            // Only completeness counts as valid: every cycle point must pass its own ValidData
            // check.
            if (!IsValidSensorData()) return false;
            return true;
        }

        /// <summary>
        /// 计算当前签测的计算结果
        /// </summary>
        public override bool Calculate() {
            StringBuilder NoPassContentStringBuilder = new StringBuilder();

            // CalculateTolerance fails only when UUTInfo is not an RTDTransmittersGaugeInfo; the
            // method then returns false and leaves TestResult as it was.
            if (!CalculateTolerance()) return false;

            // Errors are computed when at least one item is to be calibrated; if both are
            // NotCalibration, IsPass treats both as passed and the result is Pass.
            if (this.TestItemOfBaseError != CalibrationRecordTestItemStatus.NotCalibration || this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration) {
                this.CalculateError(NoPassContentStringBuilder);
            }
            this.NoPassContent = NoPassContentStringBuilder.ToString();
            // TestResult is set even when CalculateError returned early on incomplete data; an
            // item it put back to InCalibration then makes it UnPass.
            this.TestResult = this.IsPass();
            return this.TestResult == CalibrationRecordTestItemStatus.Pass;
        }

        /// <summary>
        /// 判断当前计算结果是否合格。
        /// </summary>
        public override CalibrationRecordTestItemStatus IsPass() {
            // InCalibration counts as not passed here, so an item still waiting for data makes the
            // whole result UnPass; GetIsDataCalcPass accepts it instead.
            return this.TestItemStatusList.All(b => b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration)
                           ? CalibrationRecordTestItemStatus.Pass
                           : CalibrationRecordTestItemStatus.UnPass;
        }

        public override string GetNoPassItem() {
            return NoPassContent;
        }

        /// <summary>
        /// 将测试数据对象关联到各校准点数据。
        /// </summary>
        public override void DataMapping() {
            // Sets the back-reference to this object on every set point and every cycle point,
            // e.g. after SourceProcessData has been assigned from outside InitilizeProfile.
            if (this.SourceProcessData != null) {
                foreach (RTDTransmitters_SetPointData setPoint in this.SourceProcessData) {
                    setPoint.TestData = this;
                    foreach (RTDTransmitters_SingleCyclePointData singlePoint in setPoint.SetPointDataList)
                        singlePoint.TestData = this;
                }
            }
        }

        #region 结合整个测试项的校准点管理逻辑处理

        /// <summary>
        /// 获取单个校准点的个性化校准容差
        /// </summary>
        public override double GetSingleSetPointTolerance(SetPointDataBase spData) {
            // NaN means no set point has its own tolerance; ToleranceOfBase applies to all of
            // them.
            return Double.NaN;
        }

        /// <summary>
        /// 初始化单个校准点的Data数据
        /// </summary>
        public override void InitialSingleSetPoint(SetPointDataBase spData) {

        }

        /// <summary>
        /// 验证单个校准点的Data数据是否有效
        /// </summary>
        public override bool ValidSingleSetPoint(SetPointDataBase spData) {
            // There is no per-point check or calculation for this kind of data, so these two
            // always report success and the initial step does nothing.
            return true;
        }

        /// <summary>
        /// 单独计算并保存单个校准点的Data数据
        /// </summary>
        public override bool CalculateSingleSetPoint(SetPointDataBase spData) {
            return true;
        }

        #endregion
        #endregion

        #region 根据测试项的校准点配置覆写以下方法

        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting) {
            // The override treats the call as not new, so a hysteresis grade that is already Pass
            // or UnPass is kept.
            InitialCalibrationItems(false, calItemsSetting);
        }

        public override void InitilizeProfile(bool isInitilizeRefValue) {
            // Replaces SourceProcessData with new empty set points, so earlier readings are
            // dropped; TestResult goes back to InCalibration.
            this.TestResult = CalibrationRecordTestItemStatus.InCalibration;
            this.SourceProcessData = new ObservableCollection<RTDTransmitters_SetPointData>();
            ObservableCollection<RTDTransmitters_SingleCyclePointData> testDataList = new ObservableCollection<RTDTransmitters_SingleCyclePointData>();
            if (this.Profile != null && this.Profile.Points != null) {
                for (int idx = 0; idx < this.Profile.Points.Count; idx++) {
                    RTDTransmitters_SetPointData setPointData = new RTDTransmitters_SetPointData(this);
                    // Each profile point gets Cycles entries, with CycleIndex and SequenceNumber
                    // both starting at 1; e.g. 3 points and 2 cycles give 3 set points of 2
                    // entries each and a flat list of 6.
                    for (int cycleTimes = 0; cycleTimes < this.Profile.Cycles; cycleTimes++) {
                        RTDTransmitters_SingleCyclePointData cyclePointDataItem = new RTDTransmitters_SingleCyclePointData();
                        cyclePointDataItem.TestData = this;
                        cyclePointDataItem.CycleIndex = cycleTimes + 1;
                        cyclePointDataItem.SequenceNumber = (idx + 1);
                        cyclePointDataItem.SetPoint = this.Profile.Points[idx].SetPoint;
                        cyclePointDataItem.CalibrationPoint = this.Profile.Points[idx];
                        setPointData.SetPointDataList.Add(cyclePointDataItem);
                        testDataList.Add(cyclePointDataItem);
                    }
                    setPointData.SetPoint = this.Profile.Points[idx].SetPoint;
                    setPointData.CalibrationPoint = this.Profile.Points[idx];
                    this.SourceProcessData.Add(setPointData);
                }
                // The set points are rounded and given their sequence only after every point has
                // been added.
                this.Profile.RoundSetPoint(this.SourceProcessData.Select(t => t.CalibrationPoint));
                SequencingService.SetCollectionSequence(this.SourceProcessData);
            }
            // The flat list of all cycle points is grouped by CycleIndex, one group per cycle;
            // with no profile points the grouped view is built from an empty list.
            this.GroupedTestDataList = TestDataBase.CreateGroupedTestDataList(testDataList, "CycleIndex");
        }

        public int GetDecimalDigitsByLengthAndRange() {
            // Returns the fixed value 2 whatever the unit's length or range.
            return 2;
        }

        /// <summary>
        /// 计算允许误差值
        /// </summary>
        public bool CalculateTolerance() {
            RTDTransmittersGaugeInfo rtdTransmittersGaugeInfo = (this.UUTInfo as RTDTransmittersGaugeInfo);

            if (rtdTransmittersGaugeInfo == null) return false;
            // The allowed error is accuracy percent × span, e.g. 0.5 % on a 0 to 100 span gives
            // 0.5 × 100 / 100 = 0.5; the outer Abs keeps it non-negative, and the text shows it as
            // ± the value rounded to 3 digits.
            this.ToleranceOfBase = Math.Abs(rtdTransmittersGaugeInfo.FullScaleAccuracy * Math.Abs(rtdTransmittersGaugeInfo.TransMitterUpValue - rtdTransmittersGaugeInfo.TransMitterDownValue) / 100d);
            this.ToleranceOfBaseStr = string.Format("±{0}", DecimalDigitsRound.Round(this.ToleranceOfBase, 3));

            return true;
        }

        /// <summary>
		/// 计算误差。
		/// </summary>
		/// <param name="NoPassContentStringBuilder"></param>
		public void CalculateError(StringBuilder NoPassContentStringBuilder) {
            // Every cycle value must be filled in. Otherwise nothing is recalculated, the earlier
            // maxima stay in place and items graded Pass go back to InCalibration.
            if (!this.IsValidSensorData()) {
                if (this.TestItemOfBaseError == CalibrationRecordTestItemStatus.Pass)
                    this.TestItemOfBaseError = CalibrationRecordTestItemStatus.InCalibration;
                if (this.TestItemOfHysteresisError == CalibrationRecordTestItemStatus.Pass)
                    this.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                return;
            }

            // For each set point the steps run in this order, starting with Calculate, before its
            // maxima and its pass state are read.
            foreach (RTDTransmitters_SetPointData setPointData in SourceProcessData) {
                setPointData.Calculate();
                setPointData.GetThisSetPintMaxValueError(UUTDecimalDigits);
                setPointData.GetThisPointMaxValueErrorPercent();
                setPointData.GetThisSetPointMaxHysteresisError(UUTDecimalDigits);
                setPointData.GetThisSetPointIsPassed(ToleranceOfBase);
            }

            // IsValidSensorData has already checked that the collection is not empty, so Max and
            // Min do not throw. The signed value with the largest magnitude is kept, e.g. maxima
            // −0.3, 0.1 and 0.2 give max 0.2 and min −0.3, so −0.3; on a tie such as 0.2 and −0.2
            // the minimum wins.
            double max = this.SourceProcessData.Max(t => t.ThisSetPointMaxValueEoor);
            double min = this.SourceProcessData.Min(t => t.ThisSetPointMaxValueEoor);
            if (Math.Abs(max) > Math.Abs(min)) {
                this.MaxReadingError = max;
            }
            else {
                this.MaxReadingError = min;
            }
            this.MaxReadingErrorStr = DecimalDigitsRound.Round(this.MaxReadingError, UUTDecimalDigits);

            max = this.SourceProcessData.Max(t => t.ThisSetPointMaxHysteresisError);
            min = this.SourceProcessData.Min(t => t.ThisSetPointMaxHysteresisError);
            if (Math.Abs(max) > Math.Abs(min)) {
                this.MaxHysterisisError = max;
            }
            else {
                this.MaxHysterisisError = min;
            }
            this.MaxHysterisisErrorStr = DecimalDigitsRound.Round(this.MaxHysterisisError, UUTDecimalDigits);

            // This flag depends only on both rounded texts being non-empty; it is not tied to the
            // pass or fail result.
            if (!string.IsNullOrEmpty(this.MaxReadingErrorStr) && !string.IsNullOrEmpty(this.MaxHysterisisErrorStr)) {
                this.IsAllValueCalculatedValid = true;
            }
            else {
                this.IsAllValueCalculatedValid = false;
            }

            // The hysteresis item, unless NotCalibration, is judged against the same tolerance as
            // the reading error.
            if (Math.Abs(this.MaxReadingError) > Math.Abs(this.ToleranceOfBase)) {
                // Only a magnitude strictly above the tolerance fails, so an error equal to it
                // passes; the base item is graded here even if it was NotCalibration before.
                this.TestItemOfBaseError = CalibrationRecordTestItemStatus.UnPass;
            }
            else {
                this.TestItemOfBaseError = CalibrationRecordTestItemStatus.Pass;
            }
            if (this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration) {
                if (Math.Abs(this.MaxHysterisisError) > Math.Abs(this.ToleranceOfBase)) {
                    this.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.UnPass;
                }
                else {
                    this.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Pass;
                }
            }
        }

        /// <summary>
        /// 验证是否所有数据都填写
        /// </summary>
        public bool IsValidSensorData() {
            var ristence = true;
            // An empty or missing collection counts as incomplete, as does a set point with no
            // cycle entries, which returns at once.
            if (this.SourceProcessData == null || this.SourceProcessData.Count == 0) return false;
            foreach (RTDTransmitters_SetPointData setPointData in this.SourceProcessData) {
                if (setPointData.SetPointDataList == null || setPointData.SetPointDataList.Count == 0) return false;
                // The loop goes on after a failure but the result stays false; one unfilled cycle
                // point is enough to make the data incomplete.
                foreach (RTDTransmitters_SingleCyclePointData singlePointData in setPointData.SetPointDataList)
                    if (!singlePointData.ValidData()) {
                        ristence = false;
                    }
            }
            return ristence;
        }

        /// <summary>
        /// 初始化校准项数据状态
        /// </summary>
        /// <param name="isNew"></param>
        public void InitialCalibrationItems(bool isNew, ObservableCollection<CalibrationItem> calItemsSetting) {
            // The base error is always reset to InCalibration. Only the item coded
            // "HysteresisError" is looked up, and if it is absent the hysteresis status is left as
            // it is.
            CalibrationItem tempItem = null;
            this.TestItemOfBaseError = CalibrationRecordTestItemStatus.InCalibration;

            tempItem = calItemsSetting.Where(t => t.Code == "HysteresisError").FirstOrDefault();

            if (tempItem != null) {
                if (tempItem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID) {
                    // A setting of InCalibration resets the hysteresis status only for a new
                    // record, or when it does not already hold a Pass or UnPass grade, so a
                    // finished grade survives reloading.
                    if (isNew || (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Pass && TestItemOfHysteresisError != CalibrationRecordTestItemStatus.UnPass)) {
                        TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else {
                    // Any other selected status, such as NotCalibration, is copied as it is, which
                    // takes the hysteresis item out of calculation and grading.
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Parse(tempItem.SelectedStatus.StatusID);
                }
            }
        }

        /// <summary>
        /// 获取数据计算结果是否Pass
        /// </summary>
        public override bool GetIsDataCalcPass() {
            // Unlike IsPass this also accepts InCalibration, so it is false only when an item is
            // UnPass.
            bool pass;
            var testItemStatusList = new List<CalibrationRecordTestItemStatus>()
                {
                    this.TestItemOfBaseError,
                    this.TestItemOfHysteresisError
                };
            pass = testItemStatusList.All(b => b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration || b == CalibrationRecordTestItemStatus.InCalibration);

            return pass;
        }

        #endregion

        #region 测试迁移项

        /// <summary>
        /// 获取Chart的数据点集合
        /// </summary>
        /// <param name="testData"></param>
        public static ObservableCollection<ChartPoint> GetChartPointList(Process_RTD_Transmitters_TestData testData) {
            // Returns an empty list for a null object or empty data. Otherwise the up-stroke
            // points come first in set point order, then the down-stroke points in reverse order,
            // e.g. set points 0, 50, 100 give 0, 50, 100 then 100, 50, 0.
            ObservableCollection<ChartPoint> ChartPointList = new ObservableCollection<ChartPoint>();

            if (testData != null && testData.SourceProcessData != null && testData.SourceProcessData.Count > 0) {
                for (int i = 0; i < testData.SourceProcessData.Count; i++) {
                    if (testData.SourceProcessData[i].SetPointDataList != null && testData.SourceProcessData[i].SetPointDataList.Count > 0) {
                        // Only each set point's DataCycle1 entry is charted, and points whose
                        // ascending error is NaN are skipped; every point carries the same
                        // tolerance.
                        var pointData = testData.SourceProcessData[i].DataCycle1;
                        if (pointData != null) {
                            if (!double.IsNaN(pointData.AscReadingError)) {
                                ChartPoint point = new ChartPoint();
                                point.SetPoint = pointData.SetPoint;
                                point.Error = pointData.AscReadingError;
                                point.ErrorPercent = pointData.AscReadingErrorPercent;
                                point.Tolerance = testData.ToleranceOfBase;
                                point.DecimalDigits = testData.UUTDecimalDigits;
                                point.Stroke = Stroke.Up;

                                ChartPointList.Add(point);
                            }
                        }
                    }
                }

                // Walking the set points backwards makes the down stroke start from the last
                // point; descending errors that are NaN are skipped.
                for (int i = testData.SourceProcessData.Count - 1; i > -1; i--) {
                    if (testData.SourceProcessData[i].SetPointDataList != null && testData.SourceProcessData[i].SetPointDataList.Count > 0) {
                        var pointData = testData.SourceProcessData[i].DataCycle1;
                        if (pointData != null) {
                            if (!double.IsNaN(pointData.DescReadingError)) {
                                ChartPoint point = new ChartPoint();
                                point.SetPoint = pointData.SetPoint;
                                point.Error = pointData.DescReadingError;
                                point.ErrorPercent = pointData.DescReadingErrorPencent;
                                point.Tolerance = testData.ToleranceOfBase;
                                point.DecimalDigits = testData.UUTDecimalDigits;
                                point.Stroke = Stroke.Down;

                                ChartPointList.Add(point);
                            }
                        }
                    }
                }
            }


            return ChartPointList;
        }
        #endregion
    }
}
