/*
 * Describes a pressure switch with its kind and whether its set point and dead band can be
 * adjusted. It also holds the lower and upper differential-gap tolerances, whose getters fall back
 * to defaults when the stored value is unusable.
 */
using System.Xml.Serialization;
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Instruments.Pressures.Data.Enum;

namespace Selbera.ACal.Dto.Instruments.Pressures
{
    /// <summary>
    /// 压力开关
    /// </summary>
    [InstrumentTypeLocator(InstrumentType.Pressure_PressureSwitch)]
   public class PressureSwitch : PressureGauge
    {
       public PressureSwitch()
        {
            InstrumentType = InstrumentType.Pressure_PressureSwitch;
        }

        /// <summary>
        /// 被校压力开关的类型  
        /// 菜单（微动压力开关、电子式压力开关）
        /// </summary>
        public PressureSwitchGaugesType GaugeType { set; get; }

        /// <summary>
        /// 是否可以调设定点
        /// </summary>
        public bool CanAdjustSetPoint { get; set; }

        /// <summary>
        /// 是否可以调回差
        /// </summary>
        public bool CanAdjustDeadband { get; set; }

        /// <summary>
        /// These defaults of 10 and 30 are what the getters return until a setter stores something
        /// else.
        /// </summary>
        private double _DifferentGapToleranceMin = 10;
        private double _DifferentGapToleranceMax = 30;

        /// <summary>
        /// 差动间隙公差下限（可调回差的情况下可用）
        /// </summary>
        public double DifferentGapToleranceMin
        {
            get
            {
                // A stored NaN, zero, negative or sub-1e-06 value is replaced by 10 on read, and
                // the replacement is written back, so reading changes state. For example, after
                // setting 0 the property reads 10. The setter stores any value unchecked.
                if (double.IsNaN(_DifferentGapToleranceMin) || _DifferentGapToleranceMin < 1e-06)
                {
                    _DifferentGapToleranceMin = 10;
                }
                return _DifferentGapToleranceMin;
            }
            set
            {
                _DifferentGapToleranceMin = value;
            }
        }

        /// <summary>
        /// 差动间隙公差上限（可调回差的情况下可用）
        /// </summary>
        public double DifferentGapToleranceMax
        {
            get
            {
                // Same guard for the upper limit, falling back to 30; nothing here compares the
                // two limits with each other.
                if (double.IsNaN(_DifferentGapToleranceMax) || _DifferentGapToleranceMax < 1e-06)
                {
                    _DifferentGapToleranceMax = 30;
                }
                return _DifferentGapToleranceMax;
            }
            set
            {
                _DifferentGapToleranceMax = value;
            }
        }
    }
}
