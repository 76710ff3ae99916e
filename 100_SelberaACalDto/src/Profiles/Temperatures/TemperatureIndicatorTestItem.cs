/*
 * Indicator temperature item holding separate electrical and temperature tolerances and a list of
 * general set points; its constructor sets Type to Indicator, the value the attribute also
 * carries.
 */
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Instruments.Temperatures.Data;
using Selbera.ACal.Dto.Json.Converters;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Selbera.ACal.Dto.Profiles.Temperatures
{
    [TemperatureTestItemTypeLocator(TemperatureCalibrationItemType.Indicator)]
    public class TemperatureIndicatorTestItem : TemperatureTestItem
    {
        public TemperatureIndicatorTestItem()
        {
            Type = TemperatureCalibrationItemType.Indicator;
        }

        /// <summary>
        /// 电气允差
        /// </summary>
        public PhysicalQuantity ElectricalTolerance { get; set; }

        /// <summary>
        /// 温度允差
        /// </summary>
        public PhysicalQuantity TemperatureTolerance { get; set; }

        /// <summary>
        /// SetPoints starts null, and each point carries its own Unit rather than one shared unit.
        /// </summary>
        public List<GeneralTemperatureTestPoint> SetPoints { get; set; }
    }
}
