/*
 * Fills a thermohygrometer device-under-test from a Copilot task item. The embedded
 * measuring_range_json is searched by each entry's type field to set separate temperature and
 * humidity ranges, and decimal-place settings are copied when present. The set_point list becomes
 * a single indicator test item whose points are all humidity points in the humidity range's unit.
 * Targets that are not ThermohygrometerDUTInfo keep only the base conversion.
 */
namespace MimeZo.Copilot.Adapters.CopilotTaskItemToInstrumentIndicator
{
    using MimeZo.Copilot.Messages;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;
    using System.Text;
    using Selbera.ACal.Dto;
    using Selbera.ACal.Dto.Instruments;
    using Selbera.ACal.Dto.Instruments.Pressures;
    using Selbera.ACal.Dto.Instruments.Pressures.Data;
    using Selbera.ACal.Dto.Instruments.Temperatures;
    using Selbera.ACal.Dto.Instruments.Thermohygrometers;
    using Selbera.ACal.Dto.Instruments.Thermohygrometers.Data;
    using Selbera.ACal.Dto.Profiles;
    using Selbera.ACal.Dto.Profiles.Pressures;
    using Selbera.ACal.Dto.Profiles.Temperatures;
    using Selbera.ACal.Dto.Profiles.Thermohygrometers;

    public class ThermohygrometerInstrumentAdapter : CopilotTaskItemToInstrumentAdapter
    {
        public override void Convert(CopilotTaskItem source, ref Instrument target)
        {
            base.Convert(source, ref target);
            var thermohygrometerDUT = target as ThermohygrometerDUTInfo;
            if (thermohygrometerDUT == null) return;

            var jsonString = source.Indicator.SelectToken("measuring_range_json")?.ToString();
            if (jsonString != null)
            {
                JToken measuringRangeArray = null;
                // Malformed JSON is swallowed, leaving both ranges as they were before this call.
                try { measuringRangeArray = JToken.Parse(jsonString); }
                catch (Newtonsoft.Json.JsonReaderException) { }

                if (measuringRangeArray != null)
                {
                    // temperature
                    var tempStart = (double?)measuringRangeArray.SelectToken("$[?(@.type == 'temperature')].start");
                    var tempEnd = (double?)measuringRangeArray.SelectToken("$[?(@.type == 'temperature')].end");
                    var tempUnit = measuringRangeArray.SelectToken("$[?(@.type == 'temperature')].unit").ToString();
                    Unit tempUnitObj = default(Unit);
                    // The temperature range takes whichever unit TryParse writes out, whether or
                    // not parsing succeeded.
                    Unit.TryParse(tempUnit, out tempUnitObj);
                    thermohygrometerDUT.TemperatureMeasureRange = new PhysicalQuantityRange()
                    {
                        LowerValue = tempStart ?? double.NaN,
                        UpperValue = tempEnd ?? double.NaN,
                        Unit = tempUnitObj,
                    };
                }
                // The humidity range is read the same way, from the entry whose type is humidity.
                if (measuringRangeArray != null)
                {
                    // humidity
                    var humidStart = (double?)measuringRangeArray.SelectToken("$[?(@.type == 'humidity')].start");
                    var humidEnd = (double?)measuringRangeArray.SelectToken("$[?(@.type == 'humidity')].end");
                    var humidUnit = measuringRangeArray.SelectToken("$[?(@.type == 'humidity')].unit").ToString();
                    Unit humidUnitObj = default(Unit);
                    Unit.TryParse(humidUnit, out humidUnitObj);
                    thermohygrometerDUT.HumidityMeasureRange = new PhysicalQuantityRange()
                    {
                        LowerValue = humidStart ?? double.NaN,
                        UpperValue = humidEnd ?? double.NaN,
                        Unit = humidUnitObj,
                    };
                }
            }

            // One variable receives both decimal-place values; each setting is written only when
            // its own lookup succeeds.
            double deci;
            if (TryGetIndicatorStringToDouble(source, "ext_decimal_places_temperature", out deci))
            {
                thermohygrometerDUT.TempertureDataDigits = deci;
            }
            if (TryGetIndicatorStringToDouble(source, "ext_decimal_places_humidity", out deci))
            {
                thermohygrometerDUT.HumidityDataDigits = deci;
            }

            List<double> setPoints;
            // Without a parseable set_point list no profile is built and TestProfile keeps its
            // earlier value.
            if (TryGetIndicatorStringArrayToDoubleList(source, "set_point", out setPoints))
            {
                var profile = new ThermohygrometerTestProfile();
                profile.TestItems = new List<ThermohygrometerTestItem>();
                var item = new ThermohygrometerTestItem()
                {
                    Type = ThermohygrometerCalibrationItemType.Indicator,
                };
                profile.TestItems.Add(item);

                // %RH is kept only when the humidity range's unit yields no value; otherwise the
                // range unit is used for every point.
                Unit humidityUnit = Unit.Parse("%RH");
                var u = thermohygrometerDUT?.HumidityMeasureRange.Unit;
                if (u.HasValue) humidityUnit = u.Value;

                item.SetPoints = new List<ThermohygrometerTestPoint>();
                // Every set point becomes a humidity point and no temperature points are made
                // here; e.g. set points 30, 50 and 80 give three humidity points in input order.
                foreach (var value in setPoints)
                {
                    var point = new ThermohygrometerTestPoint()
                    {
                        Type = ThermohygrometerCalibrationPointType.Humidity,
                        HumiditySetPoint = value,
                        HumidityUnit = humidityUnit,
                    };
                    item.SetPoints.Add(point);
                }
                // target refers to the same instance as thermohygrometerDUT, so the profile lands
                // on the converted DUT.
                target.TestProfile = profile;
            }
        }
    }
}
