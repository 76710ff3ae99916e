/*
 * Converts a source item into a StandardInstrument that carries an STCTechnicalIndicatorProperty.
 * The property is appended before the temperature base conversion so that step finds and fills it.
 * Afterwards the Zinc, Aluminum, Antimony and Copper values are read from
 * ext_technical_specifications_json. Unlike the CVD and SPRT adapters, no wire type is read.
 */
using MimeZo.Copilot.Messages;
using MimeZo.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Text;
using Selbera.ACal.Dto.References;
using Selbera.ACal.Dto.References.Properties;
using Selbera.ACal.Dto.References.Properties.Temperatures;

namespace MimeZo.Copilot.Adapters.CopilotMeteringStandardInstrumentItemToStandardInstrumentIndicator
{
    public class TemperatureSensorSTCStandardInstrumentAdapter : TemperatureBaseStandardInstrumentAdapter
    {
        public override ACalIndicator ACalIndicator { get; protected set; } = new ACalIndicator("ISThermocouple");
        public override void Convert(
            CopilotMeteringStandardInstrumentItem source, ref StandardInstrument target)
        {
            if (target is null)
            {
                target = new StandardInstrument();
            }
            if (target.Properties is null)
            {
                target.Properties = new List<StandardInstrumentProperty>();
            }

            STCTechnicalIndicatorProperty property = new STCTechnicalIndicatorProperty();
            target.Properties.Add(property);

            base.Convert(source, ref target);

            string json = null;
            json = source.Indicator.SelectToken("ext_technical_specifications_json")?.ToString();

            if (!(json is null))
            {
                JToken token = null;
                try
                {
                    token = JToken.Parse(json);
                }
                catch (JsonReaderException)
                {
                }
                // Each value goes through ToNullableDouble, so a missing key or non-numeric text
                // leaves that property as constructed while the others are still set. JSON that
                // fails to parse leaves all four untouched. For {"Zinc":"1.2","Copper":null} only
                // Zinc is set, to 1.2.
                if (!(token is null))
                {
                    double? dd = null;
                    dd = ToNullableDouble(token.SelectToken("$.Zinc"));
                    if (dd is double) property.Zinc = dd.Value;
                    dd = ToNullableDouble(token.SelectToken("$.Aluminum"));
                    if (dd is double) property.Aluminum = dd.Value;
                    dd = ToNullableDouble(token.SelectToken("$.Antimony"));
                    if (dd is double) property.Antimony = dd.Value;
                    dd = ToNullableDouble(token.SelectToken("$.Copper"));
                    if (dd is double) property.Copper = dd.Value;
                }
            }
        }
    }
}
