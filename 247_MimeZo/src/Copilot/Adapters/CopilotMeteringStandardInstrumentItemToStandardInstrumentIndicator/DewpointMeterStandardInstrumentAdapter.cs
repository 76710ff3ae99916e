/*
 * Turns a Copilot metering standard-instrument item into a StandardInstrument that carries a
 * dewpoint-meter technical property. Convert creates the target and its property list when they
 * are null, appends a new property, and runs the base conversion. It then copies the certificate
 * measuring range and accuracy class into that property.
 */
using MimeZo.Copilot.Messages;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using Selbera.ACal.Dto.References;
using Selbera.ACal.Dto.References.Properties;
using Selbera.ACal.Dto.References.Properties.Thermohygrometers;

namespace MimeZo.Copilot.Adapters.CopilotMeteringStandardInstrumentItemToStandardInstrumentIndicator
{
    /// <summary>
    /// 露點溫度計轉換器
    /// </summary>
    public class DewpointMeterStandardInstrumentAdapter : CopilotMeteringStandardInstrumentItemToStandardInstrumentAdapter
    {
        public override Models.ACalIndicator ACalIndicator { get; protected set; } = new MimeZo.Models.ACalIndicator("IDewpointMeter");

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
            var indicator = new DewpointMeterTechnicalIndicatorProperty();
            target.Properties.Add(indicator);

            // Runs before the two copies below, so they read the certificate range and accuracy
            // class as they stand after the base conversion.
            base.Convert(source, ref target);
            String? jsonstring = null;

            //測量範圍
            indicator.MeasureRange = target.CertificateMeasuringRange;
            //準確度
            indicator.Accuracy = target.CertificateAccuracyClass;
        }
    }
}
