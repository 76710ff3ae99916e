/*
 * Holds a temperature switch calibration record: a list of per-set-point switch results plus
 * record-wide test item states, tolerances and worst errors for set point and switching, along
 * with the appearance and insulation checks. Values are only stored. The record-level maximums are
 * not gathered from SwitchDataResult, and no state is set by comparing a value with its tolerance.
 * Three rounding methods apply per-instance decimal counts through the RoundDouble extension.
 */
using System.Collections.Generic;
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Base.Rounds;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Interfaces;

namespace Selbera.ACal.Dto.Reports.Process.Temperature
{
    /// <summary>
    /// 温度开关校准记录
    /// </summary>
    [TestDataModelLocator(TestDataModel.ProcessTemperatureSwitch)]
    public class TemperatureSwitchTestData : TestDataBase, IRoundErrorPercent, IRoundRefValue, IRoundUUTValue
    {
        #region Fields

        /// <summary>
        /// SwitchDataResult starts null. Each of its elements carries its own maximum errors and
        /// states, which sit alongside, not inside, the record-level ones below.
        /// </summary>
        private List<TempSwitchSetPointResult> _SwitchDataResult;
        /// <summary>
        /// Appearance and insulation items start at Pass, while the set point and switch items
        /// start at Testing, so a new record reports the measured items as still in progress.
        /// </summary>
        private TestItemState _TestItemOfAppearanceCheck = TestItemState.Pass;
        private double? _ToleranceOfSetPoint;
        private double? _MaxSetPointError;
        private double? _ToleranceOfSwitch;
        private double? _MaxSwitchError;
        /// <summary>
        /// MaxSwitchValue is kept separately from MaxSwitchError and has no tolerance field of its
        /// own.
        /// </summary>
        private double? _MaxSwitchValue;
        private TestItemState _TestItemOfSetPoint = TestItemState.Testing;
        private TestItemState _TestItemOfSwitch = TestItemState.Testing;
        private TestItemState _TestItemOfInsulationResistance = TestItemState.Pass;
        /// <summary>
        /// New records start with an insulation limit of 20 and a value of 21. The Pass state
        /// beside them is not re-derived if either number changes.
        /// </summary>
        private double? _InsulationResistanceLimitValue = 20;
        private double? _InsulationResistanceValue = 21;
        private TestItemState _TestItemOfInsulationStrength = TestItemState.Pass;

        #endregion

        /// <summary>
        /// The constructor overwrites the base Type value with the model named on the class
        /// attribute.
        /// </summary>
        public TemperatureSwitchTestData()
        {
            // The TestDataModelLocator attribute names the same model, so both must change
            // together.
            Type = TestDataModel.ProcessTemperatureSwitch;
        }

        #region Properties

        public List<TempSwitchSetPointResult> SwitchDataResult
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
        /// 该开关量的最大开关动作误差(±)
        /// </summary>
        public double? MaxSwitchError
        {
            get { return _MaxSwitchError; }

            set
            {
                _MaxSwitchError = value;
            }
        }

        /// <summary>
        /// 该开关量的最大开关动作值
        /// </summary>
        public double? MaxSwitchValue
        {
            get { return _MaxSwitchValue; }

            set
            {
                _MaxSwitchValue = value;
            }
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

        #endregion

        /// <summary>
        /// The three decimal counts default to 0. Set RefDecimals, UUTDecimals and
        /// ErrorPercentDecimals before calling the matching rounding method.
        /// </summary>
        public int RefDecimals { get; set; }

        /// <summary>
        /// Rounds via RoundDouble with RefDecimals and returns a non-nullable double, so the null
        /// distinction is lost once a value is rounded.
        /// </summary>
        public double RoundRefValue(double? d)
        {
            return d.RoundDouble(RefDecimals);
        }

        public int UUTDecimals { get; set; }

        /// <summary>
        /// UUTDecimals is independent of RefDecimals, so the unit's readings can keep a different
        /// precision, for example 1 decimal against 3 for the reference.
        /// </summary>
        public double RoundUUTValue(double? d)
        {
            return d.RoundDouble(UUTDecimals);
        }

        public int ErrorPercentDecimals { get; set; }

        /// <summary>
        /// ErrorPercentDecimals is the third separate count; percentage rounding ignores the other
        /// two.
        /// </summary>
        public double RoundErrorPercent(double? d)
        {
            return d.RoundDouble(ErrorPercentDecimals);
        }
    }
}
