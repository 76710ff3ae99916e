/*
 * Describes an electric-contact dial gauge built on the dial base, adding the gauge variant and
 * how its set points are adjusted.
 */
using System.Xml.Serialization;
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Instruments.Pressures.Data;

namespace Selbera.ACal.Dto.Instruments.Pressures
{
    /// <summary>
    /// 电接点压力表
    /// </summary>
    [InstrumentTypeLocator(InstrumentType.Pressure_ElectricContactDialPressureGauge)]
    public class ElectricContactDialPressureGauge : DialPressureGaugeBase
    {
        public ElectricContactDialPressureGauge()
        {
            // Runs after the DialPressureGaugeBase constructor and replaces its plain-dial default
            // with this class's type, matching the locator attribute.
            InstrumentType = InstrumentType.Pressure_ElectricContactDialPressureGauge;
        }

        /// <summary>
        /// 被校电接点压力表的类型
        /// 菜单（电信号型电接点压力表;磁助式电接点压力表;电接点真空表）
        /// </summary>  
        public ElectricContactPressureGaugeType GaugeType { set; get; }

        /// <summary>
        /// 被校磁助式电接点压力表调整方式
        /// 菜单（单设定点;双设定点）
        /// </summary>
        public ElectricContactPressureGaugeAdjustType AdjustType { get; set; }
    }
}
