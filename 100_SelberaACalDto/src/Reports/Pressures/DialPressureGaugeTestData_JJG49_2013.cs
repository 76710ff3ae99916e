/*
 * Holds the state and results of one dial pressure gauge verification run under the
 * DialPressureGauge_JJG49_2013 model, which the locator attribute and the constructor both tie to
 * this class. Each test item pairs a TestItemState verdict with a TestResultItemWithBool detail
 * object, and the reading, hysteresis and tapping items add an allowed value, a maximum found and,
 * for three of them, a percent form. Per-point results live in PressureDataResult. The four
 * rounding methods implement the rounding interfaces by passing this instance's Resolution,
 * EstimatedAccuracy or decimal-count settings to DecimalDigitsRound, so those settings must be
 * filled before any value is rounded.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Base.Rounds;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Interfaces;
using Selbera.ACal.Dto.Reports.TestItem;

namespace Selbera.ACal.Dto.Reports.Pressures
{
    //JJG 2013年版 压力表检定规程
    [TestDataModelLocator(Data.TestDataModel.DialPressureGauge_JJG49_2013)]
    public class DialPressureGaugeTestData_JJG49_2013 : TestDataBase, IRoundByResolution, IRoundErrorPercent, IRoundRefValue, IRoundUUTValue
    {
        /// <summary>
        /// Sets the inherited Type to the same model key the locator attribute uses, so the
        /// attribute and the runtime Type agree.
        /// </summary>
        public DialPressureGaugeTestData_JJG49_2013()
        {
            Type = Data.TestDataModel.DialPressureGauge_JJG49_2013;
        }
        #region 施加压力方式的检查
        /// <summary>
        /// Starts as Pass, as do the zero-error and pointer-smoothness verdicts. A run that never
        /// sets them therefore reports them as passed, not as pending.
        /// </summary>
        private TestItemState _TestItemOfAppearanceCheck = TestItemState.Pass;
        public TestItemState TestItemOfAppearanceCheck
        {
            get { return _TestItemOfAppearanceCheck; }
            set { _TestItemOfAppearanceCheck = value; }
        }
        /// <summary>
        /// The detail object has no initializer and stays null until assigned. The same holds for
        /// every other ...Info property in this class.
        /// </summary>
        public TestResultItemWithBool TestItemOfAppearanceCheckInfo
        {
            get;
            set;
        }
        #endregion

        #region 零位误差是否检定
        private TestItemState _TestItemOfIsPassZeroError = TestItemState.Pass;
        public TestItemState TestItemOfIsPassZeroError
        {
            get { return _TestItemOfIsPassZeroError; }
            set { _TestItemOfIsPassZeroError = value; }
        }
        public TestResultItemWithBool TestItemOfIsPassZeroErrorInfo
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// 压力有效测量点
        /// </summary>
        private List<PrecisionDialPressureGaugeSetPointResult> _PressureDataResult;
        /// <summary>
        /// Null until assigned; nothing in this class creates the list, so readers must handle a
        /// null list as well as an empty one.
        /// </summary>
        public List<PrecisionDialPressureGaugeSetPointResult> PressureDataResult
        {
            get { return _PressureDataResult; }
            set { _PressureDataResult = value; }
        }

        /// <summary>
        /// 测试计量标准器示值
        /// </summary>
        public bool RefValueCalculating
        {
            get;
            set;
        }

        /// <summary>
        /// 无轻敲时计算值
        /// </summary>
        public bool NotTappedValueCalculating
        {
            get;
            set;
        }

        /// <summary>
        /// 测试读数误差结论
        /// </summary>
        private TestItemState _TestItemOfReadingError = TestItemState.Testing;
        /// <summary>
        /// Starts as Testing, as do the hysteresis and tapping verdicts, so these three stay
        /// pending until a result is written.
        /// </summary>
        public TestItemState TestItemOfReadingError
        {
            get { return _TestItemOfReadingError; }
            set { _TestItemOfReadingError = value; }
        }
        public TestResultItemWithBool TestItemOfReadingErrorInfo
        {
            get;
            set;
        }

        /// <summary>
        /// 读数误差允许值
        /// </summary>
        private double? _ToleranceOfReading;
        /// <summary>
        /// The allowed value, the maximum error and the percent maximum below are independent
        /// fields, and nothing here derives one from another. Whoever writes one must keep the
        /// others consistent, and each is null until set.
        /// </summary>
        public double? ToleranceOfReading
        {
            get { return _ToleranceOfReading; }
            set { _ToleranceOfReading = value; }
        }
        /// <summary>
        /// 最大读数误差
        /// </summary>
        private double? _MaxReadingError;
        public double? MaxReadingError
        {
            get { return _MaxReadingError; }
            set { _MaxReadingError = value; }
        }
        /// <summary>
        /// 最大读数误差百分比数值
        /// </summary>
        private double? _MaxReadingErrorPercent;
        public double? MaxReadingErrorPercent
        {
            get { return _MaxReadingErrorPercent ; }
            set { _MaxReadingErrorPercent = value; }
        }

        /// <summary>
        /// 测试回程误差结论
        /// </summary>
        private TestItemState _TestItemOfHysteresisError = TestItemState.Testing;
        public TestItemState TestItemOfHysteresisError
        {
            get { return _TestItemOfHysteresisError; }
            set { _TestItemOfHysteresisError = value; }
        }
        public TestResultItemWithBool TestItemOfHysteresisErrorInfo
        {
            get;
            set;
        }
        /// <summary>
        /// 回程误差允许值
        /// </summary>
        private double? _ToleranceOfHysteresisError;
        public double? ToleranceOfHysteresisError
        {
            get { return _ToleranceOfHysteresisError; }
            set { _ToleranceOfHysteresisError = value; }
        }
        /// <summary>
        /// 最大回程差
        /// </summary>
        private double? _MaxHysteresisError;
        public double? MaxHysteresisError
        {
            get { return _MaxHysteresisError; }
            set { _MaxHysteresisError = value; }
        }
        /// <summary>
        ///  最大回程差百分比数值
        /// </summary>
        private double? _MaxHysteresisErrorPercent;
        public double? MaxHysteresisErrorPercent
        {
            get { return _MaxHysteresisErrorPercent; }
            set { _MaxHysteresisErrorPercent = value; }
        }

        /// <summary>
        /// 测试轻敲位移误差结论
        /// </summary>
        private TestItemState _TestItemOfTappedChanges = TestItemState.Testing;
        public TestItemState TestItemOfTappedChanges
        {
            get { return _TestItemOfTappedChanges; }
            set { _TestItemOfTappedChanges = value; }
        }
        public TestResultItemWithBool TestItemOfTappedChangesInfo
        {
            get;
            set;
        }
        /// <summary>
        /// 轻敲位移允许值
        /// </summary>
        private double? _ToleranceOfTappedChanges;
        public double? ToleranceOfTappedChanges
        {
            get { return _ToleranceOfTappedChanges; }
            set { _ToleranceOfTappedChanges = value; }
        }
        /// <summary>
        /// 最大轻敲位移
        /// </summary>
        private double? _MaxTappedChanges;
        public double? MaxTappedChanges
        {
            get { return _MaxTappedChanges; }
            set { _MaxTappedChanges = value; }
        }
        /// <summary>
        /// 最大轻敲位移百分比数值
        /// </summary>
        private double? _MaxTappedChangesPercent;
        public double? MaxTappedChangesPercent
        {
            get { return _MaxTappedChangesPercent; }
            set { _MaxTappedChangesPercent = value; }
        }

        /// <summary>
        /// 测试线性误差结论
        /// </summary>
        private TestItemState _TestItemOfNonLinear = TestItemState.NotTesting;
        /// <summary>
        /// The only verdict that starts as NotTesting. Unlike its siblings, the linear-error item
        /// has no percent field.
        /// </summary>
        public TestItemState TestItemOfNonLinear
        {
            get { return _TestItemOfNonLinear; }
            set { _TestItemOfNonLinear = value; }
        }
        public TestResultItemWithBool TestItemOfNonLinearInfo
        {
            get;
            set;
        }
        /// <summary>
        /// 线性误差允许值
        /// </summary>
        private double? _ToleranceOfNonLinearError;
        public double? ToleranceOfNonLinearError
        {
            get { return _ToleranceOfNonLinearError; }
            set { _ToleranceOfNonLinearError = value; }
        }
        /// <summary>
        /// 最大线性误差
        /// </summary>
        private double? _MaxNonLinearError;
        public double? MaxNonLinearError
        {
            get { return _MaxNonLinearError; }
            set { _MaxNonLinearError = value; }
        }

        /// <summary>
        /// 测试指针平稳度结论
        /// </summary>
        private TestItemState _TestItemOfIndicatorSmothness = TestItemState.Pass;
        public TestItemState TestItemOfIndicatorSmothness
        {
            get { return _TestItemOfIndicatorSmothness; }
            set { _TestItemOfIndicatorSmothness = value; }
        }
        public TestResultItemWithBool TestItemOfIndicatorSmothnessInfo
        {
            get;
            set;
        }


        #region 计算准确度等级和轻敲位移计算用数组
        /// <summary>
        /// Public fields marked JsonIgnore are left out of Newtonsoft.Json output and are not
        /// restored on deserialization. After a round trip they are null until the caller fills
        /// them again, since neither has an initializer and the constructor does not set them.
        /// </summary>
        [JsonIgnore]
        public List<double> SystemAccuracyLevelList_300Box;
        [JsonIgnore]
        public List<double> SystemAccuracyToleranceOfTappingList_300Box;
        #endregion

        /// <summary>
        /// 分辨力
        /// </summary>
        public double Resolution { get; set; }
        /// <summary>
        /// 系统最大允许误差或系统额定准确度等级数值值
        /// </summary>
        public double EstimatedAccuracy { get; set; }
        /// <summary>
        /// Rounds using both Resolution and EstimatedAccuracy as they are at call time. Both
        /// default to 0, so a call made before they are set passes zeros to DecimalDigitsRound.
        /// </summary>
        public double RoundByResolution(double? d)
        {
            return DecimalDigitsRound.RoundDoubleDataByResolution(d, this.Resolution, this.EstimatedAccuracy);
        }

        /// <summary>
        /// Defaults to 0 until set. The same holds for RefDecimals and UUTDecimals.
        /// </summary>
        public int ErrorPercentDecimals
        {
            get;
            set;
        }
        /// <summary>
        /// Rounds a percent error to ErrorPercentDecimals digits. For example, with
        /// ErrorPercentDecimals = 2, the value and 2 are handed to DecimalDigitsRound.RoundDouble.
        /// </summary>
        public double RoundErrorPercent(double? d)
        {
            return DecimalDigitsRound.RoundDouble(d, ErrorPercentDecimals);
        }

        public int RefDecimals
        {
            get;
            set;
        }
        /// <summary>
        /// Reference-standard readings use their own digit count, RefDecimals, separate from the
        /// count used for the gauge under test.
        /// </summary>
        public double RoundRefValue(double? d)
        {
            return DecimalDigitsRound.RoundDouble(d, RefDecimals);
        }

        public int UUTDecimals
        {
            get;
            set;
        }
        /// <summary>
        /// Readings of the gauge under test are rounded to UUTDecimals digits, which is independent
        /// of RefDecimals.
        /// </summary>
        public double RoundUUTValue(double? d)
        {
            return DecimalDigitsRound.RoundDouble(d, UUTDecimals);
        }
    }
}
