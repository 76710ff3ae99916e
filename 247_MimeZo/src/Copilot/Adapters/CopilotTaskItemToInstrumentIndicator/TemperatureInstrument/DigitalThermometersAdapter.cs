/*
 * Fills a digital thermometer instrument from the indicator values of a Copilot task item. Convert
 * first makes sure the target is a digital thermometer, then lets the base temperature adapter
 * fill the shared fields. After that it reads accuracy, display resolution, the analog output flag
 * and range, and output accuracy and resolution, using a fixed default wherever a value is missing
 * or can't be parsed. The target is passed by ref so that a fresh instance built from
 * InstrumentType can replace it.
 */
using System;
using Cal2.Util;
using MimeZo.Copilot.Messages;
using MimeZo.Models;
using MimeZo.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Selbera.ACal.Dto;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.Temperatures;
using Selbera.ACal.Dto.Instruments.Temperatures.Data;

namespace MimeZo.Copilot.Adapters.CopilotTaskItemToInstrumentIndicator.TemperatureInstrument
{
    public class DigitalThermometersAdapter : TemperatureInstrumentAdapter
    {
        public override void Convert(CopilotTaskItem source, ref Instrument target)
        {
            // A null target or an instrument of another kind is replaced with a new instance, and
            // the caller's reference then points at the new object.
            DigitalThermometerInfo info = target as DigitalThermometerInfo;
            if (info == null)
            {
                target = Instrument.Create(this.InstrumentType);
            }

            // The base conversion runs after any replacement, so the shared fields land on the
            // object that is returned.
            base.Convert(source, ref target);

            // The cast is checked again because base.Convert also takes target by ref. If target
            // is still not a DigitalThermometerInfo, no device-specific field is set.
            info = target as DigitalThermometerInfo;
            if (info == null)
            {
                return;
            }

            double convertedDoubleValue;
            Unit tempUnit = default(Unit);

            // Accuracy is assigned only when the key parses. Otherwise the value already on target
            // is kept.
            if (this.TryGetIndicatorStringToDouble(source, "ext_accuracy_value_temperature_decimal", out convertedDoubleValue))
            {
                info.Accuracy = new FullSpanAccuracy(convertedDoubleValue);
            }

            if (this.TryGetIndicatorStringToDouble(source, "ext_resolution", out convertedDoubleValue))
            {
                info.Resolution = convertedDoubleValue;
            }
            else
            {
                // A missing or unparsable resolution falls back to 1.0.
                info.Resolution = 1.0;
            }

            if (this.TryGetIndicatorStringToBool(source, "ext_digital_therm_analog_output", out bool tempBool))
            {
                info.EnabledDigitalThermometerOutput = tempBool;
            }

            // The output range is rebuilt on every call, and each part falls back on its own. For
            // example, if only the lower bound is given as 0, the range becomes 0 to 20 mA. The
            // unit falls back to mA both when the key is missing and when its text isn't a valid
            // unit.
            info.OutputSignalRange =
                new PhysicalQuantityRange
                {
                    LowerValue = this.TryGetIndicatorStringToDouble(source, "ext_digital_therm_analog_out_lower", out convertedDoubleValue) ? convertedDoubleValue : 4.0,
                    UpperValue =
                        this.TryGetIndicatorStringToDouble(source, "ext_digital_therm_analog_out_upper", out convertedDoubleValue) ? convertedDoubleValue : 20.0,
                    Unit =
                        this.TryGetIndicatorString(source, "ext_digital_therm_analog_out_unit", out string stringValue)
                        ? (Unit.TryParse(stringValue, out tempUnit) ? tempUnit : Unit.Parse("mA"))
                        : Unit.Parse("mA")
                };

            if (this.TryGetIndicatorStringToDouble(source, "ext_analog_accuracy", out convertedDoubleValue))
            {
                info.OutputAccuracy = convertedDoubleValue;
            }
            else
            {
                info.OutputAccuracy = 1.0;
            }

            if (this.TryGetIndicatorStringToDouble(source, "ext_analog_resolution", out convertedDoubleValue))
            {
                info.OutputResolution = convertedDoubleValue;
            }
            else
            {
                // The default output resolution is 0.0001.
                info.OutputResolution = 1.0 / 10000.0;
            }
        }

        public override ACalIndicator ACalIndicator { get; protected set; } = new ACalIndicator(TaskType.Temperarure_DigitalThermometer);

        public override InstrumentType InstrumentType { get; protected set; } = InstrumentType.Temperarure_DigitalThermometer;
    }
}
