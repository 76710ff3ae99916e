/*
 * Maps the indicator of a copilot task item onto a noble-metal thermocouple record. The flow
 * matches the other thermocouple adapters. The target is first made a NobleMetalTCInfo and the
 * base adapter fills the shared fields. Then come the graduation, an accuracy level looked up from
 * graduation and accuracy class, resolutions that fall back to that lookup's row, and the
 * electrode diameter.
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
    public class NobleMetalThermocouplesAdapter : TemperatureInstrumentAdapter
    {
        public override ACalIndicator ACalIndicator { get; protected set; } =
            new ACalIndicator(
                TaskType.Temperature_NobleMetalTC);

        public override InstrumentType InstrumentType { get; protected set; } =
            InstrumentType.Temperature_NobleMetalTC;

        public override void Convert(Copilot.Messages.CopilotTaskItem source, ref Instrument target)
        {
            if (!(target is NobleMetalTCInfo nobleMetalTCInfo))
            {
                // A null or wrongly typed target is replaced by a new instance. A matching one is
                // updated in place, so any field skipped below keeps its old value.
                target = Instrument.Create(InstrumentType);
            }

            base.Convert(source, ref target);

            // base.Convert may replace the ref target, so the type is tested again before any
            // noble-metal field is written.
            if (!(target is NobleMetalTCInfo nobleMetalTC))
            {
                return;
            }
            var graduation = source.Indicator.SelectToken("ext_precious_metal_tc_graduation")
                ?.ToString(); // 分度號
            // Only S, R and B are recognised, case-sensitively. Anything else, including a missing
            // key, becomes S.
            switch (graduation)
            {
                case "S": // 分度號:S
                    nobleMetalTC.Graduation =
                        TemperatureSensorGraduation.S;
                    break;
                case "R": // 分度號:R
                    nobleMetalTC.Graduation =
                        TemperatureSensorGraduation.R;
                    break;
                case "B": // 分度號:B
                    nobleMetalTC.Graduation =
                        TemperatureSensorGraduation.B;
                    break;
                default:
                    nobleMetalTC.Graduation =
                        TemperatureSensorGraduation.S;
                    break;
            }

            var measurementType = source.Indicator.SelectToken("ext_accuracy_value_precious_metal")
                ?.ToString();
            TemperatureSensorLevelAccuracyMappingItem? mappingItem = null;
            string levelId = null;
            if (measurementType != null)
            {
                // The raw graduation string is passed here, not the enum chosen above. A missing
                // graduation therefore reaches the lookup as null rather than as S.
                mappingItem = TemperatureSensorLevelAccuracyHelper.GetTemperatureSensorLevelAccuracy(
                    graduation, measurementType);
                if (mappingItem != null)
                {
                    levelId = mappingItem.LevelID;
                }
            }

            // A fixed default level ID is used when no accuracy key is present or no mapping row
            // matched.
            levelId ??= "FB294B0288874AB7ACCA167AAEF5D0A9";
            if (levelId != null)
            {
                // SetLevel resolves the ID on a temporary object. Its LevelID and the text of its
                // Value are copied into the accuracy that is stored.
                TemperatureSensorLevelAccuracy accuracy = new();
                accuracy.SetLevel(levelId);
                levelId = accuracy.LevelID;
                var accuracyValue = accuracy.Value?.ToString();
                nobleMetalTC.Accuracy = new TemperatureSensorLevelAccuracy
                {
                    LevelID = levelId,
                    Name = accuracyValue
                };
            }

            // The explicit indicator value takes priority. Otherwise the mapping row's decimals
            // are used. With neither, the resolution is left unchanged, and the same order applies
            // to the temperature resolution below.
            if (TryGetIndicatorStringToDouble(source, "ext_decimal_places_electrical",
                    out var dbl2))
            {
                nobleMetalTC.ElectricalResolution = dbl2;
            }
            else if (mappingItem != null)
            {
                nobleMetalTC.ElectricalResolution = mappingItem.ElectricalDecimal;
            }

            if (TryGetIndicatorStringToDouble(source, "ext_decimal_places_temperature",
                    out var v3))
            {
                nobleMetalTC.Resolution = v3;
            }
            else if (mappingItem != null)
            {
                nobleMetalTC.Resolution = mappingItem.TemperatureDecimal;
            }


            // Unlike the base-metal adapter, there is no electrode-type key here; only the
            // diameter is read.
            if (TryGetIndicatorStringToDouble(source, "ext_electrode_diameter",
                    out var dbl3))
            {
                nobleMetalTC.TCDiameter = dbl3;
            }
        }
    }
}
