/*
 * Describes a locomotive dial gauge built on the dial base, adding which locomotive gauge it is.
 */
using System.Xml.Serialization;
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Instruments.Pressures.Data;

namespace Selbera.ACal.Dto.Instruments.Pressures
{
    /// <summary>
    /// 机车压力表
    /// </summary>
    [InstrumentTypeLocator(InstrumentType.Pressure_LocomotiveDialPressureGauge)]
   public class LocomotiveDialPressureGauge: DialPressureGaugeBase
    {
       public LocomotiveDialPressureGauge()
        {
            // Overwrites the plain-dial tag set by DialPressureGaugeBase so the stored type
            // matches the attribute.
            InstrumentType = InstrumentType.Pressure_LocomotiveDialPressureGauge;
        }

        /// <summary>
        /// 被校压力表的类型
        /// 菜单（机车总风缸压力表;机车列车管压力表;机车均衡风缸压力表;机车制动缸压力表; 机车制动管压力表）
        /// </summary>
        public LocomotivePressureGaugeType GaugeType { get; set; }
    }
}
