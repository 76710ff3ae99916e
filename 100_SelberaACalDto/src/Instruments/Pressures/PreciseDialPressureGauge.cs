/*
 * Describes a precision dial pressure-vacuum gauge built on the dial base, adding its ball or
 * piston variant.
 */
using System.Xml.Serialization;
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Instruments.Pressures.Data.Enum;

namespace Selbera.ACal.Dto.Instruments.Pressures
{
    /// <summary>
    /// 单球、双球、单活塞压力真空表
    /// </summary>
    [InstrumentTypeLocator(InstrumentType.Pressure_PreciseDialPressureGauge)]
   public class PreciseDialPressureGauge :DialPressureGaugeBase
    {
        public PreciseDialPressureGauge()
        {
            // Overwrites the plain-dial tag from the base constructor so the stored type matches
            // the attribute.
            InstrumentType = InstrumentType.Pressure_PreciseDialPressureGauge;
        }

        /// <summary>
        /// 被校压力表的类型  
        /// 菜单（单球压力真空表、双球压力真空表、单活塞压力真空表）
        /// </summary>
        public PreciseDialPressureGaugesType GuageType { set; get; }
    }
}
