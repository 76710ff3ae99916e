/*
 * Base shape for one switch set point's result: the set point, an ordinal index, averaged and
 * reference values, the worst set-point and switching errors, and a state for each of the two test
 * items. Per-cycle readings live in ProcessData, a list whose element type T is supplied by each
 * subclass. The class stores that list but never fills or summarises it.
 */
using System.Collections.Generic;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Interfaces;

namespace Selbera.ACal.Dto.Reports.Process.Temperature
{
    /// <summary>
    /// T must be a reference type. The class never creates instances of T, and ProcessData starts
    /// null until a list is assigned.
    /// </summary>
    public abstract class ProcessSwitchSetPointResult<T>
        where T : class
    {
        /// <summary>
        /// Index is a plain int starting at 0. Its base and uniqueness are not enforced, so callers
        /// that order results must set it themselves.
        /// </summary>
        private int _Index;

        /// <summary>
        /// 设定值
        /// </summary>
        private double? _SetPoint;

        /// <summary>
        /// 设定值的测试项结果
        /// </summary>
        private TestItemState _TestItemOfSetPoint = TestItemState.Testing;

        /// <summary>
        /// 开关量的测试项结果
        /// </summary>
        private TestItemState _TestItemOfSwitch = TestItemState.Testing;

        /// <summary>
        /// 过程数据
        /// </summary>
        public List<T> ProcessData { get; set; }

        /// <summary>
        /// The averaged and reference values are nullable and independent of ProcessData; replacing
        /// or editing the list leaves them as they were.
        /// </summary>
        private double? _UUTAverageValue;
        private double? _UUTRefValue;
        private double? _UUTRefElectricValue;
        private double? _UUTRefMEFValue;
        /// <summary>
        /// The maximum errors and the maximum switch value are stored, not recalculated from
        /// ProcessData. They must be reassigned whenever the cycle readings change.
        /// </summary>
        private double? _MaxSetPointError;
        private double? _MaxSwitchError;
        private double? _MaxSwitchValue;

        public int Index
        {
            get { return _Index; }
            set { _Index = value; }
        }

        /// <summary>
        /// 设定值
        /// </summary>
        public double? SetPoint
        {
            get { return _SetPoint; }
            set { _SetPoint = value; }
        }

        /// <summary>
        /// 仪表示值平均值
        /// </summary>
        public double? UUTAverageValue
        {
            get { return _UUTAverageValue; }
            set { _UUTAverageValue = value; }
        }

        /// <summary>
        /// 温度标准装置计算值
        /// </summary>
        public double? UUTRefValue
        {
            get { return _UUTRefValue; }
            set { _UUTRefValue = value; }
        }

        /// <summary>
        /// 电阻箱测量电阻值
        /// </summary>
        public double? UUTRefElectricValue
        {
            get { return _UUTRefElectricValue; }
            set { _UUTRefElectricValue = value; }
        }

        /// <summary>
        /// 热电偶模拟器测量电动势值
        /// </summary>
        public double? UUTRefMEFValue
        {
            get { return _UUTRefMEFValue; }
            set { _UUTRefMEFValue = value; }
        }

        /// <summary>
        /// 该设定值的最大设定误差(±)
        /// </summary>
        public double? MaxSetPointError
        {
            get { return _MaxSetPointError; }
            set { _MaxSetPointError = value; }
        }

        /// <summary>
        /// 该设定值的最大开关动作误差(±)
        /// </summary>
        public double? MaxSwitchError
        {
            get { return _MaxSwitchError; }
            set { _MaxSwitchError = value; }
        }

        /// <summary>
        /// 该设定值的最大开关动作值
        /// </summary>
        public double? MaxSwitchValue
        {
            get { return _MaxSwitchValue; }
            set { _MaxSwitchValue = value; }
        }

        /// <summary>
        /// 设定值的测试项结果
        /// </summary>
        public TestItemState TestItemOfSetPoint
        {
            // Both states begin as Testing and change only through their setters.
            get { return _TestItemOfSetPoint; }
            set { _TestItemOfSetPoint = value; }
        }

        /// <summary>
        /// 开关量的测试项结果
        /// </summary>
        public TestItemState TestItemOfSwitch
        {
            get { return _TestItemOfSwitch; }
            set { _TestItemOfSwitch = value; }
        }

    }
}
