/*
 * Pressure profile for controllers that adds three set-point lists for control stability, stable
 * duration and response time. The response-time list holds StepRangeSetPointInfo items, each with
 * its own up step, down step and unit, while the other two hold bare doubles.
 */
using System.Collections.Generic;
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Instruments.Pressures.Data;

namespace Selbera.ACal.Dto.Profiles.Pressures
{
    public class StepRangeSetPointInfo
    {
        /// <summary>
        /// 升压时控制阶跃幅度
        /// </summary>
        public double StepRangeUp { get; set; }

        /// <summary>
        /// 降压时控制阶跃幅度
        /// </summary>
        public double StepRangeDown { get; set; }

        /// <summary>
        /// 控制阶跃幅度单位
        /// </summary>
        public string Unit { get; set; }
    }

    [InstrumentTestProfileTypeLocator(InstrumentTestProfileType.Pressure_Controller)]
    public class PressureControllerTestProfile : PressureInstrumentTestProfile
    {
        public PressureControllerTestProfile()
        {
            ProfileType = InstrumentTestProfileType.Pressure_Controller;
        }

        public List<double> ControlStabilitySetPoints { get; set; }
        public List<double> StableDurationTimeSetPoints { get; set; }

        /// <summary>
        /// All three lists start null; StepRangeUp and StepRangeDown are independent doubles, so a
        /// step can differ between rising and falling pressure.
        /// </summary>
        public List<StepRangeSetPointInfo> ControlResponseTimeSetPoints { get; set; }
    }
}
