/*
 * Thermostatic-bath temperature item that adds only a list of general set points to the base
 * fields; its constructor sets Type to ThermostaticBath, matching the attribute value.
 */
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Instruments.Temperatures.Data;
using Selbera.ACal.Dto.Json.Converters;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Selbera.ACal.Dto.Profiles.Temperatures
{
    [TemperatureTestItemTypeLocator(TemperatureCalibrationItemType.ThermostaticBath)]
    public class ThermostaticBathTestItem : TemperatureTestItem
    {
        public ThermostaticBathTestItem()
        {
            Type = TemperatureCalibrationItemType.ThermostaticBath;
        }

        public List<GeneralTemperatureTestPoint> SetPoints { get; set; }
    }
}
