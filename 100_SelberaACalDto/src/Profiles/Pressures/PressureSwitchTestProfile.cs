/*
 * Pressure switch profile built directly on InstrumentTestProfileBase rather than
 * PressureInstrumentTestProfile. It therefore declares its own range, cycles and unit, and its set
 * points are PressureSwitchSetPointInfo objects instead of bare doubles.
 */
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Instruments.Pressures.Data.Enum;
using System.Collections.Generic;

namespace Selbera.ACal.Dto.Profiles.Pressures
{
    /// <summary>
    /// One switch set point: every number is a non-nullable double, so unset values read as 0, and
    /// nothing here checks that DeadBandMin is at most DeadBandMax.
    /// </summary>
    public class PressureSwitchSetPointInfo
    {
        /// <summary>
        /// 控制类型
        /// </summary>
        public PressureSwitchSetPointControlType ControlType { get; set; }

        /// <summary>
        /// 动作值
        /// </summary>
        public double SetPoint { get; set; }
        /// <summary>
        /// 回差最小值
        /// </summary>
        public double DeadBandMin { get; set; }
        /// <summary>
        /// 回差最大值
        /// </summary>
        public double DeadBandMax { get; set; }

        /// <summary>
        /// 输入压力上升到该值时负荷的变化率
        /// </summary>
        public double ChangeRateLow { get; set; }

        /// <summary>
        /// 输入压力下降到该值时负荷的变化率
        /// </summary>
        public double ChangeRateHigh { get; set; }

        /// <summary>
        /// 工作压力
        /// </summary>
        public double WorkPressure { get; set; }
    }

    /// <summary>
    /// Has no Stroke property, since it does not derive from PressureInstrumentTestProfile;
    /// IsCustomChangeRateRange is a single flag that covers the whole SetPoints list.
    /// </summary>
    [InstrumentTestProfileTypeLocator(InstrumentTestProfileType.Pressure_Switch)]
    public class PressureSwitchTestProfile : InstrumentTestProfileBase
    {
        public PressureSwitchTestProfile()
        {
            ProfileType = InstrumentTestProfileType.Pressure_Switch;
        }

        public PhysicalQuantityRange Range { get; set; }

        public int Cycles { get; set; }

        /// <summary>
        /// 压力开关设置点检定方式
        /// </summary>
        public bool IsCustomChangeRateRange { get; set; }

        public List<PressureSwitchSetPointInfo> SetPoints { get; set; }
        public Unit Unit { get; set; }
    }
}
