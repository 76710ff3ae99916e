/*
 * Turns a Copilot metering standard-instrument item into a StandardInstrument for a standard
 * thermometer. Convert makes sure target and its Properties list exist, appends a plain
 * TemperaturesPropertyBase, and leaves the rest to the temperature base conversion.
 */
using MimeZo.Copilot.Messages;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using Selbera.ACal.Dto.References;
using Selbera.ACal.Dto.References.Properties;
using Selbera.ACal.Dto.References.Properties.Temperatures;

namespace MimeZo.Copilot.Adapters.CopilotMeteringStandardInstrumentItemToStandardInstrumentIndicator
{
    /// <summary>
    /// 標準溫度計轉換器
    /// </summary>
    public class ThermometerStandardInstrumentAdapter : TemperatureBaseStandardInstrumentAdapter
    {
        public override Models.ACalIndicator ACalIndicator { get; protected set; } = new MimeZo.Models.ACalIndicator("ITemperatureGauge");

        public override void Convert(CopilotMeteringStandardInstrumentItem source, ref StandardInstrument target)
        {
            if (target == null)
            {
                target = new StandardInstrument();
            }
            if (target.Properties == null)
            {
                target.Properties = new List<StandardInstrumentProperty>();
            }
            // The base property type is used as is; nothing instrument-specific is set on it after
            // the base call returns.
            var indicator = new TemperaturesPropertyBase();
            target.Properties.Add(indicator);

            base.Convert(source, ref target);
            String? jsonstring = null;

        }
    }
}
