/*
 * Describes the calibration-furnace temperature item: a list of general set points plus separate
 * axial and radial field checks, each with an enable flag, a round-trip flag and a list of
 * CalibrationFurnaceTestPoint positions. Its constructor sets Type to CalibrationFurnace to match
 * the attribute, and the JSON converter on the base class reads and writes it.
 */
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Instruments.Temperatures.Data;
using Selbera.ACal.Dto.Json.Converters;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Selbera.ACal.Dto.Profiles.Temperatures
{
    /// <summary>
    /// 数据采集盒与通道
    /// </summary>
    public class CalibrationFurnaceTestPoint
    {
        /// <summary>
        /// 位置
        /// </summary>
        public int Position { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 是否使能(勾选)
        /// </summary>
        public bool IsEnable { get; set; }
    }

    /// <summary>
    /// 校准炉检定项目
    /// </summary>
    [TemperatureTestItemTypeLocator(TemperatureCalibrationItemType.CalibrationFurnace)]
    public class CalibrationFurnaceTestItem : TemperatureTestItem
    {
        /// <summary>
        /// The base constructor is empty, so this assignment is the only place a new furnace item
        /// gets its Type.
        /// </summary>
        public CalibrationFurnaceTestItem()
        {
            Type = TemperatureCalibrationItemType.CalibrationFurnace;
        }

        /// <summary>
        /// Shares GeneralTemperatureTestPoint with the other temperature items, while the axial and
        /// radial lists use CalibrationFurnaceTestPoint, whose Position, Name and IsEnable are set
        /// for each entry.
        /// </summary>
        public List<GeneralTemperatureTestPoint> SetPoints { get; set; }

        /// <summary>
        /// 是否开启轴向温度场检定
        /// </summary>
        public bool IsEnableAxialTemperatureFieldTest { get; set; }

        /// <summary>
        /// 是否开启径向温度场检定
        /// </summary>
        public bool IsEnableRadialTemperatureFieldTest { get; set; }

        /// <summary>
        /// 此点是否参与温度场稳定性检定往返过程
        /// </summary>
        public bool IsRoundTripAxialTemperatureFieldTest { get; set; }

        /// <summary>
        /// 此点是否参与温度场稳定性检定往返过程
        /// </summary>
        public bool IsRoundTripRadialTemperatureFieldTest { get; set; }

        /// <summary>
        /// 轴向温度场检查点
        /// </summary>
        public List<CalibrationFurnaceTestPoint> AxialTemperatureFieldTestPoints { get; set; }

        /// <summary>
        /// 径向温度场检查点
        /// </summary>
        public List<CalibrationFurnaceTestPoint> RadialTemperatureFieldTestPoints { get; set; }
    }
}
