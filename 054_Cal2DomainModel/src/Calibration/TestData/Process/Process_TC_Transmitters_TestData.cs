/*
 * Holds and evaluates calibration data for a thermocouple transmitter: one set point per profile
 * point, each holding one entry per cycle with ascending and descending reference and UUT
 * readings. InitilizeProfile builds that structure from the profile, AssignmentData parses and
 * rounds the entered strings, and Calculate computes the tolerance first and then the per-point
 * and overall reading and hysteresis errors. Two test items, base error and hysteresis, carry the
 * grades, and IsPass combines them into TestResult. GetChartPointList turns the first-cycle errors
 * into an up stroke followed by a down stroke for charting.
 */
using Cal2.Core.Services;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2Chart.Helper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows.Data;

namespace Cal2.DomainModel.Calibration.TestData.Process
{
    /// <summary>
    /// 过程校准 - TC&变送器 - TestData
    /// </summary>
    [Serializable]
    public class Process_TC_Transmitters_TestData : TestDataBase
    {
        /// <summary>
        /// These three fields are marked NonSerialized, so they are left out of serialized data;
        /// after deserialization they stay at their default until assigned again.
        /// </summary>
        [NonSerialized]
        private ObservableCollection<ProcessDataTabItem> _BindingProcessData;
        [NonSerialized]
        private ListCollectionView _GroupedTestDataList;
        [NonSerialized]
        private ProcessDataTabItem _SelectedCycleItem;

        #region 属性
        /// <summary>
        /// Each element is one calibration point whose SetPointDataList holds its per-cycle
        /// entries; InitilizeProfile replaces the whole collection.
        /// </summary>
        private ObservableCollection<TCTransmitters_SetPointData> _SourceProcessData;
        /// <summary>
        /// 源过程数据
        /// </summary>
        public ObservableCollection<TCTransmitters_SetPointData> SourceProcessData
        {
            get { return _SourceProcessData; }
            set
            {
                SetPropertyValue(ref _SourceProcessData, value, () => SourceProcessData);
            }
        }

        /// <summary>
        /// Signed hysteresis error with the largest magnitude over all set points, set by
        /// CalculateError.
        /// </summary>
        private double _MaxHysterisisError;
        /// <summary>
        /// 最大回程误差(DB)
        /// </summary>
        public double MaxHysterisisError
        {
            get { return _MaxHysterisisError; }
            set
            {
                SetPropertyValue(ref _MaxHysterisisError, value, () => MaxHysterisisError);
            }
        }
        /// <summary>
        /// Text of MaxHysterisisError rounded to UUTDecimalDigits; CalculateError uses it to decide
        /// IsAllValueCalculatedValid.
        /// </summary>
        private string _MaxHysterisisErrorStr;
        /// <summary>
        /// 最大回程误差
        /// </summary>
        public string MaxHysterisisErrorStr
        {
            get { return _MaxHysterisisErrorStr; }
            set
            {
                SetPropertyValue(ref _MaxHysterisisErrorStr, value, () => MaxHysterisisErrorStr);
            }
        }

        /// <summary>
        /// Signed reading error with the largest magnitude over all set points, for example -0.5
        /// rather than 0.3.
        /// </summary>
        private double _MaxReadingError;
        /// <summary>
        /// 最大示值误差(DB)
        /// </summary>
        public double MaxReadingError
        {
            get { return _MaxReadingError; }
            set
            {
                SetPropertyValue(ref _MaxReadingError, value, () => MaxReadingError);
            }
        }

        private string _MaxReadingErrorStr;
        /// <summary>
        /// 最大示值误差
        /// </summary>
        public string MaxReadingErrorStr
        {
            get { return _MaxReadingErrorStr; }
            set
            {
                SetPropertyValue(ref _MaxReadingErrorStr, value, () => MaxReadingErrorStr);
            }
        }

        /// <summary>
        /// 允许误差
        /// </summary>
        public double ToleranceOfBase { get; set; }

        /// <summary>
        /// Display text for ToleranceOfBase, built in CalculateTolerance.
        /// </summary>
        private string _ToleranceOfBaseStr;
        /// <summary>
        /// 允许误差：±
        /// </summary>
        public string ToleranceOfBaseStr
        {
            get { return _ToleranceOfBaseStr; }
            set { SetPropertyValue(ref _ToleranceOfBaseStr, value, () => ToleranceOfBaseStr); }
        }

        /// <summary>
        /// True after CalculateError only when both maximum-error strings are non-empty.
        /// </summary>
        private bool _IsAllValueCalculatedValid = false;
        public bool IsAllValueCalculatedValid
        {
            get { return _IsAllValueCalculatedValid; }
            set
            {
                SetPropertyValue(ref _IsAllValueCalculatedValid, value, () => IsAllValueCalculatedValid);
            }
        }

        /// <summary>
        /// Builds a new list on every read, base error first and hysteresis second, so changing the
        /// list does not change the items.
        /// </summary>
        public List<CalibrationRecordTestItemStatus> TestItemStatusList
        {
            get
            {
                return new List<CalibrationRecordTestItemStatus>() { 
                    this.TestItemOfBaseError, 
                    this.TestItemOfHysteresisError
                };
            }
        }

        /// <summary>
        /// Starts as NotCalibration; InitialCalibrationItems may replace this value from the
        /// settings.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfHysteresisError = CalibrationRecordTestItemStatus.NotCalibration;
        /// <summary>
        /// 回稳性试验测试项属性
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfHysteresisError
        {
            get { return _TestItemOfHysteresisError; }
            set
            {
                SetPropertyValue(ref _TestItemOfHysteresisError, value, () => TestItemOfHysteresisError, true);
            }
        }
        /// <summary>
        /// Starts as InCalibration and is overwritten with Pass or UnPass once CalculateError has
        /// valid data.
        /// </summary>
        private CalibrationRecordTestItemStatus _TestItemOfBaseError = CalibrationRecordTestItemStatus.InCalibration;
        /// <summary>
        /// 基本误差测试项属性
        /// </summary>
        public CalibrationRecordTestItemStatus TestItemOfBaseError
        {
            get { return _TestItemOfBaseError; }
            set
            {
                SetPropertyValue(ref _TestItemOfBaseError, value, () => TestItemOfBaseError, true);
            }
        }

        /// <summary>
        /// Binding collections for the view; no code in this class fills BindingProcessData or
        /// SelectedCycleItem.
        /// </summary>
        public ObservableCollection<ProcessDataTabItem> BindingProcessData
        {
            get { return _BindingProcessData; }
            set
            {
                SetPropertyValue(ref _BindingProcessData, value, () => BindingProcessData);
            }
        }

        /// <summary>
        /// Grouped view of every cycle entry, keyed by CycleIndex, created at the end of
        /// InitilizeProfile.
        /// </summary>
        public ListCollectionView GroupedTestDataList
        {
            get { return _GroupedTestDataList; }
            set { this.SetPropertyValue(ref _GroupedTestDataList, value, () => GroupedTestDataList); }
        }

        public ProcessDataTabItem SelectedCycleItem
        {
            get { return _SelectedCycleItem; }
            set
            {
                SetPropertyValue(ref _SelectedCycleItem, value, () => SelectedCycleItem);
            }
        }
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public Process_TC_Transmitters_TestData()
        {
            Initialize();
        }

        /// <summary>
        /// The base constructor stores the UUT info, profile and accuracy first, so Initialize can
        /// read them.
        /// </summary>
        public Process_TC_Transmitters_TestData(UUTBaseInfo uutInfo, CalibrationProfileBase profile, AccuracyGradesSetting accuracy)
            : base(uutInfo, profile, accuracy)
        {
            Initialize();
            var processTCInfo = uutInfo as TCTransmittersGaugeInfo;
        }

        /// <summary>
        /// 数据绑定
        /// </summary>
        public override void AssignmentData()
        {
            // Nothing is done until a profile has been initialised.
            if (this.SourceProcessData == null) return;
            foreach (var item in this.SourceProcessData)
            {
                foreach (var subItem in item.SetPointDataList)
                {
                    // Clearing all four numbers to NaN first means a string that no longer parses
                    // leaves NaN rather than an old value.
                    subItem.AscRefValue = subItem.DescRefValue = subItem.AscUUTValue = subItem.DescUUTValue = double.NaN;
                    double valueASC = double.NaN;
                    // The parsed number is stored unrounded, while the string is replaced by its
                    // rounded text; a string that does not parse keeps both its text and NaN.
                    if (Double.TryParse(subItem.AscRefValueStr, out valueASC))
                    {
                        // Reference readings get one more digit than UUT readings; see Initialize.
                        subItem.AscRefValueStr = DecimalDigitsRound.Round(subItem.AscRefValueStr, ReferenceDecimalDigits);
                        subItem.AscRefValue = valueASC;
                    }
                    if (Double.TryParse(subItem.DescRefValueStr, out valueASC))
                    {
                        subItem.DescRefValueStr = DecimalDigitsRound.Round(subItem.DescRefValueStr, ReferenceDecimalDigits);
                        subItem.DescRefValue = valueASC;
                    }
                    if (Double.TryParse(subItem.AscUUTValueStr, out valueASC))
                    {
                        subItem.AscUUTValueStr = DecimalDigitsRound.Round(subItem.AscUUTValueStr, UUTDecimalDigits);
                        subItem.AscUUTValue = valueASC;
                    }
                    if (Double.TryParse(subItem.DescUUTValueStr, out valueASC))
                    {
                        subItem.DescUUTValueStr = DecimalDigitsRound.Round(subItem.DescUUTValueStr, UUTDecimalDigits);
                        subItem.DescUUTValue = valueASC;
                    }
                    // The error values are read here, not computed; they only gain text once
                    // set-point calculation has filled them.
                    if (!Double.IsNaN(subItem.AscReadingError))
                    {
                        subItem.AscReadingErrorStr = DecimalDigitsRound.Round(subItem.AscReadingError, UUTDecimalDigits);
                    }
                    if (!Double.IsNaN(subItem.DescReadingError))
                    {
                        subItem.DescReadingErrorStr = DecimalDigitsRound.Round(subItem.DescReadingError, UUTDecimalDigits);
                    }
                    if (!Double.IsNaN(subItem.HysterisisError))
                    {
                        subItem.HysterisisErrorStr = DecimalDigitsRound.Round(subItem.HysterisisError, UUTDecimalDigits);
                    }

                    // Span of the transmitter range, computed again for each entry with the same
                    // result; for example a range of -50 to 150 gives 200.
                    double fullScaleValue = Math.Abs((this.UUTInfo as TCTransmittersGaugeInfo).TransMitterUpValue - (this.UUTInfo as TCTransmittersGaugeInfo).TransMitterDownValue);

                    if (!Double.IsNaN(subItem.AscReadingError))
                    {
                        // Error as a percentage of span: an error of 1.5 on a span of 200 gives
                        // 0.75. A zero span yields an infinite or NaN percentage. Hysteresis error
                        // gets no percentage.
                        subItem.AscReadingErrorPercent = subItem.AscReadingError / fullScaleValue * 100;
                    }
                    if (!Double.IsNaN(subItem.DescReadingError))
                    {
                        subItem.DescReadingErrorPencent = subItem.DescReadingError / fullScaleValue * 100;
                    }
                }
            }
        }

        /// <summary>
        ///   初始化
        /// </summary>
        public override void Initialize()
        {
            // UUTInfo is assumed to be a TCTransmittersGaugeInfo; any other type makes
            // processTCInfo null and reading Resolution throws.
            if (this.UUTInfo == null) return;
            Clear();
            var processTCInfo = this.UUTInfo as TCTransmittersGaugeInfo;
            // The UUT digit count follows the transmitter's resolution.
            UUTDecimalDigits = DecimalDigitsRound.GetDataDigits(processTCInfo.Resolution);
            // One extra digit for the reference, so 2 UUT digits give 3 reference digits.
            ReferenceDecimalDigits = UUTDecimalDigits + 1;
            InitilizeProfile();
        }

        /// <summary>
        /// 清除数据
        /// </summary>
        public override void Clear()
        {
            // Only the overall result and the no-pass text are reset; the two test-item statuses
            // keep their values.
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            NoPassContent = string.Empty;
            if (SourceProcessData != null)
            {
                // Each set point clears its own readings through ClearTestData; the collection and
                // its structure stay in place.
                foreach (var item in SourceProcessData) item.ClearTestData();
            }
        }

        /// <summary>
        /// 校验表单数据
        /// </summary>
        /// <returns></returns>
        public override bool IsValidData()
        {
            // Form validation is the same check as the sensor-data check used by CalculateError.
            if (!this.IsValidSensorData()) return false;
            return true;
        }

        /// <summary>
        /// 计算
        /// </summary>
        /// <returns></returns>
        public override bool Calculate()
        {
            // The builder is passed to CalculateError and its text becomes NoPassContent.
            var NoPassContentStringBuilder = new StringBuilder();
            // Returns false without touching TestResult when UUTInfo is not a TC transmitter. This
            // must run first, because CalculateError grades against ToleranceOfBase.
            if (!CalculateTolerance()) return false;
            // Errors are skipped only when both items are NotCalibration; the result then comes
            // straight from IsPass.
            if (this.TestItemOfBaseError != CalibrationRecordTestItemStatus.NotCalibration ||
                this.TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
            {
                CalculateError(NoPassContentStringBuilder);
            }

            NoPassContent = NoPassContentStringBuilder.ToString();
            // Returns true only when TestResult is Pass.
            TestResult = this.IsPass();
            return (TestResult == CalibrationRecordTestItemStatus.Pass);
        }

        /// <summary>
        /// 检查项目是否都通过
        /// </summary>
        /// <returns></returns>
        public override CalibrationRecordTestItemStatus IsPass()
        {
            // InCalibration counts as failing here: base Pass with hysteresis InCalibration gives
            // UnPass, while base Pass with hysteresis NotCalibration gives Pass.
            return this.TestItemStatusList.All(b => b == CalibrationRecordTestItemStatus.Pass || b == CalibrationRecordTestItemStatus.NotCalibration) ?
                        CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
        }

        /// <summary>
        /// 获取不合格项
        /// </summary>
        /// <returns></returns>
        public override string GetNoPassItem()
        {
            return NoPassContent;
        }

        /// <summary>
        /// 添加数据联动
        /// </summary>
        public override void DataMapping()
        {
            // Points each set point and each cycle entry back to this instance; InitilizeProfile
            // sets the same links when it builds them.
            if (this.SourceProcessData != null)
            {
                foreach (var item in this.SourceProcessData)
                {
                    item.TestData = this;
                    foreach (var subItem in item.SetPointDataList) subItem.TestData = this;
                }
            }
        }

        /// <summary>
        /// 获取压力点公差
        /// </summary>
        /// <param name="spData"></param>
        /// <returns></returns>
        public override double GetSingleSetPointTolerance(SetPointDataBase spData)
        {
            // Always NaN for this data type; per-point pass or fail is decided in CalculateError
            // through GetThisSetPointIsPassed with ToleranceOfBase.
            return double.NaN;
        }

        /// <summary>
        /// 初始化压力点数据
        /// </summary>
        /// <param name="spData"></param>
        public override void InitialSingleSetPoint(SetPointDataBase spData)
        {
        }

        /// <summary>
        /// 验证单个压力点数据
        /// </summary>
        /// <param name="spData"></param>
        /// <returns></returns>
        public override bool ValidSingleSetPoint(SetPointDataBase spData)
        {
            // Always true; validation runs over the whole collection in IsValidSensorData.
            return true;
        }

        /// <summary>
        /// 计算单个压力点数据
        /// </summary>
        /// <param name="spData"></param>
        /// <returns></returns>
        public override bool CalculateSingleSetPoint(SetPointDataBase spData)
        {
            return true;
        }

        /// <summary>
        /// 初始化校准项（从GlobalSetting中获取）
        /// </summary>
        public override void InitialCalibrationItems(ObservableCollection<CalibrationItem> calItemsSetting)
        {
            // isNew is false, so a hysteresis grade of Pass or UnPass already on record is kept
            // when the setting is InCalibration.
            InitialCalibrationItems(false, calItemsSetting);
        }

        /// <summary>
        /// 初始化测试Profile
        /// </summary>
        public override void InitilizeProfile(bool isInitilizeRefValue)
        {
            TestResult = CalibrationRecordTestItemStatus.InCalibration;
            // A fresh collection is built, dropping every earlier reading.
            SourceProcessData = new ObservableCollection<TCTransmitters_SetPointData>();
            ObservableCollection<TCTransmitters_SingleCyclePointData> dataCycle1Temp = new ObservableCollection<TCTransmitters_SingleCyclePointData>();
            // With no profile or no points, SourceProcessData stays empty and the grouped view is
            // built from an empty list.
            if (Profile != null && Profile.Points != null)
            {
                for (int i = 0; i < Profile.Points.Count; i++)
                {
                    var spData = new TCTransmitters_SetPointData(this);
                    // Each point gets Profile.Cycles entries; 5 points with 3 cycles give 5 set
                    // points and 15 entries in the flat list.
                    for (int j = 0; j < Profile.Cycles; j++)
                    {
                        var stData = new TCTransmitters_SingleCyclePointData();
                        stData.TestData = this;
                        // CycleIndex and SequenceNumber are 1-based; the flat list is ordered by
                        // point and then by cycle.
                        stData.CycleIndex = j + 1;
                        stData.SequenceNumber = i + 1;
                        stData.SetPoint = Profile.Points[i].SetPoint;
                        stData.CalibrationPoint = Profile.Points[i];
                        spData.SetPointDataList.Add(stData);
                        // The same entry objects sit in both the set point and the flat list, so
                        // edits made through the grouped view reach the set points.
                        dataCycle1Temp.Add(stData);
                    }
                    spData.SetPoint = Profile.Points[i].SetPoint;
                    spData.CalibrationPoint = Profile.Points[i];
                    SourceProcessData.Add(spData);
                }
                // Set points are rounded on the calibration points only after every entry has
                // copied its SetPoint.
                Profile.RoundSetPoint(SourceProcessData.Select(t => t.CalibrationPoint));
                SequencingService.SetCollectionSequence(SourceProcessData);
            }
            // Grouping by CycleIndex makes the view show one group per cycle.
            GroupedTestDataList = CreateGroupedTestDataList(dataCycle1Temp, "CycleIndex");
        }
        /// <summary>
        /// 得到精度等级
        /// </summary>
        /// <returns>返回精度等级</returns>
        public int GetDecimalDigitsByLengthAndRange()
        {
            // Returns the fixed value 2 and does not look at the UUT info.
            return 2;
        }

        /// <summary>
        /// 计算Tolerance 计算公式参照T0381/6.6.7
        /// </summary>
        /// <returns>是否成功</returns>
        public bool CalculateTolerance()
        {
            TCTransmittersGaugeInfo pInfo = this.UUTInfo as TCTransmittersGaugeInfo;
            // Callers such as Calculate treat false as a failed calculation.
            if (pInfo == null) return false;
            // Tolerance is the full-scale accuracy percentage applied to the span: accuracy 0.5 on
            // a range of -50 to 150 gives 0.5 × 200 / 100 = 1.0.
            this.ToleranceOfBase = Math.Abs(pInfo.FullScaleAccuracy * Math.Abs(pInfo.TransMitterUpValue - pInfo.TransMitterDownValue) / 100);
            // The displayed text is the absolute tolerance above, rounded to 3 digits, without a
            // "%" suffix.
            ToleranceOfBaseStr = string.Format("±{0}", DecimalDigitsRound.Round(this.ToleranceOfBase, 3));
            return true;
        }

        /// <summary>
        /// 计算误差
        /// </summary>
        /// <param name="NoPassContentStringBuilder"></param>
        public void CalculateError(StringBuilder NoPassContentStringBuilder)
        {
            // If any reading is invalid, nothing is computed and the previous maxima stay as they
            // were; items graded Pass go back to InCalibration.
            if (!this.IsValidSensorData())
            {
                // InCalibration then makes IsPass report UnPass, but GetIsDataCalcPass still
                // accepts it.
                if (this.TestItemOfBaseError == CalibrationRecordTestItemStatus.Pass)
                    this.TestItemOfBaseError = CalibrationRecordTestItemStatus.InCalibration;
                if (this.TestItemOfHysteresisError == CalibrationRecordTestItemStatus.Pass)
                    this.TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
            }
            else
            {
                // The set-point calculations below run before the maxima are taken, because the
                // maxima read the values they produce.
                TCTransmittersGaugeInfo pInfo = this.UUTInfo as TCTransmittersGaugeInfo;
                List<double> errorMaxCollection = new List<double>();
                double tempPosError;
                double tempNegError;
                foreach (var sItem in SourceProcessData)
                {
                    // Order matters: Calculate fills the errors, the next three derive this
                    // point's maximum reading error, its percentage and its hysteresis, and the
                    // last judges the point against ToleranceOfBase.
                    sItem.Calculate();
                    sItem.GetThisSetPintMaxValueError(UUTDecimalDigits);
                    sItem.GetThisPointMaxValueErrorPercent();
                    sItem.GetThisSetPointMaxHysteresisError(UUTDecimalDigits);
                    sItem.GetThisSetPointIsPassed(ToleranceOfBase);
                }

                // IsValidSensorData has already ensured at least one set point, so Max and Min do
                // not throw on an empty sequence.
                tempPosError = SourceProcessData.Max(t => t.ThisSetPointMaxValueEoor);
                tempNegError = SourceProcessData.Min(t => t.ThisSetPointMaxValueEoor);
                // Keeps the signed value with the larger magnitude; on equal magnitudes the Min
                // value wins, so 0.4 and -0.4 give -0.4.
                if (Math.Abs(tempPosError) > Math.Abs(tempNegError))
                {
                    this.MaxReadingError = tempPosError;
                }
                else
                {
                    this.MaxReadingError = tempNegError;
                }
                this.MaxReadingErrorStr = DecimalDigitsRound.Round(this.MaxReadingError, UUTDecimalDigits);

                tempPosError = SourceProcessData.Max(t => t.ThisSetPointMaxHysteresisError);
                tempNegError = SourceProcessData.Min(t => t.ThisSetPointMaxHysteresisError);
                if (Math.Abs(tempPosError) > Math.Abs(tempNegError))
                {
                    this.MaxHysterisisError = tempPosError;
                }
                else
                {
                    this.MaxHysterisisError = tempNegError;
                }
                this.MaxHysterisisErrorStr = DecimalDigitsRound.Round(this.MaxHysterisisError, UUTDecimalDigits);

                // The text is checked rather than the numbers, so the flag depends on what Round
                // returns.
                if (!string.IsNullOrEmpty(this.MaxReadingErrorStr) && !string.IsNullOrEmpty(this.MaxHysterisisErrorStr))
                {
                    IsAllValueCalculatedValid = true;
                }
                else
                {
                    IsAllValueCalculatedValid = false;
                }

                // The hysteresis item, unless NotCalibration, is judged against the same
                // ToleranceOfBase as the base error.
                if (Math.Abs(MaxReadingError) > Math.Abs(ToleranceOfBase))
                {
                    TestItemOfBaseError = CalibrationRecordTestItemStatus.UnPass;
                }
                else
                {
                    // The comparison is strict, so an error equal to the tolerance passes: a
                    // maximum of -1.0 against a tolerance of 1.0 is Pass.
                    TestItemOfBaseError = CalibrationRecordTestItemStatus.Pass;
                }
                // A NotCalibration hysteresis item is left as it is and does not affect IsPass.
                if (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.NotCalibration)
                {
                    if (Math.Abs(MaxHysterisisError) > Math.Abs(ToleranceOfBase))
                    {
                        TestItemOfHysteresisError = CalibrationRecordTestItemStatus.UnPass;
                    }
                    else
                    {
                        TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Pass;
                    }
                }
            }
        }

        /// <summary>
        /// 检查数据
        /// </summary>
        /// <returns></returns>
        public bool IsValidSensorData()
        {
            bool returnValue = true;
            // An empty or missing collection counts as invalid, which also shields
            // CalculateError's Max and Min.
            if (SourceProcessData == null || SourceProcessData.Count == 0) return false;
            foreach (var item in SourceProcessData)
            {
                // A set point with no cycle entries makes the whole check fail at once.
                if (item.SetPointDataList == null || item.SetPointDataList.Count == 0) return false;
                foreach (var subItem in item.SetPointDataList)
                {
                    // Scanning continues after a failure, so ValidData runs on every entry.
                    if (!subItem.ValidData())
                    {
                        returnValue = false;
                    }
                }
            }
            // True only when every entry of every set point passed ValidData.
            return returnValue;
        }
       
        /// <summary>
        /// 初始化校准项
        /// </summary>
        /// <param name="isNew">如果为新建，就使用Setting表。</param>
        public void InitialCalibrationItems(bool isNew, ObservableCollection<CalibrationItem> calItemsSetting)
        {
            // Neither testItemStatus nor pInfo is read later in this method.
            CalibrationRecordTestItemStatus testItemStatus = CalibrationRecordTestItemStatus.Unknown;
            CalibrationItem tempCalibrationItem = null;
            PressureSensorInfo pInfo = this.UUTInfo as PressureSensorInfo;

            // The base error item is reset on every call, whatever grade it had.
            TestItemOfBaseError = CalibrationRecordTestItemStatus.InCalibration;

            #region 回稳性
            // calItemsSetting must not be null, since LINQ's Where throws on a null source. When
            // no item has the code "HysteresisError", the hysteresis status is left unchanged.
            tempCalibrationItem = calItemsSetting.Where(t => t.Code == "HysteresisError").FirstOrDefault();
            if (tempCalibrationItem != null)
            {
                if (tempCalibrationItem.SelectedStatus.StatusID == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                {
                    // A new record always starts at InCalibration; an existing one keeps a grade
                    // of Pass or UnPass.
                    if (isNew || (TestItemOfHysteresisError != CalibrationRecordTestItemStatus.Pass && TestItemOfHysteresisError != CalibrationRecordTestItemStatus.UnPass))
                    {
                        TestItemOfHysteresisError = CalibrationRecordTestItemStatus.InCalibration;
                    }
                }
                else
                {
                    // Any other selected status, such as NotCalibration, is copied straight from
                    // the setting's status ID.
                    TestItemOfHysteresisError = CalibrationRecordTestItemStatus.Parse(tempCalibrationItem.SelectedStatus.StatusID);
                }
            }

            #endregion
        }

        /// <summary>
        /// Looser than IsPass: InCalibration is also accepted, so this is true unless an item holds
        /// some other status such as UnPass.
        /// </summary>
        public override bool GetIsDataCalcPass()
        {
            // Both items are checked through TestItemStatusList, base error first and hysteresis
            // second.
            bool returnResult = this.TestItemStatusList.All(b => b == CalibrationRecordTestItemStatus.Pass ||
                                                                 b == CalibrationRecordTestItemStatus.NotCalibration ||
                                                                 b == CalibrationRecordTestItemStatus.InCalibration);
            return returnResult;
        }

        /// <summary>
        /// Builds chart points only from each set point's DataCycle1 entry; a null argument or
        /// empty data gives an empty collection.
        /// </summary>
        public static ObservableCollection<ChartPoint> GetChartPointList(Process_TC_Transmitters_TestData testData)
        {
            ObservableCollection<ChartPoint> returnValue = new ObservableCollection<ChartPoint>();
            // Set points whose SetPointDataList is null or empty are skipped in both passes.
            if (testData != null && testData.SourceProcessData != null && testData.SourceProcessData.Count > 0)
            {
                // First pass, in profile order: ascending errors become Up points.
                for (int i = 0; i < testData.SourceProcessData.Count; i++)
                {
                    if (testData.SourceProcessData[i].SetPointDataList != null && testData.SourceProcessData[i].SetPointDataList.Count > 0)
                    {
                        // Every point carries the same ToleranceOfBase and UUTDecimalDigits, so
                        // the chart draws one tolerance band.
                        var calData = testData.SourceProcessData[i].DataCycle1;
                        if (calData != null)
                        {
                            // Entries whose ascending error is still NaN add no point.
                            if (!Double.IsNaN(calData.AscReadingError))
                            {
                                var item = new ChartPoint();
                                item.SetPoint = calData.SetPoint;
                                item.Error = calData.AscReadingError;
                                item.ErrorPercent = calData.AscReadingErrorPercent;
                                item.Tolerance = testData.ToleranceOfBase;
                                item.DecimalDigits = testData.UUTDecimalDigits;
                                item.Stroke = Cal2Chart.Helper.Stroke.Up;
                                returnValue.Add(item);
                            }
                        }
                    }
                }
                // Second pass, in reverse order: descending errors become Down points, so points
                // A, B and C chart as A, B, C up and then C, B, A down.
                for (int i = testData.SourceProcessData.Count - 1; i > -1; i--)
                {
                    if (testData.SourceProcessData[i].SetPointDataList != null && testData.SourceProcessData[i].SetPointDataList.Count > 0)
                    {
                        var calData = testData.SourceProcessData[i].DataCycle1;
                        if (calData != null)
                        {
                            if (!Double.IsNaN(calData.DescReadingError))
                            {
                                var item = new ChartPoint();
                                item.SetPoint = calData.SetPoint;
                                item.Error = calData.DescReadingError;
                                item.ErrorPercent = calData.DescReadingErrorPencent;
                                item.Tolerance = testData.ToleranceOfBase;
                                item.DecimalDigits = testData.UUTDecimalDigits;
                                item.Stroke = Cal2Chart.Helper.Stroke.Down;
                                returnValue.Add(item);
                            }
                        }
                    }
                }
            }
            return returnValue;
        }
    }
}
