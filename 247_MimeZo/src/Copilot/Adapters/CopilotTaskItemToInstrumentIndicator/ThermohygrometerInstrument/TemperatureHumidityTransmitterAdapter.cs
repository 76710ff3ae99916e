/*
 * Maps the indicator of a copilot task item onto a temperature-humidity transmitter record. After
 * ensuring the target type and running the base adapter, it always assigns new temperature and
 * humidity output signal ranges. Each range is built from lower, upper and unit keys, with
 * defaults of 4, 20 and mA.
 */
using MimeZo.Models;
using MimeZo.Services;
using Newtonsoft.Json.Linq;
using Selbera.ACal.Dto;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.Thermohygrometers;

namespace MimeZo.Copilot.Adapters.CopilotTaskItemToInstrumentIndicator.ThermohygrometerInstrument
{
    public class TemperatureHumidityTransmitterAdapter : ThermohygrometerInstrumentAdapter
    {
        public override ACalIndicator ACalIndicator { get; protected set; } =
            new ACalIndicator(TaskType.Humidity_Transmitter);

        public override InstrumentType InstrumentType { get; protected set; } =
            InstrumentType.Thermohygrometer_Transmitter;

        public override void Convert(Copilot.Messages.CopilotTaskItem source, ref Instrument target)
        {
            if (!(target is TemperatureHumidityTransmitterInfo
                    tempHumidityTransmitterInfo))
            {
                // Only a null or wrongly typed target is replaced; otherwise the existing
                // transmitter record is reused.
                target = Instrument.Create(InstrumentType);
            }

            base.Convert(source, ref target);

            if (!(target is TemperatureHumidityTransmitterInfo
                    temperatureHumidityTransmitterInfo)) return;
            // Each end falls back on its own: a missing lower gives 4 and a missing upper gives
            // 20. With only an upper of 10, the range is 4 to 10 mA. `v` is reused, and each out
            // call overwrites it before it is read. A missing unit, or one that Unit.TryParse
            // rejects, becomes Unit.Parse("mA").
            temperatureHumidityTransmitterInfo.TemperatureOutputSignalRange = new PhysicalQuantityRange
            {
                LowerValue = TryGetIndicatorStringToDouble(source, "ext_hygro_temp_out_lower",
                    out var v)
                    ? v
                    : 4,
                UpperValue = TryGetIndicatorStringToDouble(source, "ext_hygro_temp_out_upper",
                    out v)
                    ? v
                    : 20,
                Unit = TryGetIndicatorString(source, "ext_hygro_temp_out_unit", out var value)
                    ? Unit.TryParse(value, out var parsedUnit)
                        ? parsedUnit
                        : Unit.Parse("mA")
                    : Unit.Parse("mA")
            };

            // Uses the same defaults and unit fallback as the temperature range, read from the
            // humidity keys. Both ranges are replaced outright, even when every key is missing.
            temperatureHumidityTransmitterInfo.HumidityOutputSignalRange = new PhysicalQuantityRange
            {
                LowerValue = TryGetIndicatorStringToDouble(source, "ext_hygro_hum_out_lower",
                    out v)
                    ? v
                    : 4,
                UpperValue = TryGetIndicatorStringToDouble(source, "ext_hygro_hum_out_upper",
                    out v)
                    ? v
                    : 20,
                Unit = TryGetIndicatorString(source, "ext_hygro_hum_out_unit", out var value2)
                    ? Unit.TryParse(value2, out var parsedUnit2)
                        ? parsedUnit2
                        : Unit.Parse("mA")
                    : Unit.Parse("mA")
            };
        }
    }
}
