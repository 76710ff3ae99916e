/*
 * Turns a Copilot metering standard-instrument item into a StandardInstrument carrying a B-type
 * thermocouple property. Convert appends the property and runs the temperature base conversion. It
 * then reads ext_technical_specifications_json from the indicator, parses it as JSON, and copies
 * any numeric C1100 to C1500 values into the property.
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
    /// B 型熱電偶轉換器
    /// </summary>
    public class TemperatureSensorBTCStandardInstrumentAdapter : TemperatureBaseStandardInstrumentAdapter
    {
        public override Models.ACalIndicator ACalIndicator { get; protected set; } = new MimeZo.Models.ACalIndicator("IBThermocouple");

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
            var property = new BThermocoupleProperty();
            target.Properties.Add(property);

            base.Convert(source, ref target);
            String? jsonstring = null;

            //技術規格
            jsonstring = source.Indicator.SelectToken("ext_technical_specifications_json")?.ToString();
            // A missing key leaves jsonstring null, and every coefficient is skipped.
            if (jsonstring != null)
            {
                JToken? jToken = null;
                // Malformed JSON is swallowed, so jToken stays null and the conversion finishes
                // with the coefficients unset.
                try
                {
                    jToken = JToken.Parse(jsonstring);
                }
                catch (JsonReaderException) { }
                if (jToken != null)
                {
                    // Each coefficient is assigned only when ToNullableDouble returns a number;
                    // e.g. {"C1100": 1.5} sets C1100 to 1.5 and leaves C1200 to C1500 at their
                    // defaults.
                    if (ToNullableDouble(jToken.SelectToken($"$.C1100")) is double C1100)
                        property.C1100 = C1100;
                    if (ToNullableDouble(jToken.SelectToken($"$.C1200")) is double C1200)
                        property.C1200 = C1200;
                    if (ToNullableDouble(jToken.SelectToken($"$.C1300")) is double C1300)
                        property.C1300 = C1300;
                    if (ToNullableDouble(jToken.SelectToken($"$.C1400")) is double C1400)
                        property.C1400 = C1400;
                    if (ToNullableDouble(jToken.SelectToken($"$.C1500")) is double C1500)
                        property.C1500 = C1500;
                }
            }
        }
    }
}
