/*
 * Converts a source item into a StandardInstrument that carries an SPRTTechnicalIndicatorProperty.
 * As with the other temperature sensors, the property is appended before the temperature base
 * conversion, so that step fills its shared fields. This method then sets the wire type and reads
 * ext_technical_specifications_json. From that JSON it resolves the graduation type and the
 * low-range and high-range coefficient types, each with a fallback. It then reads only the
 * coefficient keys named by the resolved type, so the enum chosen first decides which keys are
 * read afterwards.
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
    public class TemperatureSensorSPRTStandardInstrumentAdapter : TemperatureBaseStandardInstrumentAdapter
    {
        public override ACalIndicator ACalIndicator { get; protected set; } = new ACalIndicator("IPlatinumThermalResistance");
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

            // Adding the property before base.Convert is what lets the temperature base step find
            // it with LastOrDefault. Adding it after would leave the range, grade and uncertainty
            // fields unfilled.
            SPRTTechnicalIndicatorProperty property = new SPRTTechnicalIndicatorProperty();
            target.Properties.Add(property);

            base.Convert(source, ref target);

            string json = null;
            json = source.Indicator.SelectToken("ext_wd_wire_system")?.ToString();
            // Unknown or missing wire text falls back to four-wire.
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

                // A parse failure leaves token null and skips every SPRT field below, so the
                // property keeps its constructed values.
                if (!(token is null))
                {
                    string s = null;
                    double? dd = null;
                    s = (string)token.SelectToken("$.GraduationType");
                    // The (string) cast returns null for a missing key, which reaches the default
                    // case. Both a missing and an unrecognised GraduationType give Pt25.
                    switch (s)
                    {
                        case "Pt25":
                            property.GraduationType = SPRTGraduationTypeProperty.Pt25;
                            break;
                        case "Pt100":
                            property.GraduationType = SPRTGraduationTypeProperty.Pt100;
                            break;
                        default:
                            property.GraduationType = SPRTGraduationTypeProperty.Pt25;
                            break;
                    }

                    // Rtp is read whatever the graduation type, and numeric text such as "25.5" is
                    // accepted as well as a JSON number.
                    dd = ToNullableDouble(token.SelectToken("$.Rtp"));
                    if (dd is double) property.Rtp = dd.Value;

                    s = (string)token.SelectToken("$.LRType");
                    // Missing or unrecognised text gives A4B4; only the literal "None" skips the
                    // low-range coefficients.
                    switch (s)
                    {
                        case "A4B4":
                            property.LRType = SPRT_LR_Type.A4B4;
                            break;
                        case "A5B5":
                            property.LRType = SPRT_LR_Type.A5B5;
                            break;
                        case "None":
                            property.LRType = SPRT_LR_Type.None;
                            break;
                        default:
                            property.LRType = SPRT_LR_Type.A4B4;
                            break;
                    }

                    // This switch runs on the resolved enum rather than on the text, so the A4B4
                    // fallback also reads a4 and b4. For {"LRType":"x","a4":1e-5}, LRType becomes
                    // A4B4 and a4 becomes 1e-5.
                    switch (property.LRType)
                    {
                        case SPRT_LR_Type.A4B4:
                            dd = ToNullableDouble(token.SelectToken("$.a4"));
                            if (dd is double) property.a4 = dd.Value;
                            dd = ToNullableDouble(token.SelectToken("$.b4"));
                            if (dd is double) property.b4 = dd.Value;
                            break;
                        // The A5B5 pair is written into the a4 and b4 properties, so a4 and b4
                        // hold whichever pair LRType selects.
                        case SPRT_LR_Type.A5B5:
                            dd = ToNullableDouble(token.SelectToken("$.a5"));
                            if (dd is double) property.a4 = dd.Value;
                            dd = ToNullableDouble(token.SelectToken("$.b5"));
                            if (dd is double) property.b4 = dd.Value;
                            break;
                        case SPRT_LR_Type.None:
                            break;
                    }

                    s = (string)token.SelectToken("$.HRType");
                    // Here the fallback is A8B8, not the first listed type. A missing or
                    // unrecognised HRType gives A8B8, and only "None" skips the high-range
                    // coefficients.
                    switch (s)
                    {
                        case "A6B6C6D6W660_323":
                            property.HRType = SPRT_HR_Type.A6B6C6D6W660_323;
                            break;
                        case "A7B7C7":
                            property.HRType = SPRT_HR_Type.A7B7C7;
                            break;
                        case "A8B8":
                            property.HRType = SPRT_HR_Type.A8B8;
                            break;
                        case "A9B9":
                            property.HRType = SPRT_HR_Type.A9B9;
                            break;
                        case "A10":
                            property.HRType = SPRT_HR_Type.A10;
                            break;
                        case "A11":
                            property.HRType = SPRT_HR_Type.A11;
                            break;
                        case "None":
                            property.HRType = SPRT_HR_Type.None;
                            break;
                        default:
                            property.HRType = SPRT_HR_Type.A8B8;
                            break;
                    }

                    // Every high-range type writes into the shared a, b, c and d properties. Keys
                    // the type does not list are ignored, and properties the type does not use
                    // keep their constructed values. For {"HRType":"A10","a10":2e-4,"b8":1}, a
                    // becomes 2e-4 and b is untouched.
                    switch (property.HRType)
                    {
                        case SPRT_HR_Type.A6B6C6D6W660_323:
                            dd = ToNullableDouble(token.SelectToken("$.a6"));
                            if (dd is double) property.a = dd.Value;
                            dd = ToNullableDouble(token.SelectToken("$.b6"));
                            if (dd is double) property.b = dd.Value;
                            dd = ToNullableDouble(token.SelectToken("$.c6"));
                            if (dd is double) property.c = dd.Value;
                            dd = ToNullableDouble(token.SelectToken("$.d6"));
                            if (dd is double) property.d = dd.Value;
                            // W660_323 is read only for the A6B6C6D6W660_323 type.
                            dd = ToNullableDouble(token.SelectToken("$.W660_323"));
                            if (dd is double) property.W660_323 = dd.Value;

                            break;
                        case SPRT_HR_Type.A7B7C7:
                            dd = ToNullableDouble(token.SelectToken("$.a7"));
                            if (dd is double) property.a = dd.Value;
                            dd = ToNullableDouble(token.SelectToken("$.b7"));
                            if (dd is double) property.b = dd.Value;
                            dd = ToNullableDouble(token.SelectToken("$.c7"));
                            if (dd is double) property.c = dd.Value;
                            break;
                        case SPRT_HR_Type.A8B8:
                            dd = ToNullableDouble(token.SelectToken("$.a8"));
                            if (dd is double) property.a = dd.Value;
                            dd = ToNullableDouble(token.SelectToken("$.b8"));
                            if (dd is double) property.b = dd.Value;
                            break;
                        case SPRT_HR_Type.A9B9:
                            dd = ToNullableDouble(token.SelectToken("$.a9"));
                            if (dd is double) property.a = dd.Value;
                            dd = ToNullableDouble(token.SelectToken("$.b9"));
                            if (dd is double) property.b = dd.Value;
                            break;
                        case SPRT_HR_Type.A10:
                            dd = ToNullableDouble(token.SelectToken("$.a10"));
                            if (dd is double) property.a = dd.Value;
                            break;
                        case SPRT_HR_Type.A11:
                            dd = ToNullableDouble(token.SelectToken("$.a11"));
                            if (dd is double) property.a = dd.Value;
                            break;
                        case SPRT_HR_Type.None:
                            break;
                    }

                    // W100 is read whatever the LR and HR types are, including None.
                    dd = ToNullableDouble(token.SelectToken("$.W100"));
                    if (dd is double) property.W100 = dd.Value;
                }
            }
        }
    }
}
