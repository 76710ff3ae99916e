/*
 * Describes a sphygmomanometer-type pressure instrument as a pressure gauge that adds its specific
 * kind and stamps its instrument type.
 */
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Instruments.Pressures.Data.Enum;
using System.Xml.Serialization;

namespace Selbera.ACal.Dto.Instruments.Pressures
{
    /// <summary>
    /// 压力计检定装置
    /// </summary>
    [InstrumentTypeLocator(InstrumentType.Pressure_Sphygmomanometer)]
    public class Sphygmomanometer:PressureGauge
    {
        public Sphygmomanometer()
        {
            // Set after the base constructors so the stored tag matches the locator attribute.
            InstrumentType = InstrumentType.Pressure_Sphygmomanometer;
        }

        /// <summary>
        /// 被校压力计的类型  
        /// 菜单（注水式血压计、无汞血压计、精密数字血压）
        /// </summary>
       public SphygmomanometerGaugesType Guagetype { set; get; }
    }
}
