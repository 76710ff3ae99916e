/*
 * Describes an aneroid barometer as a pressure gauge that stamps its own instrument type and adds
 * a barometer category.
 */
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Instruments.Pressures.Data;
using System.Xml.Serialization;

namespace Selbera.ACal.Dto.Instruments.Pressures
{
    /// <summary>
    /// 空盒气压表
    /// </summary>
    [InstrumentTypeLocator(InstrumentType.Pressure_AneroidBarometer)]
    public class AneroidBarometer:PressureGauge
    {
        public AneroidBarometer()
        {
            // Runs after the base constructors, so this tag matches the locator attribute.
            InstrumentType = InstrumentType.Pressure_AneroidBarometer;
        }

        /// <summary>
        /// 空盒气压表类型， 菜单（B类；非B类）
        /// </summary>
        public AneroidBarometerType BarometerType { get; set; }
    }
}
