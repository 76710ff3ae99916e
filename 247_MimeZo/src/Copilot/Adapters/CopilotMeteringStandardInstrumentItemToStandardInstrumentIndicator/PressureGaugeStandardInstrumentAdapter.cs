/*
 * Converts a source item into a StandardInstrument that carries a PressureGaugeObjectProperty.
 * Convert first makes sure the target and its property list exist, then appends a new pressure
 * property and runs the base conversion. Next it fills the property's Range from the first element
 * of the measuring_range_json array. When ext_accuracy_value_pressure yields a number, it also
 * adds a single-segment accuracy that reuses that same range object.
 */
using MimeZo.Copilot.Messages;
using MimeZo.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Text;
using Selbera.ACal.Dto;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.References;
using Selbera.ACal.Dto.References.Properties;
using Selbera.ACal.Dto.References.Properties.Pressures;

namespace MimeZo.Copilot.Adapters.CopilotMeteringStandardInstrumentItemToStandardInstrumentIndicator
{
    public class PressureGaugeStandardInstrumentAdapter : CopilotMeteringStandardInstrumentItemToStandardInstrumentAdapter
    {
        public override ACalIndicator ACalIndicator { get; protected set; } = new ACalIndicator("IPressureGauge");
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

            // The property is added before base.Convert runs, so it is already in
            // target.Properties while the base conversion works on the target.
            PressureGaugeObjectProperty property = new PressureGaugeObjectProperty();
            target.Properties.Add(property);

            base.Convert(source, ref target);

            string json = null;

            // measuring_range_json
            json = source.Indicator.SelectToken("measuring_range_json")?.ToString();
            // A parse failure is swallowed, which leaves token null and Range unset. Only element
            // [0] is read: for [{"start":0,"end":10}] Range becomes 0 to 10, and a missing start
            // or end becomes NaN.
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

            double decimalD;
            // ext_accuracy_value_pressure 操作压力时的扩展不确定度
            if (TryGetIndicatorStringToDouble(source, "ext_accuracy_value_pressure", out decimalD))
            {
                property.Accuracy = new SegmentFullSpanAndReadingAccuracy();
                property.Accuracy.Items = new List<FullSpanAndReadingTolerance>()
                {
                    new FullSpanAndReadingTolerance
                    {
                        // This tolerance shares the range object set above, which is still null
                        // when no measuring range was parsed. Only the full-span term gets the
                        // input value; the reading and constant terms stay zero.
                        Range = property.Range,
                        FullSpan = decimalD,
                        Reading = 0,
                        Constant = 0
                    },
                };
            }
        }
    }
}
