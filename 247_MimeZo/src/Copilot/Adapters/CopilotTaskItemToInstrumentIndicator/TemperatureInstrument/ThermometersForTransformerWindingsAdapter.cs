/*
 * Fills a transformer winding thermometer from a Copilot task item. After the shared type check
 * and base conversion, it reads the accuracy, the hysteresis tolerance, the scale division and the
 * flag for the remote signal. It then builds a new signal description: range and unit come from
 * indicator values, and signal type, RTD wire system and RTD graduation are mapped from fixed
 * strings. Each mapped value has a default, so missing input still yields a complete signal
 * description.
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
    public class ThermometersForTransformerWindingsAdapter : TemperatureInstrumentAdapter
    {
        public override void Convert(CopilotTaskItem source, ref Instrument target)
        {
            // A null target or an instrument of another kind is replaced with a new instance built
            // from InstrumentType.
            TransformerWindingThermometerInfo info = target as TransformerWindingThermometerInfo;
            if (info == null)
            {
                target = Instrument.Create(this.InstrumentType);
            }

            base.Convert(source, ref target);

            // The cast is repeated because base.Convert may replace target. If the result is not a
            // TransformerWindingThermometerInfo, nothing more is set.
            info = target as TransformerWindingThermometerInfo;
            if (info == null)
            {
                return;
            }

            string tempCommandValue = null;
            double result;
            Unit tempUnit = default(Unit);

            // The accuracy key is parsed as a number and used as a full-span accuracy. If it is
            // missing or not numeric, the accuracy is 1.5.
            if (this.TryGetIndicatorStringToDouble(source, "ext_transformer_accuracy_type", out result))
            {
                info.Accuracy = new FullSpanAccuracy(result);
            }
            else
            {
                info.Accuracy = new FullSpanAccuracy(1.5);
            }

            // Accuracy2 is set only when the hysteresis value parses. Otherwise the existing value
            // is kept.
            if (this.TryGetIndicatorStringToDouble(source, "ext_hysteresis_tolerance_value_switch", out result))
            {
                info.Accuracy2 = new FixedValueAccuracy(result);
            }

            // A missing scale division gives a resolution of 10.0.
            if (this.TryGetIndicatorStringToDouble(source, "ext_scale_division", out result))
            {
                info.Resolution = result;
            }
            else
            {
                info.Resolution = 10.0;
            }

            // The remote signal flag is left unchanged when the key can't be read.
            if (this.TryGetIndicatorStringToBool(source, "ext_transformer_remote_signal", out bool tempBool))
            {
                info.IsEnabledTeletransmissionSignal = tempBool;
            }

            // SignalInfo is replaced by a new object on every call. The signal type, wire system
            // and graduation switches below write into this object, so it has to be built before
            // they run. Each bound falls back on its own: for example, an upper bound of 10 alone
            // gives a range of 4 to 10. The unit falls back to mA when it is missing or doesn't
            // parse.
            info.SignalInfo = new TeletransmissionSignalInfo
            {
                OutputLRV = this.TryGetIndicatorStringToDouble(source, "ext_output_signal_lower", out result) ? result : 4.0,
                OutputURV = this.TryGetIndicatorStringToDouble(source, "ext_output_signal_upper", out result) ? result : 20.0,
                OutputUnit =
                    this.TryGetIndicatorString(source, "ext_wd_output_signal_unit", out string stringValue)
                    ? (Unit.TryParse(stringValue, out tempUnit) ? tempUnit : Unit.Parse("mA"))
                    : Unit.Parse("mA")
            };

            // "multi_channel" maps to Multiplexed, and unknown or missing text maps to
            // Thermometer.
            tempCommandValue = source.Indicator.SelectToken("ext_remote_signal_type")?.ToString();
            switch (tempCommandValue)
            {
                case "thermometer":
                    info.SignalInfo.SignalType = TeletransmissionSignalType.Thermometer;
                    break;
                case "rtd":
                    info.SignalInfo.SignalType = TeletransmissionSignalType.RTD;
                    break;
                case "transmitter":
                    info.SignalInfo.SignalType = TeletransmissionSignalType.Transmitter;
                    break;
                case "multi_channel":
                    info.SignalInfo.SignalType = TeletransmissionSignalType.Multiplexed;
                    break;
                default:
                    info.SignalInfo.SignalType = TeletransmissionSignalType.Thermometer;
                    break;
            }

            // Only three wire labels are recognised here. Any other text, including
            // "two_wire_to_four", maps to Wire4.
            tempCommandValue = source.Indicator.SelectToken("ext_wire_system")?.ToString();
            switch (tempCommandValue)
            {
                case "four_wire":
                    info.SignalInfo.RTDWire = RTDWireType.Wire4;
                    break;
                case "three_wire":
                    info.SignalInfo.RTDWire = RTDWireType.Wire3;
                    break;
                case "two_wire":
                    info.SignalInfo.RTDWire = RTDWireType.Wire2;
                    break;
                default:
                    info.SignalInfo.RTDWire = RTDWireType.Wire4;
                    break;
            }

            // The graduation uses the same labels as the RTD adapter, with PT100_385 as the
            // default. The result is stored on the signal description, not on the instrument.
            tempCommandValue = source.Indicator.SelectToken("ext_rtd_graduation")?.ToString();
            switch (tempCommandValue)
            {
                case "Pt100(385)":
                    info.SignalInfo.RTDSubUUTType = TemperatureSensorGraduation.PT100_385;
                    break;
                case "Pt100(3910)":
                    info.SignalInfo.RTDSubUUTType = TemperatureSensorGraduation.PT100_3910;
                    break;
                case "Pt100(3911)":
                    info.SignalInfo.RTDSubUUTType = TemperatureSensorGraduation.PT100_3911;
                    break;
                case "Pt100(3916)":
                    info.SignalInfo.RTDSubUUTType = TemperatureSensorGraduation.PT100_3916;
                    break;
                case "Pt100(3926)":
                    info.SignalInfo.RTDSubUUTType = TemperatureSensorGraduation.PT100_3926;
                    break;
                case "Pt10(385)":
                    info.SignalInfo.RTDSubUUTType = TemperatureSensorGraduation.PT10;
                    break;
                case "Pt25(385)":
                    info.SignalInfo.RTDSubUUTType = TemperatureSensorGraduation.PT25;
                    break;
                case "Pt50(385)":
                    info.SignalInfo.RTDSubUUTType = TemperatureSensorGraduation.PT50;
                    break;
                case "Pt200(385)":
                    info.SignalInfo.RTDSubUUTType = TemperatureSensorGraduation.PT200;
                    break;
                case "Pt300(385)":
                    info.SignalInfo.RTDSubUUTType = TemperatureSensorGraduation.PT300;
                    break;
                case "Pt400(385)":
                    info.SignalInfo.RTDSubUUTType = TemperatureSensorGraduation.PT400;
                    break;
                case "Pt500(385)":
                    info.SignalInfo.RTDSubUUTType = TemperatureSensorGraduation.PT500;
                    break;
                case "Pt1000(385)":
                    info.SignalInfo.RTDSubUUTType = TemperatureSensorGraduation.PT1000;
                    break;
                case "Pt2000(385)":
                    info.SignalInfo.RTDSubUUTType = TemperatureSensorGraduation.PT2000;
                    break;
                case "Cu50(426)":
                    info.SignalInfo.RTDSubUUTType = TemperatureSensorGraduation.CU50_426;
                    break;
                case "Cu50(428)":
                    info.SignalInfo.RTDSubUUTType = TemperatureSensorGraduation.CU50_426;
                    break;
                case "Cu100(428)":
                    info.SignalInfo.RTDSubUUTType = TemperatureSensorGraduation.CU100;
                    break;
                case "Cu10(427)":
                    info.SignalInfo.RTDSubUUTType = TemperatureSensorGraduation.CU10;
                    break;
                case "Ni90":
                    info.SignalInfo.RTDSubUUTType = TemperatureSensorGraduation.NI90;
                    break;
                case "Ni100(617)":
                    info.SignalInfo.RTDSubUUTType = TemperatureSensorGraduation.NI90;
                    break;
                case "Ni100(618)":
                    info.SignalInfo.RTDSubUUTType = TemperatureSensorGraduation.NI100_618;
                    break;
                case "Ni120(672)":
                    info.SignalInfo.RTDSubUUTType = TemperatureSensorGraduation.NI120_672;
                    break;
                case "Ni1000":
                    info.SignalInfo.RTDSubUUTType = TemperatureSensorGraduation.NI1000;
                    break;
                case "CVD":
                    info.SignalInfo.RTDSubUUTType = TemperatureSensorGraduation.CVD;
                    break;
                default:
                    info.SignalInfo.RTDSubUUTType = TemperatureSensorGraduation.PT100_385;
                    break;
            }

            return;
        }

        /// <summary>
        /// These two properties tell callers which task type and instrument type this adapter
        /// handles. InstrumentType is also what Convert uses to create a replacement target.
        /// </summary>
        public override ACalIndicator ACalIndicator { get; protected set; } = new ACalIndicator(TaskType.Temperarure_TransformerWindingThermometer);

        public override InstrumentType InstrumentType { get; protected set; } = InstrumentType.Temperarure_TransformerWindingThermometer;
    }
}
