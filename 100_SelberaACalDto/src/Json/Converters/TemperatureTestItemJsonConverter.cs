/*
 * Chooses the concrete TemperatureTestItem subclass while reading JSON, converting its "Type"
 * property to TemperatureCalibrationItemType and matching TemperatureTestItemTypeLocator
 * attributes.
 */
using System;
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Instruments.Temperatures.Data;
using Selbera.ACal.Dto.Profiles.Temperatures;

namespace Selbera.ACal.Dto.Json.Converters
{
    /// <summary>
    /// 温度器具测试项目JSON转换器
    /// </summary>
    public class TemperatureTestItemJsonConverter : CommonJsonConverter<TemperatureTestItem, TemperatureCalibrationItemType, TemperatureTestItemTypeLocatorAttribute>
    {
        /// <summary>
        /// 类型名称
        /// </summary>
        protected override string TypeName
        {
            get { return "Type"; }
        }
    }
}
