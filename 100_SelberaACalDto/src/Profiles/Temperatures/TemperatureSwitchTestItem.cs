/*
 * Switch temperature item whose set points are TemperatureSwitchTestPoint objects, which are
 * general points extended with a control type and an action recognition window; its constructor
 * sets Type to Switch.
 */
using System.Collections.Generic;
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Instruments.Temperatures.Data;
using Selbera.ACal.Dto.Json.Converters;
using Newtonsoft.Json;

namespace Selbera.ACal.Dto.Profiles.Temperatures
{
    /// <summary>
    /// Inherits SetPoint, Unit and the two flags from GeneralTemperatureTestPoint;
    /// ActionRecognizationLRV and ActionRecognizationURV are independent doubles, and nothing here
    /// checks their order.
    /// </summary>
    public class TemperatureSwitchTestPoint : GeneralTemperatureTestPoint
    {
        /// <summary>
        /// 接入点此路控制类型
        /// </summary>
        public TemperatureSwitchControlType ControlType { get; set; }

        /// <summary>
        /// 比较输出下限动作识别上下限(LRV)
        /// </summary>
        public double ActionRecognizationLRV { get; set; }

        /// <summary>
        /// 比较输出下限动作识别上下限(URV)
        /// </summary>
        public double ActionRecognizationURV { get; set; }
    }

    [TemperatureTestItemTypeLocator(TemperatureCalibrationItemType.Switch)]
    public class TemperatureSwitchTestItem : TemperatureTestItem
    {
        public TemperatureSwitchTestItem()
        {
            Type = TemperatureCalibrationItemType.Switch;
        }

        public List<TemperatureSwitchTestPoint> SetPoints { get; set; }
    }
}
