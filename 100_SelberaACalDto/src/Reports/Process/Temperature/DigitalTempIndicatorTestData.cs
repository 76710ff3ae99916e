/*
 * Collects what is recorded when calibrating a digital temperature indicator: per-set-point
 * reading results, switch results, and, for each test item, a state plus a tolerance and a
 * worst-case value. The test items are appearance, reading error, hysteresis, insulation,
 * stability, drift, power-on shift, set point and switching. It is a plain data holder: no member
 * compares a value with its tolerance or sets a state, so callers that evaluate the readings fill
 * those in. Three rounding methods format reference, UUT and percent values using decimal counts
 * held on the same instance, and those counts default to 0 until assigned.
 */
using System.Collections.Generic;
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Base.Rounds;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Interfaces;

namespace Selbera.ACal.Dto.Reports.Process.Temperature
{
    /// <summary>
    /// 数显温度表校准记录
    /// </summary>
    [TestDataModelLocator(TestDataModel.ProcessDigitalTempIndicator)]
    public class DigitalTempIndicatorTestData : TestDataBase, IRoundErrorPercent, IRoundRefValue, IRoundUUTValue
    {
        #region Fields

        /// <summary>
        /// Both result lists start null and are never created here, so readers must handle a null
        /// list as well as an empty one.
        /// </summary>
        private List<DigitalTempIndicatorSetPointResult> _SourceDataResult;
        private List<DigitalTempIndicatorSwitchSetPointResult> _SwitchDataResult;
        /// <summary>
        /// Checks that need no measurement start at Pass, while measured items such as reading
        /// error start at Testing. An untouched record therefore shows its measured items as still
        /// in progress.
        /// </summary>
        private TestItemState _TestItemOfAppearanceCheck = TestItemState.Pass;
        private TestItemState _TestItemOfReadingError = TestItemState.Testing;
        private double? _ToleranceOfReading;
        private double? _MaxReadingError;

        /// <summary>
        /// FullError and ZeroError have no state or tolerance of their own in this class; they are
        /// only stored beside the reading-error fields.
        /// </summary>
        private double? _FullError;
        private double? _ZeroError;

        private TestItemState _TestItemOfHysteresisError = TestItemState.Testing;
        private double? _ToleranceOfHysteresis;
        private double? _MaxHysteresisError;

        private TestItemState _TestItemOfInsulationResistance = TestItemState.Pass;
        /// <summary>
        /// A new record starts with a limit of 20, a value of 21 and a Pass state. Nothing here
        /// re-derives the state if either number changes.
        /// </summary>
        private double? _InsulationResistanceLimitValue = 20;
        private double? _InsulationResistanceValue = 21;

        private TestItemState _TestItemOfInsulationStrength = TestItemState.Pass;
        private TestItemState _TestItemOfStability = TestItemState.Testing;

        //ReSharper disable once InconsistentNaming
        private TestItemState _IsPassIndicationFlu = TestItemState.Testing;
        /// <summary>
        /// IndicationFluTolance and IndicationFluValue sit beside IsPassIndicationFlu, but the
        /// state is never computed from them.
        /// </summary>
        private double? _IndicationFluTolance;
        private double? _IndicationFluValue;

        //ReSharper disable once InconsistentNaming
        private TestItemState _IsPassIndicationShift = TestItemState.Testing;
        /// <summary>
        /// The seven shift readings are kept as strings, unlike the numeric fields. Any arithmetic
        /// on them needs parsing by the caller, and an empty or non-numeric entry is stored as
        /// given.
        /// </summary>
        private string _FirstShiftValue;
        private string _SecondShiftValue;
        private string _ThirdShiftValue;
        private string _FourthShiftValue;
        private string _FifthShiftValue;
        private string _SixthShiftValue;
        private string _SeventhShiftValue;
        /// <summary>
        /// ShiftTolance and ShiftValue are numeric and independent of the seven strings above;
        /// ShiftValue is not calculated from them here.
        /// </summary>
        private double? _ShiftTolance;
        private double? _ShiftValue;

        private TestItemState _TestItemOfKeepWorking = TestItemState.Testing;
        /// <summary>
        /// The set point and switch items each carry a Testing state, a tolerance and a maximum
        /// error. These mirror the per-set-point entries in SwitchDataResult, but the class does
        /// not aggregate that list into these fields.
        /// </summary>
        private TestItemState _TestItemOfSetPoint = TestItemState.Testing;
        private double? _ToleranceOfSetPoint;
        private double? _MaxSetPointError;

        private TestItemState _TestItemOfSwitch = TestItemState.Testing;
        private double? _ToleranceOfSwitch;
        private double? _MaxSwitchError;

        #endregion

        /// <summary>
        /// The constructor overwrites the Type value set by the base class with the model named on
        /// the class attribute.
        /// </summary>
        public DigitalTempIndicatorTestData()
        {
            // The TestDataModelLocator attribute on the class names the same model, so a change to
            // one needs the same change to the other.
            Type = TestDataModel.ProcessDigitalTempIndicator;
        }

        #region Properties

        public List<DigitalTempIndicatorSetPointResult> SourceDataResult
        {
            get { return _SourceDataResult; }
            set { _SourceDataResult = value; }
        }

        /// <summary>
        /// Switch results are held apart from SourceDataResult. Nothing here ties the two lists
        /// together, so their lengths and orders may differ.
        /// </summary>
        public List<DigitalTempIndicatorSwitchSetPointResult> SwitchDataResult
        {
            get { return _SwitchDataResult; }
            set { _SwitchDataResult = value; }
        }

        /// <summary>
        /// 外观和初步检查的测试项结果
        /// </summary>
        public TestItemState TestItemOfAppearanceCheck
        {
            get { return _TestItemOfAppearanceCheck; }
            set { _TestItemOfAppearanceCheck = value; }
        }

        /// <summary>
        /// 在各测量点的示值误差的测试项结果
        /// </summary>
        public TestItemState TestItemOfReadingError
        {
            get { return _TestItemOfReadingError; }
            set { _TestItemOfReadingError = value; }
        }

        /// <summary>
        /// 示值误差的允许的误差范围(±)多个以竖线分隔
        /// </summary>
        public double? ToleranceOfReading
        {
            get { return _ToleranceOfReading; }
            set { _ToleranceOfReading = value; }
        }

        /// <summary>
        /// 该仪表的最大示值误差(±)
        /// </summary>
        public double? MaxReadingError
        {
            get { return _MaxReadingError; }
            set { _MaxReadingError = value; }
        }

        /// <summary>
        /// 量程调整满示值误差
        /// </summary>
        public double? FullError
        {
            get { return _FullError; }
            set { _FullError = value; }
        }

        /// <summary>
        /// 量程调整零示值误差
        /// </summary>
        public double? ZeroError
        {
            get { return _ZeroError; }
            set { _ZeroError = value; }
        }

        /// <summary>
        /// 回差的测试项结果
        /// </summary>
        public TestItemState TestItemOfHysteresisError
        {
            get { return _TestItemOfHysteresisError; }
            set { _TestItemOfHysteresisError = value; }
        }

        /// <summary>
        /// 回差的允许范围(±)
        /// </summary>
        public double? ToleranceOfHysteresis
        {
            get { return _ToleranceOfHysteresis; }
            set { _ToleranceOfHysteresis = value; }
        }

        /// <summary>
        /// 该仪表的最大回差误差绝对值
        /// </summary>
        public double? MaxHysteresisError
        {
            get { return _MaxHysteresisError; }
            set { _MaxHysteresisError = value; }
        }

        /// <summary>
        /// 外壳和接线端子以及外壳和接地端之间的绝缘电阻的测试项结果
        /// </summary>
        public TestItemState TestItemOfInsulationResistance
        {
            get { return _TestItemOfInsulationResistance; }
            set { _TestItemOfInsulationResistance = value; }
        }

        /// <summary>
        /// 外壳和接线端子以及外壳和接地端之间的绝缘电阻限制值
        /// </summary>
        public double? InsulationResistanceLimitValue
        {
            get { return _InsulationResistanceLimitValue; }
            set { _InsulationResistanceLimitValue = value; }
        }

        /// <summary>
        /// 外壳和接线端子以及外壳和接地端之间的绝缘电阻值
        /// </summary>
        public double? InsulationResistanceValue
        {
            get { return _InsulationResistanceValue; }
            set { _InsulationResistanceValue = value; }
        }

        /// <summary>
        /// 外壳和接线端子以及外壳和接地端之间的绝缘强度的测试项结果
        /// </summary>
        public TestItemState TestItemOfInsulationStrength
        {
            get { return _TestItemOfInsulationStrength; }
            set { _TestItemOfInsulationStrength = value; }
        }

        /// <summary>
        /// 稳定性的测试项结果
        /// </summary>
        public TestItemState TestItemOfStability
        {
            get { return _TestItemOfStability; }
            set { _TestItemOfStability = value; }
        }

        /// <summary>
        /// 示值漂移是否符合要求
        /// </summary>
        public TestItemState IsPassIndicationFlu
        {
            get { return _IsPassIndicationFlu; }
            set { _IsPassIndicationFlu = value; }
        }

        /// <summary>
        /// 示值漂移允许范围(±)
        /// </summary>
        public double? IndicationFluTolance
        {
            get { return _IndicationFluTolance; }

            set { _IndicationFluTolance = value; }
        }

        /// <summary>
        /// 该仪表的示值漂移误差
        /// </summary>
        public double? IndicationFluValue
        {
            get { return _IndicationFluValue; }
            set { _IndicationFluValue = value; }
        }

        /// <summary>
        /// 接通电源时输出改变是否符合要求
        /// </summary>
        public TestItemState IsPassIndicationShift
        {
            get { return _IsPassIndicationShift; }
            set { _IsPassIndicationShift = value; }
        }

        /// <summary>
        /// Each shift property passes its string through untouched, and each stays null until
        /// assigned.
        /// </summary>
        public string FirstShiftValue
        {
            get { return _FirstShiftValue; }
            set { _FirstShiftValue = value; }
        }

        public string SecondShiftValue
        {
            get { return _SecondShiftValue; }
            set { _SecondShiftValue = value; }
        }

        public string ThirdShiftValue
        {
            get { return _ThirdShiftValue; }
            set { _ThirdShiftValue = value; }
        }

        public string FourthShiftValue
        {
            get { return _FourthShiftValue; }

            set { _FourthShiftValue = value; }
        }

        public string FifthShiftValue
        {
            get { return _FifthShiftValue; }

            set { _FifthShiftValue = value; }
        }

        public string SixthShiftValue
        {
            get { return _SixthShiftValue; }

            set { _SixthShiftValue = value; }
        }

        public string SeventhShiftValue
        {
            get { return _SeventhShiftValue; }

            set { _SeventhShiftValue = value; }
        }

        /// <summary>
        /// 输出改变  允许范围(±)
        /// </summary>
        public double? ShiftTolance
        {
            get { return _ShiftTolance; }

            set { _ShiftTolance = value; }
        }

        /// <summary>
        /// 输出改变误差
        /// </summary>
        public double? ShiftValue
        {
            get { return _ShiftValue; }
            set { _ShiftValue = value; }
        }

        /// <summary>
        /// 保持工作的测试项结果
        /// </summary>
        public TestItemState TestItemOfKeepWorking
        {
            get { return _TestItemOfKeepWorking; }
            set { _TestItemOfKeepWorking = value; }
        }

        /// <summary>
        /// 设定值的测试项结果
        /// </summary>
        public TestItemState TestItemOfSetPoint
        {
            get { return _TestItemOfSetPoint; }
            set { _TestItemOfSetPoint = value; }
        }

        /// <summary>
        /// 设定值的允许的误差范围
        /// </summary>
        public double? ToleranceOfSetPoint
        {
            get { return _ToleranceOfSetPoint; }

            set
            {
                _ToleranceOfSetPoint = value;
            }
        }

        /// <summary>
        /// 该设定值的最大设定误差
        /// </summary>
        public double? MaxSetPointError
        {
            get { return _MaxSetPointError; }

            set
            {
                _MaxSetPointError = value;
            }
        }

        /// <summary>
        /// 开关量的测试项结果
        /// </summary>
        public TestItemState TestItemOfSwitch
        {
            get { return _TestItemOfSwitch; }

            set
            {
                _TestItemOfSwitch = value;
            }
        }

        /// <summary>
        /// 开关量的允许的误差范围
        /// </summary>
        public double? ToleranceOfSwitch
        {
            get { return _ToleranceOfSwitch; }

            set
            {
                _ToleranceOfSwitch = value;
            }
        }

        /// <summary>
        /// 该开关量的最大开关动作误差
        /// </summary>
        public double? MaxSwitchError
        {
            get { return _MaxSwitchError; }

            set
            {
                _MaxSwitchError = value;
            }
        }

        #endregion

        /// <summary>
        /// RefDecimals is an auto-property defaulting to 0, so RoundRefValue works with 0 decimal
        /// places until a count is assigned.
        /// </summary>
        public int RefDecimals { get; set; }

        /// <summary>
        /// Delegates to the RoundDouble extension on double?, passing RefDecimals. The return type
        /// is a non-nullable double, so a null input cannot come back as null; the caller gets
        /// whatever RoundDouble produces for it.
        /// </summary>
        public double RoundRefValue(double? d)
        {
            return d.RoundDouble(RefDecimals);
        }

        public int UUTDecimals { get; set; }

        /// <summary>
        /// Same pattern as RoundRefValue but with UUTDecimals, so reference and UUT values can
        /// carry different precision, for example RefDecimals 3 with UUTDecimals 1.
        /// </summary>
        public double RoundUUTValue(double? d)
        {
            return d.RoundDouble(UUTDecimals);
        }

        public int ErrorPercentDecimals { get; set; }

        /// <summary>
        /// Uses ErrorPercentDecimals, a third count independent of the other two. A caller rounding
        /// percents must set it, or rounding uses 0 decimals.
        /// </summary>
        public double RoundErrorPercent(double? d)
        {
            return d.RoundDouble(ErrorPercentDecimals);
        }
    }
}
