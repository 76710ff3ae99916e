/*
 * Abstract result for one calibration point of a process instrument: its index, set temperature,
 * the per-cycle readings in ProcessData, and the UUT values, errors and verdicts taken from them.
 * T is the per-cycle row type, and DigitalTempIndicatorSetPointResult fixes it to
 * SingleCycleSetPointData. Each property is a plain pass-through to a private field, so the class
 * stores values but computes none: averages, errors and verdicts must be filled in by the code
 * that processes ProcessData. Nullable doubles stay null until set, and ProcessData is null until
 * a list is assigned, so readers must check both before use.
 */
using Selbera.ACal.Dto.Data;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Selbera.ACal.Dto.Reports.Process.Temperature
{
    /// <summary>
    /// 校准点数据
    /// </summary>
    public abstract class ProcessSetPointResult<T> where T : class

    {
        /// <summary>
        /// 校准点序号
        /// </summary>
        private int _Index;
        /// <summary>
        /// 校准点设定温度
        /// </summary>
        private double? _SetPoint;

        /// <summary>
        /// UUT平均值
        /// </summary>
        private double? _UUTAverageValue;
        /// <summary>
        /// UUT参考值
        /// </summary>
        private double? _UUTRefValue;

        /// <summary>
        /// UUT参考电势
        /// </summary>
        private double? _UUTRefElectricValue;

        /// <summary>
        /// UUT电势值
        /// </summary>
        private double? _UUTRefMEFValue;

        /// <summary>
        /// UUT示值误差
        /// </summary>
        private double? _UUTValueError;

        /// <summary>
        /// UUT回程误差
        /// </summary>
        private double? _UUTHysteresisError;

        /// <summary>
        /// 示值误差结论
        /// </summary>
        private TestItemState _ResultOfReadingError = TestItemState.Testing;

        /// <summary>
        /// 回差误差结论
        /// </summary>
        private TestItemState _ResultOfHysteresisError = TestItemState.Testing;

        /// <summary>
        /// 校准点序号
        /// </summary>
        public int Index
        {
            get
            {
                // Index is not nullable, so a point whose index was never set reads 0 and cannot
                // be told apart from a point deliberately numbered 0.
                return _Index;
            }
            set
            {
                _Index = value;
            }
        }

        /// <summary>
        /// 校准点设定温度
        /// </summary>
        public double? SetPoint
        {
            get
            {
                // Null means no set temperature was given; a set point of 0 is a real value and is
                // distinct from null.
                return _SetPoint;
            }
            set
            {
                _SetPoint = value;
            }
        }

        /// <summary>
        /// 校准点数据
        /// </summary>
        public List<T> ProcessData { get; set; }

        /// <summary>
        /// UUT平均值
        /// </summary>
        public double? UUTAverageValue
        {
            get
            {
                return _UUTAverageValue;
            }
            set
            {
                _UUTAverageValue = value;
            }
        }

        /// <summary>
        /// UUT参考值
        /// </summary>
        public double? UUTRefValue
        {
            get
            {
                return _UUTRefValue;
            }
            set
            {
                _UUTRefValue = value;
            }
        }

        /// <summary>
        /// UUT参考电势
        /// </summary>
        public double? UUTRefElectricValue
        {
            get
            {
                return _UUTRefElectricValue;
            }
            set
            {
                _UUTRefElectricValue = value;
            }
        }

        /// <summary>
        /// UUT电势值
        /// </summary>
        public double? UUTRefMEFValue
        {
            get
            {
                return _UUTRefMEFValue;
            }
            set
            {
                _UUTRefMEFValue = value;
            }
        }

        /// <summary>
        /// UUT示值误差
        /// </summary>
        public double? UUTValueError
        {
            get
            {
                // Stored exactly as given; the readings it came from and its sign are decided by
                // the caller, not here.
                return _UUTValueError;
            }
            set
            {
                _UUTValueError = value;
            }
        }

        /// <summary>
        /// UUT回程误差
        /// </summary>
        public double? UUTHysteresisError
        {
            get
            {
                return _UUTHysteresisError;
            }
            set
            {
                _UUTHysteresisError = value;
            }
        }

        /// <summary>
        /// 示值误差结论
        /// </summary>
        public TestItemState ResultOfReadingError
        {
            get
            {
                // Starts at TestItemState.Testing from the field initializer, so a new result
                // reports testing until a verdict is written.
                return _ResultOfReadingError;
            }
            set
            {
                _ResultOfReadingError = value;
            }
        }

        /// <summary>
        /// 回差误差结论
        /// </summary>
        public TestItemState ResultOfHysteresisError
        {
            get
            {
                // Kept separate from ResultOfReadingError, so one item can pass while the other is
                // still Testing or has failed.
                return _ResultOfHysteresisError;
            }
            set
            {
                _ResultOfHysteresisError = value;
            }
        }
    }
}
