/*
 * Fills a liquid-in-glass thermometer from a copilot task item's indicator JSON. Convert makes
 * sure the target is a GlassLiquidThermometerInfo and runs the base temperature adapter's Convert
 * before reading its own keys. Subtype, accuracy grade, immersion mode and working liquid each
 * come from a fixed text-to-enum table, with a default for missing or unknown text. The allowed
 * error and scale division are parsed as numbers.
 */
using MimeZo.Models;
using MimeZo.Services;
using Newtonsoft.Json.Linq;
using System;
using Selbera.ACal.Dto.Instruments.Temperatures;
using Selbera.ACal.Dto.Instruments.Temperatures.Data;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Instruments; 
using MimeZo.Copilot.Messages;
using System.IO;
using Selbera.ACal.Dto;

namespace MimeZo.Copilot.Adapters.CopilotTaskItemToInstrumentIndicator.TemperatureInstrument
{
    public class LiquidInGlassThermometersAdapter : TemperatureInstrumentAdapter
    {
        public override ACalIndicator ACalIndicator { get; protected set; } = new ACalIndicator(TaskType.Temperarure_GlassLiquidThermometer);

        public override InstrumentType InstrumentType { get; protected set; } = InstrumentType.Temperarure_GlassLiquidThermometer;

        public override void Convert(CopilotTaskItem source, ref Instrument target)
        {
            // Null or a different instrument type is replaced by a new instance, and because
            // target is passed by ref the caller sees the new object.
            if (!(target is GlassLiquidThermometerInfo))
                target = Instrument.Create(InstrumentType);

            base.Convert(source, ref target);

            // Checking again after base.Convert binds the typed reference; if the target is not a
            // GlassLiquidThermometerInfo here, nothing specific is written.
            if (!(target is GlassLiquidThermometerInfo targetAs))
                return;

            string tmpString = null;
            double tmpDouble;

            // A missing key makes SelectToken return null, so tmpString is null and the default
            // branch picks General; "petroleum", for example, gives Oil.
            tmpString = ((dynamic)source.Indicator.SelectToken("ext_glass_thermometer_subtype"))?.ToString(); //仪表类型
            switch (tmpString)
            {
                case "general": targetAs.GaugeType = GlassLiquidThermometerType.General; break;
                case "petroleum": targetAs.GaugeType = GlassLiquidThermometerType.Oil; break;
                case "coking": targetAs.GaugeType = GlassLiquidThermometerType.Coking; break;
                default: targetAs.GaugeType = GlassLiquidThermometerType.General; break;
            }

            // Accuracy is replaced only when the allowed error parses; otherwise it keeps the
            // value it already had.
            if (TryGetIndicatorStringToDouble(source, "ext_glass_allow_error_value", out tmpDouble)) //允许误差值
                targetAs.Accuracy = new FixedValueAccuracy(tmpDouble);
            if (TryGetIndicatorStringToDouble(source, "ext_blyt_scale_division", out tmpDouble)) //毛细管中心至分度位置距离/分度
                targetAs.Resolution = tmpDouble;
            else
            {
                // An absent or unparsable scale division still yields a resolution, 0.1.
                targetAs.Resolution = 0.1;
            }

            // Only "precision" selects Precision; a missing key or any other text gives General.
            tmpString = ((dynamic)source.Indicator.SelectToken("ext_glass_thermometer_accuracy_grade"))?.ToString();//准确度等级
            switch (tmpString)
            {
                case "ordinary": targetAs.Grade = GlassLiquidThermometerCalibrationLevel.General; break;
                case "precision": targetAs.Grade = GlassLiquidThermometerCalibrationLevel.Precision; break;
                default: targetAs.Grade = GlassLiquidThermometerCalibrationLevel.General; break;
            }

            // "full_immersion_partial_calibration" maps to FullThermometerAndPartialCal; any other
            // text, or none, gives FullThermometer.
            tmpString = ((dynamic)source.Indicator.SelectToken("ext_immersion_type"))?.ToString(); //浸入方式
            switch (tmpString)
            {
                case "full_immersion": targetAs.ImmersionModel = ThermometerImmersionMode.FullThermometer; break;
                case "partial_immersion": targetAs.ImmersionModel = ThermometerImmersionMode.PartialThermometer; break;
                case "full_immersion_partial_calibration": targetAs.ImmersionModel = ThermometerImmersionMode.FullThermometerAndPartialCal; break;
                default: targetAs.ImmersionModel = ThermometerImmersionMode.FullThermometer; break;
            }

            // Text outside these eight values, including a missing key, falls back to Mercury;
            // "ethanol", for example, gives Alcohol.
            tmpString = ((dynamic)source.Indicator.SelectToken("ext_thermometric_liquid"))?.ToString(); //工作介质
            switch (tmpString)
            {
                case "mercury": targetAs.WorkMeidum = ThermalFluidType.Mercury; break;
                case "mercury_borosilicate": targetAs.WorkMeidum = ThermalFluidType.BorosilicateGlassMercury; break;
                case "mercury_alloy": targetAs.WorkMeidum = ThermalFluidType.MercuryAlloy; break;
                case "pentane": targetAs.WorkMeidum = ThermalFluidType.Pentane; break;
                case "toluene": targetAs.WorkMeidum = ThermalFluidType.Toluene; break;
                case "ethanol": targetAs.WorkMeidum = ThermalFluidType.Alcohol; break;
                case "kerosene": targetAs.WorkMeidum = ThermalFluidType.Kerosene; break;
                case "kerosene_mixture": targetAs.WorkMeidum = ThermalFluidType.KeroseneMixture; break;
                default: targetAs.WorkMeidum = ThermalFluidType.Mercury; break;
            }
        }
    }
}
