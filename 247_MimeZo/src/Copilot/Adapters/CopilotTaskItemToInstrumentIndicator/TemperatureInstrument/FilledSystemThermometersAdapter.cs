/*
 * Fills a pressure-filled thermometer from a copilot task item's indicator JSON. Convert swaps in
 * a new instrument from Instrument.Create when the target is of another type and runs the base
 * temperature adapter's Convert. It then maps the subtype text to a thermometer type and parses
 * accuracy and resolution.
 */
using MimeZo.Models;
using MimeZo.Services;
using Selbera.ACal.Dto.Instruments.Temperatures;
using Selbera.ACal.Dto.Instruments.Temperatures.Data;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Instruments; 
using MimeZo.Copilot.Messages;
using System.IO;
using Selbera.ACal.Dto;

namespace MimeZo.Copilot.Adapters.CopilotTaskItemToInstrumentIndicator.TemperatureInstrument
{
    public class FilledSystemThermometersAdapter : TemperatureInstrumentAdapter
    {
        public override ACalIndicator ACalIndicator { get; protected set; } = new ACalIndicator(TaskType.Temperarure_PressureFilledThermometer);

        public override InstrumentType InstrumentType { get; protected set; } = InstrumentType.Temperarure_PressureFilledThermometer;

        public override void Convert(CopilotTaskItem source, ref Instrument target)
        {
            if (!(target is PressureFilledThermometerInfo))
                target = Instrument.Create(InstrumentType);

            base.Convert(source, ref target);

            // Binding targetAs happens after base.Convert; if the target is no longer a
            // PressureFilledThermometerInfo, the method returns without setting the specific
            // fields.
            if (!(target is PressureFilledThermometerInfo targetAs))
                return;

            string tmpString = null;
            double tmpDouble;

            // A missing key gives null here, so the default branch applies: "liquid" maps to
            // FullCompensation, while missing or unknown text gives Vapor.
            tmpString = ((dynamic)source.Indicator.SelectToken("ext_pressure_thermometer_subtype"))?.ToString();//仪表类型
            switch (tmpString)
            {
                case "vapor": targetAs.GuageType = PressureFilledThermometerType.Vapor; break;
                case "gas": targetAs.GuageType = PressureFilledThermometerType.Gas; break;
                case "liquid": targetAs.GuageType = PressureFilledThermometerType.FullCompensation; break;
                default: targetAs.GuageType = PressureFilledThermometerType.Vapor; break;
            }

            // Accuracy is replaced only when the value parses; otherwise it keeps what it already
            // held.
            if (TryGetIndicatorStringToDouble(source, "ext_accuracy_value_temperature_decimal", out tmpDouble)) //中间点偏差值文本框
                targetAs.Accuracy = new FullSpanAccuracy(tmpDouble);

            if (TryGetIndicatorStringToDouble(source, "ext_scale_division", out tmpDouble))//标尺间隔
                targetAs.Resolution = tmpDouble;
            else
            {
                // When the scale division is missing or does not parse, resolution is still set,
                // to 10, rather than left as it was.
                targetAs.Resolution = 10;
            }

        }
    }
}
