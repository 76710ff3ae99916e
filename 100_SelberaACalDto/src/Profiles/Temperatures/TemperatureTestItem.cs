/*
 * Abstract base for the temperature test items, carrying the shared type, name, enable flag, cycle
 * count and group counts; Newtonsoft.Json reads and writes it and its subclasses through
 * TemperatureTestItemJsonConverter.
 */
using Selbera.ACal.Dto.Instruments.Temperatures.Data;
using Selbera.ACal.Dto.Json.Converters;
using Newtonsoft.Json;

namespace Selbera.ACal.Dto.Profiles.Temperatures
{
    /// <summary>
    /// 温度基项
    /// </summary>
    [JsonConverter(typeof(TemperatureTestItemJsonConverter))]
    public abstract class TemperatureTestItem
    {
        /// <summary>
        /// Protected and empty, so Type keeps its default value until a subclass constructor
        /// assigns one.
        /// </summary>
        protected TemperatureTestItem()
        {
        }

        /// <summary>
        /// 基项类型
        /// </summary>
        public TemperatureCalibrationItemType Type { get; set; }

        /// <summary>
        /// TypeName is a separate string, and nothing here derives it from Type.
        /// </summary>
        public string TypeName { get; set; }
        /// <summary>
        /// 是否启用
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// 检定次数
        /// </summary>
        public int Cycles { get; set; }

        /// <summary>
        /// 检定组数
        /// </summary>
        public int Groups { get; set; }

        /// <summary>
        /// 检定组数_下行
        /// </summary>
        public int DownTripGroups { get; set; }
    }
}
