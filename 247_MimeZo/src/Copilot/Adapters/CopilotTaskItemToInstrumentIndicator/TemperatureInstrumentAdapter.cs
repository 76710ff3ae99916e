/*
 * Fills a temperature device-under-test from a Copilot task item: the measuring range comes from
 * an embedded JSON string and the set_point list becomes a test profile. Instruments of type
 * Temperarure_Switches get a single switch test item whose points each carry a recognition window
 * ten units either side of the set point; every other type gets a single indicator test item with
 * plain set points. The profile copies MeasureRange, so the range step must run before the profile
 * step. Targets that are not TemperatureDUTInfo keep only the base conversion.
 */
namespace MimeZo.Copilot.Adapters.CopilotTaskItemToInstrumentIndicator
{
    using MimeZo.Copilot.Messages;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;
    using System.Text;
    using Selbera.ACal.Dto;
    using Selbera.ACal.Dto.Instruments;
    using Selbera.ACal.Dto.Instruments.Pressures;
    using Selbera.ACal.Dto.Instruments.Pressures.Data;
    using Selbera.ACal.Dto.Instruments.Temperatures;
    using Selbera.ACal.Dto.Instruments.Temperatures.Data;
    using Selbera.ACal.Dto.Profiles;
    using Selbera.ACal.Dto.Profiles.Pressures;
    using Selbera.ACal.Dto.Profiles.Temperatures;

    public class TemperatureInstrumentAdapter : CopilotTaskItemToInstrumentAdapter
    {
        public override void Convert(CopilotTaskItem source, ref Instrument target)
        {
            base.Convert(source, ref target);
            var temperatureDUTInfo = target as TemperatureDUTInfo;
            if (temperatureDUTInfo == null) return;

            var jsonString = source.Indicator.SelectToken("measuring_range_json")?.ToString();
            if (jsonString != null)
            {
                JToken measuringRangeArray = null;
                // Malformed JSON is swallowed, leaving MeasureRange as it was before this call.
                try { measuringRangeArray = JToken.Parse(jsonString); }
                catch (Newtonsoft.Json.JsonReaderException) { }

                if (measuringRangeArray != null)
                {
                    // Only the first array entry is read, whatever its type. An empty array gives
                    // null start and end, which become NaN, and no unit.
                    var start = (double?)measuringRangeArray.SelectToken("$[0].start");
                    var end = (double?)measuringRangeArray.SelectToken("$[0].end");
                    var unit = measuringRangeArray.SelectToken("$[0].unit")?.ToString();
                    Unit temperatureUnit = default(Unit);
                    // MeasureRange takes whichever unit TryParse writes out, whether or not
                    // parsing succeeded.
                    Unit.TryParse(unit, out temperatureUnit);
                    temperatureDUTInfo.MeasureRange = new PhysicalQuantityRange()
                    {
                        LowerValue = start ?? double.NaN,
                        UpperValue = end ?? double.NaN,
                        Unit = temperatureUnit,
                    };
                }
            }

            List<double> setPoints;
            // Without a parseable set_point list no profile is built and TestProfile keeps its
            // earlier value.
            if (TryGetIndicatorStringArrayToDoubleList(source, "set_point", out setPoints))
            {
                var profile = new TemperatureDUTTestProfile();
                profile.TestItems = new List<TemperatureTestItem>();
                // The profile's range is read from MeasureRange after the JSON step has had its
                // chance to set it, so these two steps must stay in this order.
                profile.Range = temperatureDUTInfo.MeasureRange; 
                if (temperatureDUTInfo.InstrumentType == InstrumentType.Temperarure_Switches)
                {
                    // temperature switch
                    var item = new TemperatureSwitchTestItem()
                    {
                        IsEnabled = true,
                    };
                    profile.TestItems.Add(item);

                    // °C is kept only when the range's unit yields no value; otherwise the range
                    // unit is used for every point.
                    Unit temperatureUnit = Unit.Parse("°C"); // DUT default tempearture unit
                    var u = temperatureDUTInfo?.MeasureRange.Unit;
                    if (u.HasValue) temperatureUnit = u.Value;

                    item.SetPoints = new List<TemperatureSwitchTestPoint>();
                    // One switch point per set point, in input order, all with high control; e.g.
                    // a set point of 100 gives a recognition window of 90 to 110.
                    foreach (var value in setPoints)
                    {
                        var point = new TemperatureSwitchTestPoint()
                        {
                            ControlType = TemperatureSwitchControlType.High,
                            ActionRecognizationLRV = value - 10,  // The LRV and URV of action recognization are value -10 degree and value + 10
                            ActionRecognizationURV = value + 10,
                            SetPoint = value,
                            Unit = temperatureUnit,
                        };
                        item.SetPoints.Add(point);
                    }
                }
                else
                {
                    // temperature indicator
                    var item = new TemperatureIndicatorTestItem()
                    {
                        IsEnabled = true,
                    };
                    profile.TestItems.Add(item);
                
                    Unit temperatureUnit = Unit.Parse("°C"); // DUT default tempearture unit
                    var u = temperatureDUTInfo?.MeasureRange.Unit;
                    if (u.HasValue) temperatureUnit = u.Value;

                    item.SetPoints = new List<GeneralTemperatureTestPoint>();
                    // Indicator points hold just the set point and unit, one per value in input
                    // order.
                    foreach (var value in setPoints)
                    {
                        var point = new GeneralTemperatureTestPoint()
                        {
                            SetPoint = value,
                            Unit = temperatureUnit,
                        };
                        item.SetPoints.Add(point);
                    }
                }
                // target refers to the same instance as temperatureDUTInfo, so the profile lands
                // on the converted DUT.
                target.TestProfile = profile;
            }
        }
    }
}
