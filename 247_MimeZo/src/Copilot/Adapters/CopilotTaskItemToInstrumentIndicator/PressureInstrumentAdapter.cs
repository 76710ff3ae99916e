/*
 * Fills pressure-specific fields of an instrument from a Copilot task item once the base adapter
 * has run its shared conversion. The item's indicator JSON supplies a pressure type, a measuring
 * range held as an embedded JSON string, and an accuracy value. Targets that are not
 * PressureGaugeBase keep only the base conversion, and a PressureGaugeBase that is not a
 * PressureGauge gets just its pressure type.
 */
namespace MimeZo.Copilot.Adapters.CopilotTaskItemToInstrumentIndicator
{
    using MimeZo.Copilot.Messages;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Text;
    using Selbera.ACal.Dto;
    using Selbera.ACal.Dto.Data;
    using Selbera.ACal.Dto.Instruments;
    using Selbera.ACal.Dto.Instruments.Pressures;
    using Selbera.ACal.Dto.Instruments.Pressures.Data;

    public class PressureInstrumentAdapter : CopilotTaskItemToInstrumentAdapter
    {
        public override void Convert(CopilotTaskItem source, ref Instrument target)
        {
            // target is passed by ref, so the casts below work on whatever instance the base call
            // leaves in it.
            base.Convert(source, ref target);
            var pgInfo = target as PressureGaugeBase;
            if (pgInfo == null) return;

            var pressureType = source.Indicator.SelectToken("ext_pressure_type")?.ToString();
            // A missing ext_pressure_type token gives null, and null or any unlisted text falls to
            // the default, so every PressureGaugeBase ends up with a pressure type; e.g.
            // "absolute_pressure" gives Absolute and "vacuum" gives Gauge.
            switch (pressureType)
            {
                case "gauge_pressure":
                    pgInfo.PressureType = PressureType.Gauge;
                    break;
                case "absolute_pressure":
                    pgInfo.PressureType = PressureType.Absolute;
                    break;
                case "differential_pressure":
                    pgInfo.PressureType = PressureType.Differential;
                    break;
                default:
                    pgInfo.PressureType = PressureType.Gauge;
                    break;
            }
            // Range and accuracy exist only on PressureGauge, so a target that is just a
            // PressureGaugeBase stops here with only its pressure type set.
            var info = target as PressureGauge;
            if (info == null) return;

            var jsonString = source.Indicator.SelectToken("measuring_range_json")?.ToString();
            if (jsonString != null)
            {
                JToken measuringRangeArray = null;
                // Malformed JSON is swallowed, so Range keeps its earlier value and conversion
                // carries on to the accuracy step.
                try { measuringRangeArray = JToken.Parse(jsonString); }
                catch (Newtonsoft.Json.JsonReaderException) { }

                if (measuringRangeArray != null)
                {
                    // Only the first array entry is read. Missing start or end values become NaN,
                    // and a missing unit token leaves the unit unparsed.
                    var start = (double?)measuringRangeArray.SelectToken("$[0].start");
                    var end = (double?)measuringRangeArray.SelectToken("$[0].end");
                    var unit = measuringRangeArray.SelectToken("$[0].unit")?.ToString();
                    Unit temperatureUnit = default(Unit);
                    // Range takes whichever unit TryParse writes out, whether or not parsing
                    // succeeded.
                    Unit.TryParse(unit, out temperatureUnit);
                    info.Range = new PhysicalQuantityRange()
                    {
                        LowerValue = start ?? double.NaN,
                        UpperValue = end ?? double.NaN,
                        Unit = temperatureUnit,
                    };
                }
            }

            double accuracy;
            // Accuracy is replaced only when the helper reports a number; otherwise its earlier
            // value stays.
            if (TryGetIndicatorStringToDouble(source, "ext_accuracy_value_pressure", out accuracy))
            {
                info.Accuracy = new NumericLevel(accuracy);
            }
        }
    }
}
