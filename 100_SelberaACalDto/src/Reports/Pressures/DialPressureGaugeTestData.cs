/*
 * Holds the stored results of a dial pressure gauge test. It keeps per-set-point result lists for
 * pressure readings and electric contacts, a state and tolerance plus worst-case errors for each
 * test item, and the digit counts and resolution used to round values. The reading, hysteresis and
 * tapped-change items each pair a state, a nullable tolerance, and maxima in MPa and in percent of
 * full scale. The electric contact items keep only an MPa maximum. Every item state starts as
 * Testing and every nullable value starts as null until a calculation fills it. The Round methods
 * read the digit counts and resolution at call time, so those must be set before rounding is
 * requested.
 */
namespace Selbera.ACal.Dto.Reports.Pressures
{
    using System;
    using Selbera.ACal.Dto.Base.Rounds;
    using System.Collections.Generic;
    using Selbera.ACal.Dto.Data;
    using Selbera.ACal.Dto.Reports.TestItem;
    using Newtonsoft.Json;
    using Selbera.ACal.Dto.Interfaces;
    using Selbera.ACal.Dto.Attributes;

    [TestDataModelLocator(TestDataModel.DialPressureGauge)]
    public class DialPressureGaugeTestData : TestDataBase, IRoundByResolution, IRoundErrorPercent, IRoundRefValue, IRoundUUTValue
    {
        //压力仪器检定/校准设定点结果
        private List<DialPressureGaugeSetPointResult> _PressureDataResult;

        /// <summary>
        /// Null until assigned, since the backing field has no initializer; a caller must create
        /// the list before adding set-point results.
        /// </summary>
        public List<DialPressureGaugeSetPointResult> PressureDataResult
        {
            get { return _PressureDataResult; }
            set { _PressureDataResult = value; }
        }

        //压力仪器检定/校准电接点设定点结果
        private List<ElectricContactPressureGaugeSetPointResult> _ElectricContactDataResult;

        /// <summary>
        /// Also null until assigned, and kept apart from PressureDataResult so contact set points
        /// never mix with reading set points.
        /// </summary>
        public List<ElectricContactPressureGaugeSetPointResult> ElectricContactDataResult
        {
            get { return _ElectricContactDataResult; }
            set { _ElectricContactDataResult = value; }
        }

        //是否有电接点校准项
        private bool _IsCalElectricContactData = false;
        /// <summary>
        /// Defaults to false, so a new record carries no electric contact item until a caller sets
        /// this.
        /// </summary>
        public bool IsCalElectricContactData
        {
            get { return _IsCalElectricContactData; }
            set { _IsCalElectricContactData = value; }
        }

        /// <summary>
        /// Stamps the inherited Type with the dial gauge model, so every new record identifies its
        /// model without the caller doing it.
        /// </summary>
        public DialPressureGaugeTestData()
        {
            Type = TestDataModel.DialPressureGauge;
        }

        #region 示值误差/滞后误差
        //示值允许误差
        private TestItemState _TestItemOfReadingError = TestItemState.Testing;
        /// <summary>
        /// Starts as Testing, like every other item state in this class, so an item reads as
        /// undecided until its result is judged.
        /// </summary>
        public TestItemState TestItemOfReadingError
        {
            get { return _TestItemOfReadingError; }
            set { _TestItemOfReadingError = value; }
        }

        //示值允许误差值
        private double? _ToleranceOfReading = null;
        /// <summary>
        /// Null means no tolerance has been worked out yet; it stays null until something assigns
        /// it, as do the other nullable values here.
        /// </summary>
        public double? ToleranceOfReading
        {
            get { return _ToleranceOfReading; }
            set { _ToleranceOfReading = value; }
        }

        //最大示值误差(MPa)
        private double? _MaxReadingError = null;
        public double? MaxReadingError
        {
            get { return _MaxReadingError; }
            set { _MaxReadingError = value; }
        }

        //最大示值误差(%FS)
        private double? _MaxReadingErrorPercent = null;
        /// <summary>
        /// Holds the same worst reading error as MaxReadingError, but as percent of full scale, so
        /// both forms are stored side by side.
        /// </summary>
        public double? MaxReadingErrorPercent
        {
            get { return _MaxReadingErrorPercent; }
            set { _MaxReadingErrorPercent = value; }
        }

        //滞后误差允许误差
        private TestItemState _TestItemOfHysteresisError = TestItemState.Testing;
        public TestItemState TestItemOfHysteresisError
        {
            get { return _TestItemOfHysteresisError; }
            set { _TestItemOfHysteresisError = value; }
        }

        //滞后误差允许误差值
        private double? _ToleranceOfHysteresisError = null;
        public double? ToleranceOfHysteresisError
        {
            get { return _ToleranceOfHysteresisError; }
            set { _ToleranceOfHysteresisError = value; }
        }

        //最大滞后误差(MPa)
        private double? _MaxHysteresisError = null;
        public double? MaxHysteresisError
        {
            get { return _MaxHysteresisError; }
            set { _MaxHysteresisError = value; }
        }

        //最大滞后误差(%FS)
        private double? _MaxHysteresisErrorPercent = null;
        public double? MaxHysteresisErrorPercent
        {
            get { return _MaxHysteresisErrorPercent; }
            set { _MaxHysteresisErrorPercent = value; }
        }

        //棘轮误差允许误差
        private TestItemState _TestItemOfTappedChanges = TestItemState.Testing;
        /// <summary>
        /// The tapped-change item follows the same pattern of state, tolerance and two-unit maximum
        /// as the reading and hysteresis items.
        /// </summary>
        public TestItemState TestItemOfTappedChanges
        {
            get { return _TestItemOfTappedChanges; }
            set { _TestItemOfTappedChanges = value; }
        }

        //棘轮误差误差值
        private double? _ToleranceOfTappedChanges = null;
        public double? ToleranceOfTappedChanges
        {
            get { return _ToleranceOfTappedChanges; }
            set { _ToleranceOfTappedChanges = value; }
        }

        //最大棘轮误差误差(MPa)
        private double? _MaxTappedChanges = null;
        public double? MaxTappedChanges
        {
            get { return _MaxTappedChanges; }
            set { _MaxTappedChanges = value; }
        }
        //最大棘轮误差误差(%FS)
        private double? _MaxTappedChangesPercent = null;
        public double? MaxTappedChangesPercent
        {
            get { return _MaxTappedChangesPercent; }
            set { _MaxTappedChangesPercent = value; }
        }

        #endregion
        #region 电接点
        //电接点误差允许误差
        private TestItemState _TestItemOfElectricContactSetPointError = TestItemState.Testing;
        public TestItemState TestItemOfElectricContactSetPointError
        {
            get { return _TestItemOfElectricContactSetPointError; }
            set { _TestItemOfElectricContactSetPointError = value; }
        }

        //电接点允许误差
        private double? _ToleranceOfElectricContactSetPointDeviation = null;
        public double? ToleranceOfElectricContactSetPointDeviation
        {
            get { return _ToleranceOfElectricContactSetPointDeviation; }
            set { _ToleranceOfElectricContactSetPointDeviation = value; }
        }

        //磁电保持式电接点的允许误差，磁电的收到的后、中、前位精度的水平
        private double? _ToleranceOfElectricContactSetPointDeviationMegnetic = null;
        /// <summary>
        /// Holds a separate tolerance for magnetic-hold electric contacts, next to the general one
        /// in ToleranceOfElectricContactSetPointDeviation, so the two contact kinds can be judged
        /// against different limits.
        /// </summary>
        public double? ToleranceOfElectricContactSetPointDeviationMegnetic
        {
            get { return _ToleranceOfElectricContactSetPointDeviationMegnetic; }
            set { _ToleranceOfElectricContactSetPointDeviationMegnetic = value; }
        }

        //电接点误差(MPa)
        private double? _MaxElectricContactSetPointDeviation = null;
        /// <summary>
        /// Only an MPa maximum is kept for the contact set point deviation; unlike the reading
        /// items, there is no percent-of-full-scale counterpart.
        /// </summary>
        public double? MaxElectricContactSetPointDeviation
        {
            get { return _MaxElectricContactSetPointDeviation; }
            set { _MaxElectricContactSetPointDeviation = value; }
        }

        //回差允许误差
        private TestItemState _TestItemOfElectricContactDifferentialGapError = TestItemState.Testing;
        public TestItemState TestItemOfElectricContactDifferentialGapError
        {
            get { return _TestItemOfElectricContactDifferentialGapError; }
            set { _TestItemOfElectricContactDifferentialGapError = value; }
        }

        //回差允许误差值
        private double? _ToleranceOfElectricContactDifferentialGap = null;
        public double? ToleranceOfElectricContactDifferentialGap
        {
            get { return _ToleranceOfElectricContactDifferentialGap; }
            set { _ToleranceOfElectricContactDifferentialGap = value; }
        }

        //电接点回差最大误差
        private double? _MaxElectricContactDifferentialGap = null;
        /// <summary>
        /// Like the contact deviation, the differential gap maximum has only this one stored form.
        /// </summary>
        public double? MaxElectricContactDifferentialGap
        {
            get { return _MaxElectricContactDifferentialGap; }
            set { _MaxElectricContactDifferentialGap = value; }
        }
        #endregion

        #region 压力值、误差小数位数
        //压力值 误差小数位数
        private int _RefDecimals = 0;
        /// <summary>
        /// Digit count for reference values; it is 0 until set, and RoundRefValue passes whatever
        /// is stored here at the moment of the call.
        /// </summary>
        public int RefDecimals
        {
            get { return _RefDecimals; }
            set { _RefDecimals = value; }
        }

        /// <summary>
        /// Delegates to DecimalDigitsRound.RoundDouble with RefDecimals; this is the member that
        /// IRoundRefValue exposes.
        /// </summary>
        public double RoundRefValue(double? d)
        {
            return DecimalDigitsRound.RoundDouble(d, RefDecimals);
        }

        private int _UUTDecimals = 0;
        public int UUTDecimals
        {
            get { return _UUTDecimals; }
            set { _UUTDecimals = value; }
        }
        /// <summary>
        /// Works like RoundRefValue but passes UUTDecimals, so reference and device values get
        /// independent digit counts. For example, RefDecimals 3 and UUTDecimals 2 send 3 and 2 for
        /// the two readings of one point.
        /// </summary>
        public double RoundUUTValue(double? d)
        {
            return DecimalDigitsRound.RoundDouble(d, UUTDecimals);
        }

        /// <summary>
        /// JsonIgnore makes Newtonsoft.Json skip this field on both write and read. Because it has
        /// no initializer, it is null on a new or deserialized object and must be filled in memory
        /// before use. The same holds for the two lists after it.
        /// </summary>
        [JsonIgnore]
        public List<double> SystemAccuracyLevelList;

        [JsonIgnore]
        public List<double> SystemAccuracyLevelListTolerance0_90;

        [JsonIgnore]
        public List<double> SystemAccuracyLevelListTolerance90_100;

        //仪器的分辨力
        private double _Resolution = 0.0;
        /// <summary>
        /// Resolution and EstimatedAccuracy both start at 0.0 and are passed together to
        /// RoundByResolution, so both should be set before that call.
        /// </summary>
        public double Resolution
        {
            get { return _Resolution; }
            set { _Resolution = value; }
        }

        //示值的估计值
        private double _EstimatedAccuracy = 0.0;
        public double EstimatedAccuracy
        {
            get { return _EstimatedAccuracy; }
            set { _EstimatedAccuracy = value; }
        }

        /// <summary>
        /// Unlike the other Round methods, this one uses no digit count; it hands Resolution and
        /// EstimatedAccuracy to DecimalDigitsRound.RoundDoubleDataByResolution.
        /// </summary>
        public double RoundByResolution(double? d)
        {
            return DecimalDigitsRound.RoundDoubleDataByResolution(d, Resolution, EstimatedAccuracy);
        }

        private int _ErrorPercentDecimals = 0;
        public int ErrorPercentDecimals
        {
            get { return _ErrorPercentDecimals; }
            set { _ErrorPercentDecimals = value; }
        }

        /// <summary>
        /// Percent-of-full-scale values get their own digit count, ErrorPercentDecimals, kept apart
        /// from the pressure value digit counts.
        /// </summary>
        public double RoundErrorPercent(double? d)
        {
            return DecimalDigitsRound.RoundDouble(d, ErrorPercentDecimals);
        }
        #endregion
    }
}
