/*
 * Maps the indicator of a copilot task item onto a mechanical thermohygrometer record. After
 * ensuring the target type and running the base adapter, it sets fixed-value temperature and
 * humidity accuracies and hysteresis and repeat tolerances. Each value is written only when its
 * key yields a number, so an existing record keeps whatever the indicator leaves out.
 */
using MimeZo.Models;
using MimeZo.Services;
using Newtonsoft.Json.Linq;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.Thermohygrometers;

namespace MimeZo.Copilot.Adapters.CopilotTaskItemToInstrumentIndicator.ThermohygrometerInstrument
{
    public class MechanicalThermohygrometerAdapter : ThermohygrometerInstrumentAdapter
    {
        public override ACalIndicator ACalIndicator { get; protected set; } =
            new ACalIndicator(TaskType.Humidity_Mechanical);

        public override InstrumentType InstrumentType { get; protected set; } =
            InstrumentType.Thermohygrometer_Mechanical;

        public override void Convert(Copilot.Messages.CopilotTaskItem source, ref Instrument target)
        {
            if (!(target is MechanicalThermohygrometerInfo
                    mechanicalThermohygrometerInfo))
            {
                // A new instrument is created only when the incoming target is null or of another
                // type.
                target = Instrument.Create(InstrumentType);
            }

            base.Convert(source, ref target);

            // Re-checked because base.Convert can replace the ref target.
            if (!(target is MechanicalThermohygrometerInfo
                    mechanicalThermohygrometer)) return;
            if (TryGetIndicatorStringToDouble(source, "ext_temperature_permissible_error_value",
                    out var dbl2))
            {
                mechanicalThermohygrometer.TemperatureAccuracy = new FixedValueAccuracy(dbl2);
            }

            if (TryGetIndicatorStringToDouble(source, "ext_humidity_permissible_error_value",
                    out var v))
            {
                mechanicalThermohygrometer.HumidityAccuracy = new FixedValueAccuracy(v);
            }

            // Hysteresis tolerances are stored as plain numbers, not as accuracy objects.
            if (TryGetIndicatorStringToDouble(source, "ext_mechanical_temp_hysteresis", out var v2))
            {
                mechanicalThermohygrometer.TemperaturHystersisTolerance = v2;
            }

            if (TryGetIndicatorStringToDouble(source, "ext_mechanical_humidity_hysteresis",
                    out var v3))
            {
                mechanicalThermohygrometer.HumidityHystersisTolerance = v3;
            }

            if (TryGetIndicatorStringToDouble(source, "ext_mechanical_temp_hysteresis", out var v4))
            {
                mechanicalThermohygrometer.TemperaturRepeatTolerance = v4;
            }

            if (TryGetIndicatorStringToDouble(source, "ext_mechanical_humidity_hysteresis",
                    out var v5))
            {
                mechanicalThermohygrometer.HumidityRepeatTolerance = v5;
            }
        }
    }
}
