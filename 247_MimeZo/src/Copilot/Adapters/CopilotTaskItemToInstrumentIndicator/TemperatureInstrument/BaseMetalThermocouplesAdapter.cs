/*
 * Maps the JSON indicator of a copilot task item onto a base-metal thermocouple instrument record.
 * Convert first makes sure the ref target is a CheapMetalTCInfo. It then lets the temperature base
 * adapter fill the shared fields and reads the thermocouple keys. The graduation must be read
 * before the accuracy, because the accuracy lookup uses it. The accuracy must be read before the
 * resolutions, because the matched mapping row supplies their fallback values.
 */
using MimeZo.Copilot.Messages;
using MimeZo.Models;
using MimeZo.Services;
using Newtonsoft.Json.Linq;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.Temperatures;
using Selbera.ACal.Dto.Instruments.Temperatures.Data;

namespace MimeZo.Copilot.Adapters.CopilotTaskItemToInstrumentIndicator.TemperatureInstrument
{
    public class BaseMetalThermocouplesAdapter : TemperatureInstrumentAdapter
    {
        public override ACalIndicator ACalIndicator { get; protected set; } =
            new ACalIndicator(
                TaskType.Temperature_CheapMetalTC);

        public override InstrumentType InstrumentType { get; protected set; } =
            InstrumentType.Temperature_CheapMetalTC;

        /// <summary>
        /// A target that is null or of another type is replaced by a new instrument from
        /// Instrument.Create(InstrumentType) before the base adapter runs. An existing
        /// CheapMetalTCInfo is updated in place, so any field this method skips keeps its earlier
        /// value.
        /// </summary>
        public override void Convert(Copilot.Messages.CopilotTaskItem source, ref Instrument target)
        {
            if (!(target is CheapMetalTCInfo cheapMetalTCInfo))
            {
                target = Instrument.Create(InstrumentType);
            }

            base.Convert(source, ref target);

            // Checked again because base.Convert takes the target by ref and could replace it. If
            // the result is not a CheapMetalTCInfo, no thermocouple field is set.
            if (!(target is CheapMetalTCInfo cheapMetal)) return;
            var graduation = source.Indicator.SelectToken("ext_tc_graduation")?.ToString(); // 分度號
            // The match is exact and case-sensitive. A missing key, a lowercase "k" or any
            // unlisted code all end up as K through the default branch.
            switch (graduation)
            {
                case "K": // 分度號:K
                    cheapMetal.Graduation = TemperatureSensorGraduation.K;
                    break;
                case "N": // 分度號:N
                    cheapMetal.Graduation = TemperatureSensorGraduation.N;
                    break;
                case "E": // 分度號:E
                    cheapMetal.Graduation = TemperatureSensorGraduation.E;
                    break;
                case "J": // 分度號:J
                    cheapMetal.Graduation = TemperatureSensorGraduation.J;
                    break;
                case "T": // 分度號:T
                    cheapMetal.Graduation = TemperatureSensorGraduation.T;
                    break;
                case "A": // 分度號:A
                    cheapMetal.Graduation = TemperatureSensorGraduation.A;
                    break;
                case "C": // 分度號:C
                    cheapMetal.Graduation = TemperatureSensorGraduation.C;
                    break;
                case "D": // 分度號:D
                    cheapMetal.Graduation = TemperatureSensorGraduation.D;
                    break;
                case "G": // 分度號:G
                    cheapMetal.Graduation = TemperatureSensorGraduation.G;
                    break;
                case "L": // 分度號:L
                    cheapMetal.Graduation = TemperatureSensorGraduation.L;
                    break;
                case "LR": // 分度號:LR
                    cheapMetal.Graduation = TemperatureSensorGraduation.LR;
                    break;
                case "U": // 分度號:U
                    cheapMetal.Graduation = TemperatureSensorGraduation.U;
                    break;
                default:
                    cheapMetal.Graduation = TemperatureSensorGraduation.K;
                    break;
            }

            var measurementType =
                source.Indicator.SelectToken("ext_accuracy_value_thermocouple")
                    ?.ToString();
            TemperatureSensorLevelAccuracyMappingItem? mappingItem = null;
            string levelId = null;
            // The lookup gets the raw graduation string, not the enum chosen above. A missing or
            // unlisted graduation is passed on as it is, not as K.
            if (measurementType != null)
            {
                mappingItem = TemperatureSensorLevelAccuracyHelper.GetTemperatureSensorLevelAccuracy(
                    graduation, measurementType);
                if (mappingItem != null)
                {
                    levelId = mappingItem.LevelID;
                }
            }

            // When the accuracy key is missing or no mapping row matches, a fixed default level ID
            // is used instead.
            levelId ??= "BCDBFEC952A3436395ED9EE5AE9E9D3D";
            if (levelId != null)
            {
                // A temporary accuracy object resolves the level. SetLevel loads it from the ID,
                // then its LevelID and Value are read back. The stored accuracy carries the
                // resolved ID, with the text of Value as its Name.
                TemperatureSensorLevelAccuracy accuracy = new();
                accuracy.SetLevel(levelId);
                levelId = accuracy.LevelID;
                var accuracyValue = accuracy.Value?.ToString();
                cheapMetal.Accuracy = new TemperatureSensorLevelAccuracy
                {
                    LevelID = levelId,
                    Name = accuracyValue
                };
            }

            // An explicit decimal count in the indicator wins. Otherwise the matched mapping row
            // supplies it. If there is neither, the earlier value is left unchanged.
            if (TryGetIndicatorStringToDouble(source, "ext_decimal_places_electrical",
                    out var dbl2))
            {
                cheapMetal.ElectricalResolution = dbl2;
            }
            else if (mappingItem != null)
            {
                cheapMetal.ElectricalResolution = mappingItem.ElectricalDecimal;
            }

            // Uses the same priority as the electrical resolution: the indicator value first, then
            // the temperature decimals of the mapping row.
            if (TryGetIndicatorStringToDouble(source, "ext_decimal_places_temperature",
                    out var v3))
            {
                cheapMetal.Resolution = v3;
            }
            else if (mappingItem != null)
            {
                cheapMetal.Resolution = mappingItem.TemperatureDecimal;
            }


            measurementType =
                source.Indicator.SelectToken("ext_electrode_type")?.ToString();
            // Only the exact string "sheathed" gives Sheathed. "standard", any other value and a
            // missing key all give BaseMetal.
            switch (measurementType)
            {
                case "standard":
                    cheapMetal.CheapMetalType = CheapMetalType.BaseMetal;
                    break;
                case "sheathed":
                    cheapMetal.CheapMetalType = CheapMetalType.Sheathed;
                    break;
                default:
                    cheapMetal.CheapMetalType = CheapMetalType.BaseMetal;
                    break;
            }

            // The diameter is set only when the helper yields a number; otherwise it stays as it
            // was.
            if (TryGetIndicatorStringToDouble(source, "ext_electrode_diameter",
                    out var dbl3))
            {
                cheapMetal.TCDiameter = dbl3;
            }
        }
    }
}
