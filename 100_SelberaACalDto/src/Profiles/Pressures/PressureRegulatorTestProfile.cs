/*
 * Dial-gauge profile for pressure regulators that adds a second range, cycle count, set-point list
 * and unit, with the same types as the inherited first set, and sets ProfileType to
 * Pressure_Regulator.
 */
using Selbera.ACal.Dto.Attributes;
using System.Collections.Generic;

namespace Selbera.ACal.Dto.Profiles.Pressures
{
    /// <summary>
    /// 压力调节器检定模式
    /// </summary>
    [InstrumentTestProfileTypeLocator(InstrumentTestProfileType.Pressure_Regulator)]
    public class PressureRegulatorTestProfile : DialPressureGaugeTestProfile
    {
        public PressureRegulatorTestProfile()
        {
            ProfileType = InstrumentTestProfileType.Pressure_Regulator;
        }

        /// <summary>
        /// 量程2  回油量
        /// </summary>
        public PhysicalQuantityRange Range2 { get; set; }
        /// <summary>
        /// 检定次数2
        /// </summary>
        public int Cycles2 { get; set; }

        /// <summary>
        /// 测试点2
        /// </summary>
        public List<double> SetPoints2 { get; set; }

        /// <summary>
        /// Range2 and Unit2 start null and Cycles2 starts at 0 until set, and nothing here relates
        /// the second set to the first.
        /// </summary>
        public Unit Unit2 { get; set; }
    }
}
