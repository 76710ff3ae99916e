/*
 * Adapters that turn a Copilot task item into one of six pressure-instrument DTOs: precise dial
 * gauge, digital gauge, transmitter, switch, dial gauge and regulator. Each pairs an ACalIndicator
 * built from a task type with the matching InstrumentType. Each Convert follows the same order: it
 * replaces target through Instrument.Create when it is not already the right type, runs the shared
 * PressureInstrumentAdapter conversion, and checks the type again. It then reads indicator keys
 * through the base Try helpers. A field is written only when its helper succeeds, while string
 * codes for enumerations fall back to a default option when missing or unknown.
 */
using MimeZo.Copilot.Messages;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using Selbera.ACal.Dto;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Data.Enum;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.Pressures;
using Selbera.ACal.Dto.Instruments.Pressures.Data.Enum;
using Selbera.ACal.Dto.Profiles;
using Selbera.ACal.Dto.Profiles.Pressures;

namespace MimeZo.Copilot.Adapters.CopilotTaskItemToInstrumentIndicator.PressureInstrument
{
    /// <summary>
    /// 精密壓力錶轉換器
    /// </summary>
    public class PreciseDialPressureGaugeAdapter : PressureInstrumentAdapter
    {
        /// <summary>
        /// Built from the precise dial gauge task type; InstrumentType below names the DTO that
        /// Convert asks Instrument.Create for.
        /// </summary>
        public override Models.ACalIndicator ACalIndicator { get; protected set; } =
            new MimeZo.Models.ACalIndicator(
                Services.TaskType.Pressure_PreciseDialPressureGauge
            );

        public override InstrumentType InstrumentType { get; protected set; } =
            InstrumentType.Pressure_PreciseDialPressureGauge;

        public override void Convert(CopilotTaskItem source, ref Selbera.ACal.Dto.Instruments.Instrument target)
        {
            // A null target or one of another instrument type is replaced by a fresh instance, so
            // nothing set on the old object is carried over.
            if (!(target is PreciseDialPressureGauge)) {
                target = Instrument.Create(InstrumentType);
            }
            base.Convert(source, ref target);
            // Checked again after the base call, because the base receives target by ref and may
            // replace it; if it is no longer this type, the specific fields are skipped.
            if (!(target is PreciseDialPressureGauge instrument)) {
                return;
            }
            string json = null;
            // The set_point values become the test profile's set points; when the key cannot be
            // read, TestProfile is not touched.
            if (TryGetIndicatorStringArrayToDoubleList(source, "set_point", out var setpoints)) {
                instrument.TestProfile = new PreciseDialPressureGaugeTestProfile() {
                    SetPoints = setpoints
                };
            }
            // For dial gauges the division value is what fills PressureResolution.
            if (TryGetIndicatorStringToDouble(source, "ext_division_value", out var PressureResolution)) {
                instrument.PressureResolution = PressureResolution;
            }
            // Shotpin changes only when ext_stop_pin reads as a bool; otherwise the instance keeps
            // its current value.
            if (TryGetIndicatorStringToBool(source, "ext_stop_pin", out var Shotpin)) {
                instrument.Shotpin = Shotpin;
            }
            // A missing key gives null, which falls to the default case, so GuageType ends up
            // General unless the code is exactly 300_division.
            json = source.Indicator.SelectToken("ext_precision_instrument_subtype")?.ToString();
            switch (json) {
                case "general_precision":
                    instrument.GuageType = PreciseDialPressureGaugesType.General;
                    break;
                case "300_division":
                    instrument.GuageType = PreciseDialPressureGaugesType.Grid300;
                    break;
                default:
                    instrument.GuageType = PreciseDialPressureGaugesType.General;
                    break;
            }
        }
    }

    /// <summary>
    /// 數位壓力錶轉換器
    /// </summary>
    public class DigitalPressureGaugeAdapter : PressureInstrumentAdapter
    {
        /// <summary>
        /// Built from the digital gauge task type and paired with the digital gauge InstrumentType
        /// that Convert creates.
        /// </summary>
        public override Models.ACalIndicator ACalIndicator { get; protected set; } =
            new MimeZo.Models.ACalIndicator(
                Services.TaskType.Pressure_DigitalPressureGauge
            );

        public override InstrumentType InstrumentType { get; protected set; } =
            InstrumentType.Pressure_DigitalPressureGauge;

        public override void Convert(CopilotTaskItem source, ref Selbera.ACal.Dto.Instruments.Instrument target)
        {
            // Same replace, base conversion and recheck sequence as the precise gauge, so a target
            // of another type is discarded.
            if (!(target is DigitalPressureGauge)) {
                target = Instrument.Create(InstrumentType);
            }
            base.Convert(source, ref target);
            if (!(target is DigitalPressureGauge instrument)) {
                return;
            }
            string json = null;
            if (TryGetIndicatorStringArrayToDoubleList(source, "set_point", out var setpoints)) {
                instrument.TestProfile = new DigitalPressureGaugeTestProfile() {
                    SetPoints = setpoints
                };
            }
            // Digital gauges take their pressure resolution from ext_resolution rather than the
            // division value used by dial gauges.
            if (TryGetIndicatorStringToDouble(source, "ext_resolution", out var PressureResolution)) {
                instrument.PressureResolution = PressureResolution;
            }
        }
    }

    /// <summary>
    /// 壓力傳送器轉換器
    /// </summary>
    public class PressureTransmitterAdapter : PressureInstrumentAdapter
    {
        /// <summary>
        /// Built from the pressure transmitter task type and paired with the transmitter
        /// InstrumentType.
        /// </summary>
        public override Models.ACalIndicator ACalIndicator { get; protected set; } =
            new MimeZo.Models.ACalIndicator(
                Services.TaskType.Pressure_PressureTransmitter
            );

        public override InstrumentType InstrumentType { get; protected set; } =
            InstrumentType.Pressure_PressureTransmitter;

        public override void Convert(CopilotTaskItem source, ref Selbera.ACal.Dto.Instruments.Instrument target)
        {
            if (!(target is PressureTransmitter)) {
                target = Instrument.Create(InstrumentType);
            }
            base.Convert(source, ref target);
            if (!(target is PressureTransmitter instrument)) {
                return;
            }
            string json = null;
            if (TryGetIndicatorStringArrayToDoubleList(source, "set_point", out var setpoints)) {
                instrument.TestProfile = new PressureTransmitterTestProfile() {
                    SetPoints = setpoints
                };
            }
            // Only the four listed codes are recognised; a missing or unknown code gives General,
            // the same as standard.
            json = source.Indicator.SelectToken("ext_transmitter_type")?.ToString();
            switch (json) {
                case "standard":
                    instrument.TransmitterType = TransmitterType.General;
                    break;
                case "hart":
                    instrument.TransmitterType = TransmitterType.HART;
                    break;
                case "profibus":
                    instrument.TransmitterType = TransmitterType.Profibus;
                    break;
                case "ff":
                    instrument.TransmitterType = TransmitterType.FF;
                    break;
                default:
                    instrument.TransmitterType = TransmitterType.General;
                    break;
            }
            // Anything other than pressure, including a missing key, gives an electrical output
            // signal.
            json = source.Indicator.SelectToken("ext_output_signal_type")?.ToString();
            switch (json) {
                case "electrical":
                    instrument.OutputSignalType = SignalType.Electricity;
                    break;
                case "pressure":
                    instrument.OutputSignalType = SignalType.Pressure;
                    break;
                default:
                    instrument.OutputSignalType = SignalType.Electricity;
                    break;
            }
            // Each part of the output range falls back on its own: a missing lower gives 4, a
            // missing upper gives 20, and a missing or unparsable unit gives mA. So with no keys
            // the range is 4 to 20 mA, and with only a lower value of 0 it is 0 to 20 mA.
            instrument.OutputSignalRange = new PhysicalQuantityRange() {
                LowerValue = TryGetIndicatorStringToDouble(source, "ext_output_signal_lower", out var LowerValue) ? LowerValue : 4,
                UpperValue = TryGetIndicatorStringToDouble(source, "ext_output_signal_upper", out var UpperValue) ? UpperValue : 20,
                Unit = TryGetIndicatorString(source, "ext_output_signal_unit", out var unitText) ? Unit.TryParse(unitText, out var tryUnit) ? tryUnit : Unit.Parse("mA") : Unit.Parse("mA"),
            };
            // A missing or unknown conversion function code gives Linear.
            json = source.Indicator.SelectToken("ext_conversion_function")?.ToString();
            switch (json) {
                case "linear":
                    instrument.Function = TransferFunction.Linear;
                    break;
                case "square_root":
                    instrument.Function = TransferFunction.SquareRoot;
                    break;
                case "square":
                    instrument.Function = TransferFunction.Square;
                    break;
                default:
                    instrument.Function = TransferFunction.Linear;
                    break;
            }
            // Here ext_resolution sets the output-signal resolution, not a pressure resolution as
            // in the gauge adapters.
            if (TryGetIndicatorStringToDouble(source, "ext_resolution", out double OutputSignalResolution)) {
                instrument.OutputSignalResolution = OutputSignalResolution;
            }
        }
    }

    /// <summary>
    /// 壓力開關轉換器
    /// </summary>
    public class PressureSwitchAdapter : PressureInstrumentAdapter
    {
        /// <summary>
        /// Built from the pressure switch task type and paired with the switch InstrumentType.
        /// </summary>
        public override Models.ACalIndicator ACalIndicator { get; protected set; } =
            new MimeZo.Models.ACalIndicator(
                Services.TaskType.Pressure_PressureSwitch
            );

        public override InstrumentType InstrumentType { get; protected set; } =
            InstrumentType.Pressure_PressureSwitch;

        public override void Convert(CopilotTaskItem source, ref Selbera.ACal.Dto.Instruments.Instrument target)
        {
            if (!(target is PressureSwitch)) {
                target = Instrument.Create(InstrumentType);
            }
            base.Convert(source, ref target);
            if (!(target is PressureSwitch instrument)) {
                return;
            }
            string json = null;
            // Each parsed set point is wrapped in its own PressureSwitchSetPointInfo with only
            // SetPoint filled; e.g. [1.0, 2.5] gives two entries in list order.
            if (TryGetIndicatorStringArrayToDoubleList(source, "set_point", out var setpoints)) {
                var list = new List<PressureSwitchSetPointInfo>();
                foreach (var point in setpoints) {
                    var info = new PressureSwitchSetPointInfo() {
                        SetPoint = point,
                    };
                    list.Add(info);
                }
                instrument.TestProfile = new PressureSwitchTestProfile() {
                    SetPoints = list
                };
            }
            // A missing or unknown subtype code gives Mechanic.
            json = source.Indicator.SelectToken("ext_switch_subtype")?.ToString();
            switch (json) {
                case "mechanical_switch":
                    instrument.GaugeType = PressureSwitchGaugesType.Mechanic;
                    break;
                case "npn_switch":
                    instrument.GaugeType = PressureSwitchGaugesType.NPN;
                    break;
                case "pnp_switch":
                    instrument.GaugeType = PressureSwitchGaugesType.PNP;
                    break;
                default:
                    instrument.GaugeType = PressureSwitchGaugesType.Mechanic;
                    break;
            }
            if (TryGetIndicatorStringToDouble(source, "ext_resolution", out var PressureResolution)) {
                instrument.PressureResolution = PressureResolution;
            }
            //控制壓力(設定點)可以調整
            json = source.Indicator.SelectToken("ext_setpoint_adjustment")?.ToString();
            // Only the code adjustable enables set-point adjustment; a missing or unrecognised
            // code leaves it false.
            switch (json) {
                case "non_adjustable":
                    instrument.CanAdjustSetPoint = false;
                    break;
                case "adjustable":
                    instrument.CanAdjustSetPoint = true;
                    break;
                default:
                    instrument.CanAdjustSetPoint = false;
                    break;
            }
            //壓力解除差異可以調整
            json = source.Indicator.SelectToken("ext_hysteresis_adjustment")?.ToString();
            // The deadband flag follows the same rule: true only for adjustable, false otherwise.
            switch (json) {
                case "non_adjustable":
                    instrument.CanAdjustDeadband = false;
                    break;
                case "adjustable":
                    instrument.CanAdjustDeadband = true;
                    break;
                default:
                    instrument.CanAdjustDeadband = false;
                    break;
            }
            //在無法規定壓力解除值的情況下容許的誹誤範圍
            if (TryGetIndicatorStringToDouble(source, "ext_hysteresis_tolerance", out var ToleranceValue)) {
                // One tolerance value fills both ends of the allowed gap; e.g. 0.2 sets both the
                // minimum and the maximum to 0.2. When the key cannot be read, both keep their
                // current values.
                instrument.DifferentGapToleranceMin = ToleranceValue;
                instrument.DifferentGapToleranceMax = ToleranceValue;
            }
        }
    }

    /// <summary>
    /// 壓力錶轉換器
    /// </summary>
    public class DialPressureGaugeAdapter : PressureInstrumentAdapter
    {
        /// <summary>
        /// Built from the dial gauge task type and paired with the dial gauge InstrumentType.
        /// </summary>
        public override Models.ACalIndicator ACalIndicator { get; protected set; } =
            new MimeZo.Models.ACalIndicator(
                Services.TaskType.Pressure_DialPressureGauge
            );

        public override InstrumentType InstrumentType { get; protected set; } =
            InstrumentType.Pressure_DialPressureGauge;

        public override void Convert(CopilotTaskItem source, ref Selbera.ACal.Dto.Instruments.Instrument target)
        {
            if (!(target is DialPressureGauge)) {
                target = Instrument.Create(InstrumentType);
            }
            base.Convert(source, ref target);
            if (!(target is DialPressureGauge instrument)) {
                return;
            }
            string json = null;
            if (TryGetIndicatorStringArrayToDoubleList(source, "set_point", out var setpoints)) {
                instrument.TestProfile = new DialPressureGaugeTestProfile() {
                    SetPoints = setpoints
                };
            }
            // Same division value and stop-pin handling as the precise gauge, but this gauge has
            // no subtype to choose.
            if (TryGetIndicatorStringToDouble(source, "ext_division_value", out double PressureResolution)) {
                instrument.PressureResolution = PressureResolution;
            }
            if (TryGetIndicatorStringToBool(source, "ext_stop_pin", out bool Shotpin)) {
                instrument.Shotpin = Shotpin;
            }
        }
    }

    /// <summary>
    /// Converter for a pressure regulator, which has two groups of gauge fields: the High group fed
    /// from the pressure_up range and ext_upper_* keys, and the Low group fed from the
    /// pressure_down range and ext_low_* keys.
    /// </summary>
    public class PressureRegulatorAdapter : PressureInstrumentAdapter
    {
        public override Models.ACalIndicator ACalIndicator { get; protected set; } =
            new MimeZo.Models.ACalIndicator(
                Services.TaskType.Pressure_PressureRegulator
            );

        public override InstrumentType InstrumentType { get; protected set; } =
            InstrumentType.Pressure_PressureRegulator;

        public override void Convert(CopilotTaskItem source, ref Selbera.ACal.Dto.Instruments.Instrument target)
        {
            if (!(target is PressureRegulator)) {
                target = Instrument.Create(InstrumentType);
            }
            base.Convert(source, ref target);

            if (!(target is PressureRegulator instrument)) {
                return;
            }
            string json = null;
            // SafeValve changes only when ext_safety_valve reads as a bool.
            if (TryGetIndicatorStringToBool(source, "ext_safety_valve", out var SafeValve)) {
                instrument.SafeValve = SafeValve;
            }

            //上限
            {
                // measuring_range_json holds JSON text for an array of ranges tagged by type; this
                // block picks the entry whose type is pressure_up.
                json = source.Indicator.SelectToken("measuring_range_json")?.ToString();
                if (json != null) {
                    JToken jToken = null;
                    // Unparsable JSON leaves jToken null, so HighRange keeps its current value
                    // instead of the conversion failing.
                    try {
                        jToken = JToken.Parse(json);
                    }
                    catch (Newtonsoft.Json.JsonReaderException) { }
                    if (jToken != null) {
                        // A missing pressure_up entry or field gives null here, which becomes NaN
                        // in the range; e.g. an entry with start 0 and end 10 gives 0 to 10.
                        var start = (double?)jToken.SelectToken($"$[?(@.type == '{"pressure_up"}')].start");
                        var end = (double?)jToken.SelectToken($"$[?(@.type == '{"pressure_up"}')].end");
                        var unit = jToken.SelectToken($"$[?(@.type == '{"pressure_up"}')].unit")?.ToString() ?? string.Empty;
                        // The result is ignored; tryUnit keeps whatever TryParse puts in its out
                        // parameter, even when the unit text is empty or not recognised.
                        Unit.TryParse(unit, out var tryUnit);
                        instrument.HighRange = new PhysicalQuantityRange() {
                            LowerValue = start ?? double.NaN,
                            UpperValue = end ?? double.NaN,
                            Unit = tryUnit
                        };
                    }
                }
            }
            // The upper accuracy value is wrapped in a NumericLevel before it is stored.
            if (TryGetIndicatorStringToDouble(source, "ext_upper_accuracy_value_pressure", out var HighAccuracy)) {
                instrument.HighAccuracy = new NumericLevel(HighAccuracy);
            }
            if (TryGetIndicatorStringArrayToDoubleList(source, "set_point", out var setpoints)) {
                instrument.TestProfile = new PressureRegulatorTestProfile() {
                    SetPoints = setpoints
                };
            }
            if (TryGetIndicatorStringToDouble(source, "ext_upper_division_value", out var HighResolution)) {
                instrument.HighResolution = HighResolution;
            }
            if (TryGetIndicatorStringToBool(source, "ext_upper_stop_pin", out var HighShopin)) {
                instrument.HighShopin = HighShopin;
            }
            // Gauge number, model and manufacturer start from the item's own ManagementNum, Model
            // and Manufacturer, and each ext_upper_* string overrides its field when it can be
            // read. For example, with ManagementNum A1 and ext_upper_instrument_no B2,
            // HighPressureGaugeNo ends up B2.
            var HighPressureGaugeNo = source.ManagementNum?.ToString();
            instrument.HighPressureGaugeNo = HighPressureGaugeNo;
            if(TryGetIndicatorString(source, "ext_upper_instrument_no", out var rHighPressureGaugeNo)) {
                instrument.HighPressureGaugeNo = rHighPressureGaugeNo;
            }
            var HighModel = source.Model?.ToString();
            instrument.HighModel = HighModel;
            if(TryGetIndicatorString(source, "ext_upper_specification", out var rHighModel)) {
                instrument.HighModel = rHighModel;
            }
            if (TryGetIndicatorStringToDouble(source, "ext_upper_rated_pressure", out var HighRatedPressure)) {
                instrument.HighRatedPressure = HighRatedPressure;
            }
            var HighManufacturer = source.Manufacturer?.ToString();
            instrument.HighManufacturer = HighManufacturer;
            if(TryGetIndicatorString(source, "ext_upper_manufacturer", out var rHighManufacturer)) {
                instrument.HighManufacturer = rHighManufacturer;
            }
            //下限
            {
                // Reads measuring_range_json again and repeats the same parse, this time picking
                // the pressure_down entry into LowRange.
                json = source.Indicator.SelectToken("measuring_range_json")?.ToString();
                if (json != null) {
                    JToken jToken = null;
                    try {
                        jToken = JToken.Parse(json);
                    }
                    catch (Newtonsoft.Json.JsonReaderException) { }
                    if (jToken != null) {
                        var start = (double?)jToken.SelectToken($"$[?(@.type == '{"pressure_down"}')].start");
                        var end = (double?)jToken.SelectToken($"$[?(@.type == '{"pressure_down"}')].end");
                        var unit = jToken.SelectToken($"$[?(@.type == '{"pressure_down"}')].unit")?.ToString() ?? string.Empty;
                        Unit.TryParse(unit, out var tryUnit);
                        instrument.LowRange = new PhysicalQuantityRange() {
                            LowerValue = start ?? double.NaN,
                            UpperValue = end ?? double.NaN,
                            Unit = tryUnit
                        };
                    }
                }
            }
            // The lower accuracy value is wrapped in a NumericLevel, as on the upper side.
            if (TryGetIndicatorStringToDouble(source, "ext_low_accuracy_value_pressure", out var LowAccuracy)) {
                instrument.LowAccuracy = new NumericLevel(LowAccuracy);
            }
            if (TryGetIndicatorStringToDouble(source, "ext_low_division_value", out var LowResolution)) {
                instrument.LowResolution = LowResolution;
            }
            if (TryGetIndicatorStringToBool(source, "ext_low_stop_pin", out var LowShopin)) {
                instrument.LowShopin = LowShopin;
            }
            // The High locals are reused for the low gauge: the same item-level defaults apply
            // first, then ext_low_* strings override them when they can be read.
            HighPressureGaugeNo = source.ManagementNum?.ToString();
            instrument.LowPressureGaugeNo = HighPressureGaugeNo;
            if (TryGetIndicatorString(source, "ext_low_instrument_no", out var rLowPressureGaugeNo)) {
                instrument.LowPressureGaugeNo = rLowPressureGaugeNo;
            }
            HighModel = source.Model?.ToString();
            instrument.LowModel = HighModel;
            if (TryGetIndicatorString(source, "ext_low_specification", out var rLowModel)) {
                instrument.LowModel = rLowModel;
            }
            if (TryGetIndicatorStringToDouble(source, "ext_low_rated_pressure", out var LowRatedPressure)) {
                instrument.LowRatedPressure = LowRatedPressure;
            }
            HighManufacturer = source.Manufacturer?.ToString();
            instrument.LowManufacturer = HighManufacturer;
            if (TryGetIndicatorString(source, "ext_low_manufacturer", out var rLowManufacturer)) {
                instrument.LowManufacturer = rLowManufacturer;
            }
        }
    }
}
