/*
 * Maps the indicator of a copilot task item onto a digital thermohygrometer record. It ensures the
 * target type and lets the base adapter fill the shared fields. Then it turns the temperature and
 * humidity permissible errors into fixed-value accuracies.
 */
using MimeZo.Models;
using MimeZo.Services;
using Newtonsoft.Json.Linq;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.Thermohygrometers;

namespace MimeZo.Copilot.Adapters.CopilotTaskItemToInstrumentIndicator.ThermohygrometerInstrument
{
    public class DigitalThermohygrometerAdapter : ThermohygrometerInstrumentAdapter
    {
        public override ACalIndicator ACalIndicator { get; protected set; } =
            new ACalIndicator(TaskType.Humidity_Digital);

        public override InstrumentType InstrumentType { get; protected set; } =
            InstrumentType.Thermohygrometer_Digital;

        public override void Convert(Copilot.Messages.CopilotTaskItem source, ref Instrument target)
        {
            if (!(target is DigitalThermohygrometerInfo
                    digitalThermohygrometerInfo))
            {
                // Only a null or wrongly typed target is replaced; a matching one is updated in
                // place.
                target = Instrument.Create(InstrumentType);
            }

            base.Convert(source, ref target);

            if (!(target is DigitalThermohygrometerInfo
                    digitalThermohygrometerInfo2)) return;
            // Each error value is applied on its own and only when present. A missing key leaves
            // that accuracy as it was.
            if (TryGetIndicatorStringToDouble(source, "ext_temperature_permissible_error_value",
                    out var dbl2))
            {
                digitalThermohygrometerInfo2.TemperatureAccuracy = new FixedValueAccuracy(dbl2);
            }

            if (TryGetIndicatorStringToDouble(source, "ext_humidity_permissible_error_value",
                    out var v))
            {
                digitalThermohygrometerInfo2.HumidityAccuracy = new FixedValueAccuracy(v);
            }
        }
    }
}
