/*
 * Dial-gauge profile for electric-contact gauges. Constructors run from
 * PressureInstrumentTestProfile through DialPressureGaugeTestProfile to this one, so ProfileType
 * ends as Pressure_ElectricContactDialPressureGauge, and the class adds an adjust type and two
 * lists of contact points.
 */
using System.Collections.Generic;
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Instruments.Pressures.Data;

namespace Selbera.ACal.Dto.Profiles.Pressures
{
    /// <summary>
    /// 电接点压力表检定测试模式
    /// </summary>
    [InstrumentTestProfileTypeLocator(InstrumentTestProfileType.Pressure_ElectricContactDialPressureGauge)]
    public class ElectricContactPressureGaugeTestProfile : DialPressureGaugeTestProfile
    {
        public ElectricContactPressureGaugeTestProfile()
        {
            ProfileType = InstrumentTestProfileType.Pressure_ElectricContactDialPressureGauge;
        }

        /// <summary>
        /// 电接点压力表调校方式
        /// </summary>
        public ElectricContactPressureGaugeAdjustType AdjustType { get; set; }

        /// <summary>
        /// Both lists start null because nothing here creates them, and nothing links their
        /// lengths, so readers have to handle null and unequal counts.
        /// </summary>
        public List<double> ElectricContactSetPoints { get; set; }
        public List<double> ElectricContactUpperLimitSetPoints { get; set; }
    }
}
