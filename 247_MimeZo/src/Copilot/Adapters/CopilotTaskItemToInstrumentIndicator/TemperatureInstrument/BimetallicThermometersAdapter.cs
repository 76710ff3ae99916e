/*
 * Maps the indicator of a copilot task item onto a bimetal thermometer record. It makes sure the
 * target is a BimetalThermometerInfo, lets the temperature base adapter fill the shared fields,
 * then sets accuracy and resolution from indicator keys.
 */
using MimeZo.Models;
using MimeZo.Services;
using Newtonsoft.Json.Linq;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.Temperatures;

namespace MimeZo.Copilot.Adapters.CopilotTaskItemToInstrumentIndicator.TemperatureInstrument
{
    public class BimetallicThermometersAdapter : TemperatureInstrumentAdapter
    {
        public override ACalIndicator ACalIndicator { get; protected set; } =
            new ACalIndicator(
                TaskType.Temperarure_BimetalThermometer);

        public override InstrumentType InstrumentType { get; protected set; } =
            InstrumentType.Temperarure_BimetalThermometer;

        public override void Convert(Copilot.Messages.CopilotTaskItem source, ref Instrument target)
        {
            if (!(target is BimetalThermometerInfo bimetalThermometerInfo))
            {
                target = Instrument.Create(InstrumentType);
            }

            base.Convert(source, ref target);

            // Re-checked after base.Convert, which can swap the ref target. If the type does not
            // match, nothing is set.
            if (!(target is BimetalThermometerInfo
                    bimetalThermometer)) return;
            if (TryGetIndicatorStringToDouble(source, "ext_accuracy_value_temperature",
                    out var dbl2))
            {
                // The value is stored as a full-span accuracy. Without the key, the existing
                // Accuracy is kept.
                bimetalThermometer.Accuracy = new FullSpanAccuracy(dbl2);
            }

            if (TryGetIndicatorStringToDouble(source, "ext_scale_division", out var dbl4))
            {
                bimetalThermometer.Resolution = dbl4;
            }
            else
            {
                // Unlike accuracy, a missing scale division does not keep the old value: the
                // resolution is reset to 10.
                bimetalThermometer.Resolution = 10d;
            }
        }
    }
}
