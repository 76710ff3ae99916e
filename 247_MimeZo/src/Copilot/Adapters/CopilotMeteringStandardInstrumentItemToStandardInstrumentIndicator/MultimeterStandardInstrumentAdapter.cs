/*
 * Turns a Copilot metering standard-instrument item into a StandardInstrument carrying a
 * multimeter property. Convert makes sure target and its Properties list exist, appends a new
 * MultimeterProperty, and runs the base conversion. It then fills the property's measure range and
 * accuracy from the target's certificate fields.
 */
using MimeZo.Copilot.Messages;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using Selbera.ACal.Dto.References;
using Selbera.ACal.Dto.References.Properties;
using Selbera.ACal.Dto.References.Properties.Electrics;

namespace MimeZo.Copilot.Adapters.CopilotMeteringStandardInstrumentItemToStandardInstrumentIndicator
{
    public class MultimeterStandardInstrumentAdapter : CopilotMeteringStandardInstrumentItemToStandardInstrumentAdapter
    {
        public override Models.ACalIndicator ACalIndicator { get; protected set; } = new MimeZo.Models.ACalIndicator("IMultimeter");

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
            var property = new MultimeterProperty();
            target.Properties.Add(property);

            // Must come before the copies below, since they read target's certificate values after
            // the base has run.
            base.Convert(source, ref target);
            String? jsonstring = null;

            //測量範圍
            property.MeasureRange = target.CertificateMeasuringRange;
            //準確度
            property.Accuracy = target.CertificateAccuracyClass;
        }
    }
}
