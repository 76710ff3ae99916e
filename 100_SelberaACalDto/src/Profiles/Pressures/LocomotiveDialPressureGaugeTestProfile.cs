/*
 * Dial-gauge profile for the locomotive type that adds a CommonIntervalPoints list of bare doubles
 * next to the inherited SetPoints. The list starts null, and nothing here relates its values to
 * SetPoints or Unit.
 */
using Selbera.ACal.Dto.Attributes;
using System.Collections.Generic;

namespace Selbera.ACal.Dto.Profiles.Pressures
{
    /// <summary>
    /// 机车压力表检定模式
    /// </summary>
    [InstrumentTestProfileTypeLocator(InstrumentTestProfileType.Pressure_LocomotiveDialPressureGauge)]
    public class LocomotiveDialPressureGaugeTestProfile : DialPressureGaugeTestProfile
    {
        public LocomotiveDialPressureGaugeTestProfile()
        {
            ProfileType = InstrumentTestProfileType.Pressure_LocomotiveDialPressureGauge;
        }

        /// <summary>
        /// 公用点设置
        /// </summary>
        public List<double> CommonIntervalPoints { get; set; }
    }
}
