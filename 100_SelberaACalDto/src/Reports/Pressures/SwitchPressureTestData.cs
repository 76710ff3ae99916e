/*
 * Holds the stored results of a pressure switch test. It keeps per-set-point results plus a state,
 * tolerance and worst-case values for set-point deviation and dead band. Unlike the gauge records,
 * it stores a minimum and a maximum tolerance for the dead band. It has no device-reading digit
 * count, so it rounds only reference values and percent values. Both Round methods read their
 * digit count at call time, so the counts must be set before rounding.
 */
namespace Selbera.ACal.Dto.Reports.Pressures
{
    using System;
    using Selbera.ACal.Dto.Base.Rounds;
    using System.Collections.Generic;
    using Selbera.ACal.Dto.Data;
    using Selbera.ACal.Dto.Reports.TestItem;
    using Selbera.ACal.Dto.Interfaces;
    using Selbera.ACal.Dto.Attributes;

    [TestDataModelLocator(TestDataModel.PressureSwitch)]
    public class SwitchPressureTestData : TestDataBase, IRoundErrorPercent, IRoundRefValue
    {
        //压力仪器检定/校准设定点结果
        private List<SwitchPressureSetPointResult> _PressureDataResult;

        /// <summary>
        /// Null until assigned, since the backing field has no initializer.
        /// </summary>
        public List<SwitchPressureSetPointResult> PressureDataResult
        {
            get { return _PressureDataResult; }
            set { _PressureDataResult = value; }
        }

        /// <summary>
        /// Sets the inherited Type to the pressure switch model.
        /// </summary>
        public SwitchPressureTestData()
        {
            Type = TestDataModel.PressureSwitch;
        }

        #region 设定值偏差/回差
        //设定值偏差允许误差
        private TestItemState _TestItemOfSetPointDeviation = TestItemState.Testing;
        /// <summary>
        /// Starts as Testing until the deviation item is judged; the dead band item starts the same
        /// way.
        /// </summary>
        public TestItemState TestItemOfSetPointDeviation
        {
            get { return _TestItemOfSetPointDeviation; }
            set { _TestItemOfSetPointDeviation = value; }
        }

        //设定值偏差允许误差值
        private double? _ToleranceOfSetPointDeviation = null;
        public double? ToleranceOfSetPointDeviation
        {
            get { return _ToleranceOfSetPointDeviation; }
            set { _ToleranceOfSetPointDeviation = value; }
        }

        //设定值偏差/最大设定值偏差(MPa)
        private double? _MaxSetPointDeviation = null;
        /// <summary>
        /// Worst set-point deviation in MPa; the percent-of-full-scale form follows it, and both
        /// stay null until assigned.
        /// </summary>
        public double? MaxSetPointDeviation
        {
            get { return _MaxSetPointDeviation; }
            set { _MaxSetPointDeviation = value; }
        }
        //设定值偏差/最大设定值偏差(%FS)
        private double? _MaxSetPointDeviationPercent = null;
        public double? MaxSetPointDeviationPercent
        {
            get { return _MaxSetPointDeviationPercent; }
            set { _MaxSetPointDeviationPercent = value; }
        }

        //设定点回差允许误差
        private TestItemState _TestItemOfTSetPointDeadBand = TestItemState.Testing;
        public TestItemState TestItemOfSetPointDeadBand
        {
            get { return _TestItemOfTSetPointDeadBand; }
            set { _TestItemOfTSetPointDeadBand = value; }
        }

        //设定点回差允许误差值最小值
        private double? _ToleranceOfSetPointDeadBandMin = null;
        /// <summary>
        /// The dead band tolerance is a pair, with the minimum here and the maximum below. Both
        /// start as null and are set independently.
        /// </summary>
        public double? ToleranceOfSetPointDeadBandMin
        {
            get { return _ToleranceOfSetPointDeadBandMin; }
            set { _ToleranceOfSetPointDeadBandMin = value; }
        }
        //设定点回差允许误差值最大值
        private double? _ToleranceOfSetPointDeadBandMax = null;
        public double? ToleranceOfSetPointDeadBandMax
        {
            get { return _ToleranceOfSetPointDeadBandMax; }
            set { _ToleranceOfSetPointDeadBandMax = value; }
        }

        //置点回差/回差(MPa)
        private double? _MaxSetPointDeadBandDeviation = null;
        /// <summary>
        /// Worst dead band value in MPa; its percent-of-full-scale form follows.
        /// </summary>
        public double? MaxSetPointDeadBandDeviation
        {
            get { return _MaxSetPointDeadBandDeviation; }
            set { _MaxSetPointDeadBandDeviation = value; }
        }
        //置点回差/回差(%FS)
        private double? _MaxSetPointDeadBandDeviationPercent = null;
        public double? MaxSetPointDeadBandDeviationPercent
        {
            get { return _MaxSetPointDeadBandDeviationPercent; }
            set { _MaxSetPointDeadBandDeviationPercent = value; }
        }


        #endregion

        #region 压力值、误差小数位数
        //压力值 误差小数位数
        private int _RefDecimals = 0;
        public int RefDecimals
        {
            get { return _RefDecimals; }
            set { _RefDecimals = value; }
        }

        /// <summary>
        /// Passes RefDecimals, which is 0 until set, to DecimalDigitsRound.RoundDouble.
        /// </summary>
        public double RoundRefValue(double? d)
        {
            return DecimalDigitsRound.RoundDouble(d, RefDecimals);
        }

        private int _ErrorPercentDecimals = 0;
        public int ErrorPercentDecimals
        {
            get { return _ErrorPercentDecimals; }
            set { _ErrorPercentDecimals = value; }
        }

        /// <summary>
        /// Percent values use their own digit count, ErrorPercentDecimals, kept separate from
        /// RefDecimals.
        /// </summary>
        public double RoundErrorPercent(double? d)
        {
            return DecimalDigitsRound.RoundDouble(d, ErrorPercentDecimals);
        }
        #endregion
    }
}
