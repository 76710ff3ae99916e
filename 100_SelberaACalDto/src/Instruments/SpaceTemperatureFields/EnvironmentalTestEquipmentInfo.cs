/*
 * Describes an environmental test chamber under calibration. It holds the shared space-temperature
 * fields plus the equipment kind and two tolerance holders, one for temperature and one for
 * humidity. Each holder groups deviation, uniformity and stability limits. Temperature limits use
 * PhysicalQuantityRange, while humidity limits use the local HumidityRange with a free-text unit.
 */
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Data;

namespace Selbera.ACal.Dto.Instruments.SpaceTemperatureFields
{
    [InstrumentTypeLocator(InstrumentType.TemperatureFiled_EnvironmentalTestEquipment)]
    public class EnvironmentalTestEquipmentInfo : SpaceTemperatureFieldDUTInfo
    {
        public EnvironmentalTestEquipmentInfo()
            : base()
        {
            // The base constructor sets no type, so this assignment gives the object the tag named
            // in its attribute.
            InstrumentType = InstrumentType.TemperatureFiled_EnvironmentalTestEquipment;
        }

        /// <summary>
        /// 被校环境试验设备的类型 菜单（恒温湿试验设备；盐雾试验设备；低气压（高空模拟）试验设备；紫外辐照试验设备；氙灯耐候试验设备）
        /// </summary>
        public EnvironmentalTestEquipmentType GaugeType { get; set; }

        /// <summary>
        /// 温度指标管理器，湿度指标管理器
        /// </summary>
        public TemperatureToleranceManager TemperatureTolerances { get; set; }

        /// <summary>
        /// Both tolerance holders start null, so readers must allow for a missing manager.
        /// </summary>
        public HumidityToleranceManager HumidityTolerances { get; set; }
    }

    /// <summary>
    /// 温度指标管理器
    /// </summary>
    public class TemperatureToleranceManager
    {
        // c.1	偏差:温度的上限和下限的偏离值的范围值
        // c.2	均匀度:标准室所关注的区域内各个指定的点的温度之差值
        // c.3	波动度:在标准室所关注的区域内，在各个指定的点，在规定的时间间隔内，温度最大值和最小值之差值。
        public PhysicalQuantityRange TemperatureTolerance { get; set; }
        public PhysicalQuantityRange TemperatureToleranceOfUniformity { get; set; }
        public PhysicalQuantityRange TemperatureToleranceOfStability { get; set; }
    }

    /// <summary>
    /// 湿度指标管理器
    /// </summary>
    public class HumidityToleranceManager
    {
        // c.1	偏差:相对湿度 上限和下限的偏离值的范围值
        // c.2	均匀度:在各个指定的点的相对湿度之差值
        // c.3	波动度:在规定的时间间隔内，相对湿度最大值和最小值之差值
        public HumidityRange HumidityTolerance { get; set; }
        public HumidityRange HumidityToleranceOfUniformity { get; set; }
        public HumidityRange HumidityToleranceOfStability { get; set; }
    }

    /// <summary>
    /// A plain lower/upper pair with a string unit rather than the Unit type used elsewhere;
    /// nothing checks that Lower is at most Upper.
    /// </summary>
    public class HumidityRange
    {
        public double Lower { get; set; }
        public double Upper { get; set; }
        public string Unit { get; set; }
    }
}
