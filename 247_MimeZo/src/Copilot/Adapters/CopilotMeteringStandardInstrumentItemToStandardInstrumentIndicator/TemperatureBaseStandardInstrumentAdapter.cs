/*
 * Shared temperature step for the sensor adapters. After making sure the target and its property
 * list exist and running the base conversion, Convert finds the last TemperaturesPropertyBase in
 * the list. It fills that property from the indicator's measuring range, grade, decimal places and
 * uncertainty fields. The subclasses append their own property before calling this Convert, so
 * when no later temperature property is in the list, theirs is the one filled here.
 * ToNullableDouble is the number reader the subclasses use for their technical specification JSON.
 */
using MimeZo.Copilot.Messages;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selbera.ACal.Dto;
using Selbera.ACal.Dto.References;
using Selbera.ACal.Dto.References.Properties;
using Selbera.ACal.Dto.References.Properties.Temperatures;

namespace MimeZo.Copilot.Adapters.CopilotMeteringStandardInstrumentItemToStandardInstrumentIndicator
{
    public class TemperatureBaseStandardInstrumentAdapter : CopilotMeteringStandardInstrumentItemToStandardInstrumentAdapter
    {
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

            base.Convert(source, ref target);

            // LastOrDefault takes the most recently added temperature property. When the list
            // holds none, the method returns without reading any more fields.
            TemperaturesPropertyBase property = target.Properties.LastOrDefault(p => p is TemperaturesPropertyBase) as TemperaturesPropertyBase;

            if (property is null)
            {
                return;
            }

            string json = null;

            // measuring_range_json
            json = source.Indicator.SelectToken("measuring_range_json")?.ToString();
            // ToString on a JSON array gives its text and on a JSON string gives the raw contents,
            // so both forms reach Parse. Empty or malformed text throws JsonReaderException, which
            // is caught and leaves the range unset.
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

                if (!(token is null))
                {
                    var start = (double?)token.SelectToken("$[0].start");
                    var end = (double?)token.SelectToken("$[0].end");
                    var u = token.SelectToken("$[0].unit")?.ToString();
                    Unit unit = default;
                    Unit.TryParse(u, out unit);
                    property.Range = new Selbera.ACal.Dto.PhysicalQuantityRange
                    {
                        LowerValue = start ?? Double.NaN,
                        UpperValue = end ?? Double.NaN,
                        Unit = unit
                    };
                }
            }

            // ext_stand_flag_temperture_accuracy_grade 标准器性能等级
            json = source.Indicator.SelectToken("ext_stand_flag_temperture_accuracy_grade")?.ToString();
            if (!(json is null))
            {
                property.Grade = json;
            }

            double decimalD;
            // ext_decimal_places_electrical
            if (TryGetIndicatorStringToDouble(source, "ext_decimal_places_electrical", out decimalD))
            {
                // The double is cast to short, which drops the fraction, so 2.9 becomes 2.
                property.DecimalDigits = (short)decimalD;
            }

            // ext_decimal_places_temperature
            if (TryGetIndicatorStringToDouble(source, "ext_decimal_places_temperature", out decimalD))
            {
                property.TDecimalDigits = (short)decimalD;
            }

            // ext_uncertainty
            if (TryGetIndicatorStringToDouble(source, "ext_uncertainty", out decimalD))
            {
                property.UncertaintyOfCertificate = decimalD;
            }

            // ext_uncertainty_k
            if (TryGetIndicatorStringToDouble(source, "ext_uncertainty_k", out decimalD))
            {
                property.KofUncertainty = decimalD;
            }
        }

        /// <summary>
        /// Reads a number from a JSON value; a value that is not a number gives null.
        /// </summary>
        protected static double? ToNullableDouble(JToken value)
        {
            // A null or missing token converts to null. A JSON string is converted through its
            // text, so "1.5" gives 1.5. Text that is not a number throws FormatException, which
            // becomes null, so callers leave their field unchanged.
            try
            {
                return (double?)value;
            }
            catch (FormatException)
            {
                return null;
            }
        }
    }
}
