/*
 * Fills a temperature switch from a copilot task item's indicator JSON after running the base
 * temperature adapter's Convert. It maps the switch subtype text to an output type, then parses
 * two tolerances and a resolution as numbers.
 */
using MimeZo.Models;
using MimeZo.Services;
using Newtonsoft.Json.Linq;
using System;

using Selbera.ACal.Dto.Instruments.Temperatures;
using Selbera.ACal.Dto.Instruments.Temperatures.Data;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Instruments; 
using MimeZo.Copilot.Messages;
using System.IO;
using Selbera.ACal.Dto;

namespace MimeZo.Copilot.Adapters.CopilotTaskItemToInstrumentIndicator.TemperatureInstrument
{
    public class TemperatureSwitchAdapter : TemperatureInstrumentAdapter
    {
        public override ACalIndicator ACalIndicator { get; protected set; } = new ACalIndicator(TaskType.Temperarure_Switches);

        public override InstrumentType InstrumentType { get; protected set; } = InstrumentType.Temperarure_Switches;

        public override void Convert(CopilotTaskItem source, ref Instrument target)
        {
            double tmpDouble;

            // Any target that is not a TemperatureSwitchInfo, including null, is replaced through
            // Instrument.Create, and the ref parameter returns the new object.
            if (!(target is TemperatureSwitchInfo))
                target = Instrument.Create(InstrumentType);

            base.Convert(source, ref target);

            // The second type test binds targetAs after base.Convert; if it fails, no switch field
            // is set.
            if (!(target is TemperatureSwitchInfo targetAs))
                return;

            string tmpString = null;

            // A missing key yields null, so missing or unknown subtype text, for example "relay",
            // gives Dry.
            tmpString = ((dynamic)source.Indicator.SelectToken("ext_temp_switch_subtype"))?.ToString();//仪表类型
            switch (tmpString)
            {
                case "dry_contact": targetAs.GaugeType = TemperatureSwitchType.Dry; break;
                case "npn": targetAs.GaugeType = TemperatureSwitchType.NPN; break;
                case "pnp": targetAs.GaugeType = TemperatureSwitchType.PNP; break;
                case "wet_contact": targetAs.GaugeType = TemperatureSwitchType.Wet; break;
                default: targetAs.GaugeType = TemperatureSwitchType.Dry; break;
            }

            // The setpoint tolerance goes to Accuracy and the hysteresis tolerance to Accuracy2,
            // each only when it parses; otherwise the old value stays.
            if (TryGetIndicatorStringToDouble(source, "ext_setpoint_tolerance_value", out tmpDouble))/* 设定点容差值 */
                targetAs.Accuracy = new FixedValueAccuracy(tmpDouble);
            if (TryGetIndicatorStringToDouble(source, "ext_hysteresis_tolerance_value_switch", out tmpDouble))/* 回差容差值 */
                targetAs.Accuracy2 = new FixedValueAccuracy(tmpDouble);
            if (TryGetIndicatorStringToDouble(source, "ext_resolution", out tmpDouble))/* 分辨率 */
                targetAs.Resolution = tmpDouble;
            else
            {
                // Without a parsable resolution the switch still gets 1.
                targetAs.Resolution = 1;
            }
        }
    }
}
