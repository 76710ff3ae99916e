/*
 * Converts a source item into a StandardInstrument that carries a CVDTechnicalIndicatorProperty.
 * The property is appended before the temperature base conversion runs, so that step finds it as
 * the last temperature property and fills its range, grade, digits and uncertainty. Afterwards
 * this method sets the wire type, then reads the R0, a, b and c coefficients from
 * ext_technical_specifications_json.
 */
using MimeZo.Copilot.Messages;
using MimeZo.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Text;
using Selbera.ACal.Dto.Instruments.Temperatures.Data;
using Selbera.ACal.Dto.References;
using Selbera.ACal.Dto.References.Properties;
using Selbera.ACal.Dto.References.Properties.Temperatures;

namespace MimeZo.Copilot.Adapters.CopilotMeteringStandardInstrumentItemToStandardInstrumentIndicator
{
    public class TemperatureSensorCVDStandardInstrumentAdapter : TemperatureBaseStandardInstrumentAdapter
    {
        public override ACalIndicator ACalIndicator { get; protected set; } = new ACalIndicator("ICVDSensor");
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

            CVDTechnicalIndicatorProperty property = new CVDTechnicalIndicatorProperty();
            target.Properties.Add(property);

            base.Convert(source, ref target);

            string json = null;
            json = source.Indicator.SelectToken("ext_wd_wire_system")?.ToString();
            // A missing field, or any value other than the three listed, falls back to four-wire,
            // the same result as four_wire.
            switch (json)
            {
                case "four_wire":
                    property.WireType = RTDWireType.Wire4;
                    break;
                case "three_wire":
                    property.WireType = RTDWireType.Wire3;
                    break;
                case "two_wire":
                    property.WireType = RTDWireType.Wire2;
                    break;
                default:
                    property.WireType = RTDWireType.Wire4;
                    break;
            };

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
                // Each coefficient goes through ToNullableDouble, so a missing key or non-numeric
                // value leaves that coefficient untouched while the others are still set. For
                // {"R0":100,"a":"x"} only R0 becomes 100. Text that fails to parse skips all four.
                if (!(token is null))
                {
                    double? dd = null;
                    dd = ToNullableDouble(token.SelectToken("$.R0"));
                    if (dd is double) property.R0 = dd.Value;
                    dd = ToNullableDouble(token.SelectToken("$.a"));
                    if (dd is double) property.a = dd.Value;
                    dd = ToNullableDouble(token.SelectToken("$.b"));
                    if (dd is double) property.b = dd.Value;
                    dd = ToNullableDouble(token.SelectToken("$.c"));
                    if (dd is double) property.c = dd.Value;
                }
            }
        }
    }
}
