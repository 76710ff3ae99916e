/*
 * Fills a temperature indicator or controller instrument from a Copilot task item. After the
 * shared type check and base conversion, it maps the gauge type text to a controller type and
 * reads the indication error and the switching hysteresis as fixed-value accuracies. The
 * resolution key it reads depends on the gauge type. Digital types read ext_tc_resolution and
 * default to 1.0, while dial types read ext_scale_division and default to 10.0.
 */
using System;
using Cal2.DomainModel;
using Cal2.Util;
using MimeZo.Copilot.Messages;
using MimeZo.Models;
using MimeZo.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Selbera.ACal.Dto;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.Temperatures;
using Selbera.ACal.Dto.Instruments.Temperatures.Data;

namespace MimeZo.Copilot.Adapters.CopilotTaskItemToInstrumentIndicator.TemperatureInstrument
{
    public class TemperatureIndicationControllerAdapter : TemperatureInstrumentAdapter
    {
        public override void Convert(CopilotTaskItem source, ref Instrument target)
        {
            // A null target or an instrument of another kind is replaced with a new instance built
            // from InstrumentType.
            TemperatureIndicationControllerInfo info = target as TemperatureIndicationControllerInfo;
            if (info == null)
            {
                target = Instrument.Create(this.InstrumentType);
            }

            base.Convert(source, ref target);

            // The cast is checked again after base.Convert, which may replace target through the
            // ref parameter.
            info = target as TemperatureIndicationControllerInfo;
            if (info == null)
            {
                return;
            }

            string tempCommandValue = null;
            double tempResult;

            // Missing or unknown text maps to DialIndicator, so that input is treated as a dial
            // gauge when the resolution is chosen below.
            tempCommandValue = source.Indicator.SelectToken("ext_tc_indicator_graduation")?.ToString();
            switch (tempCommandValue)
            {
                case "pointer_indicator":
                    info.GaugeType = TemperatureIndicationControllerType.DialIndicator;
                    break;
                case "pointer_indicator_control":
                    info.GaugeType = TemperatureIndicationControllerType.DialIndicatorController;
                    break;
                case "pointer_control":
                    info.GaugeType = TemperatureIndicationControllerType.DialController;
                    break;
                case "digital_indicator":
                    info.GaugeType = TemperatureIndicationControllerType.DigitalIndicator;
                    break;
                case "digital_indicator_control":
                    info.GaugeType = TemperatureIndicationControllerType.DigitalIndicatorController;
                    break;
                case "digital_control":
                    info.GaugeType = TemperatureIndicationControllerType.DigitalController;
                    break;
                default:
                    info.GaugeType = TemperatureIndicationControllerType.DialIndicator;
                    break;
            }

            // Both accuracies are set only when their keys parse. Otherwise the values already on
            // target are kept.
            if (this.TryGetIndicatorStringToDouble(source, "ext_indication_error_value", out tempResult))
            {
                info.Accuracy = new FixedValueAccuracy(tempResult);
            }

            if (this.TryGetIndicatorStringToDouble(source, "ext_hysteresis_tolerance_value_switch", out tempResult))
            {
                info.Accuracy2 = new FixedValueAccuracy(tempResult);
            }

            // This branch reads the GaugeType set by the switch above, so the switch must run
            // first. For example, "digital_control" without ext_tc_resolution gives a resolution
            // of 1.0, while "pointer_control" without ext_scale_division gives 10.0.
            if ((info.GaugeType == TemperatureIndicationControllerType.DigitalIndicator)
                || (info.GaugeType == TemperatureIndicationControllerType.DigitalIndicatorController)
                || (info.GaugeType == TemperatureIndicationControllerType.DigitalController))
            {
                if (this.TryGetIndicatorStringToDouble(source, "ext_tc_resolution", out tempResult))
                {
                    info.Resolution = tempResult;
                }
                else
                {
                    info.Resolution = 1.0;
                }
            }
            else
            {
                if (this.TryGetIndicatorStringToDouble(source, "ext_scale_division", out tempResult))
                {
                    info.Resolution = tempResult;
                }
                else
                {
                    info.Resolution = 10.0;
                }
            }
        }

        public override ACalIndicator ACalIndicator { get; protected set; } = new ACalIndicator(TaskType.Temperarure_Indicator);

        public override InstrumentType InstrumentType { get; protected set; } = InstrumentType.Temperarure_Indicator;
    }
}
