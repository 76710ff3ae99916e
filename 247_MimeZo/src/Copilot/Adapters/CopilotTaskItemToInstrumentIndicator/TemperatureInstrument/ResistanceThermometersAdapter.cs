/*
 * Fills an RTD instrument from a Copilot task item. Like the other temperature adapters, it first
 * does the type check and the base conversion. It then maps the graduation text to a sensor
 * graduation and looks up a level accuracy from the graduation text paired with the accuracy text.
 * That lookup also serves as the fallback for the electrical and temperature resolutions. Element
 * type and wire system are mapped from fixed strings, and each has a default.
 */
using System;
using Cal2.Core;
using Cal2.Util;
using MimeZo.Copilot.Messages;
using MimeZo.Models;
using MimeZo.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.Temperatures;
using Selbera.ACal.Dto.Instruments.Temperatures.Data;

namespace MimeZo.Copilot.Adapters.CopilotTaskItemToInstrumentIndicator.TemperatureInstrument
{
    public class ResistanceThermometersAdapter : TemperatureInstrumentAdapter
    {
        public override void Convert(CopilotTaskItem source, ref Instrument target)
        {
            // A null target or an instrument of another kind is replaced with a new RTD instance
            // built from InstrumentType before the base conversion runs.
            RTDInfo info = target as RTDInfo;
            if (info == null)
            {
                target = Instrument.Create(this.InstrumentType);
            }

            base.Convert(source, ref target);

            // The cast is repeated because base.Convert may replace target. If the result is not
            // an RTDInfo, nothing more is set.
            info = target as RTDInfo;
            if (info == null)
            {
                return;
            }

            string temperatureGraduation = null;
            // A missing key gives null text through the ?. operator. The switch below then goes to
            // its default branch.
            temperatureGraduation = source.Indicator.SelectToken("ext_rtd_graduation")?.ToString();
            // The graduation text is saved here because temperatureGraduation is overwritten with
            // the accuracy text further down, and the level lookup still needs the graduation.
            string graduationText = temperatureGraduation;

            // Labels are matched as whole, case-sensitive strings. For example, "pt100(385)" and a
            // missing key both end up as PT100_385.
            switch (temperatureGraduation)
            {
                case "Pt100(385)":
                    info.Graduation = TemperatureSensorGraduation.PT100_385;
                    break;
                case "Pt100(3910)":
                    info.Graduation = TemperatureSensorGraduation.PT100_3910;
                    break;
                case "Pt100(3911)":
                    info.Graduation = TemperatureSensorGraduation.PT100_3911;
                    break;
                case "Pt100(3916)":
                    info.Graduation = TemperatureSensorGraduation.PT100_3916;
                    break;
                case "Pt100(3926)":
                    info.Graduation = TemperatureSensorGraduation.PT100_3926;
                    break;
                case "Pt10(385)":
                    info.Graduation = TemperatureSensorGraduation.PT10;
                    break;
                case "Pt25(385)":
                    info.Graduation = TemperatureSensorGraduation.PT25;
                    break;
                case "Pt50(385)":
                    info.Graduation = TemperatureSensorGraduation.PT50;
                    break;
                case "Pt200(385)":
                    info.Graduation = TemperatureSensorGraduation.PT200;
                    break;
                case "Pt300(385)":
                    info.Graduation = TemperatureSensorGraduation.PT300;
                    break;
                case "Pt400(385)":
                    info.Graduation = TemperatureSensorGraduation.PT400;
                    break;
                case "Pt500(385)":
                    info.Graduation = TemperatureSensorGraduation.PT500;
                    break;
                case "Pt1000(385)":
                    info.Graduation = TemperatureSensorGraduation.PT1000;
                    break;
                case "Pt2000(385)":
                    info.Graduation = TemperatureSensorGraduation.PT2000;
                    break;
                case "Cu50(426)":
                    info.Graduation = TemperatureSensorGraduation.CU50_426;
                    break;
                case "Cu50(428)":
                    info.Graduation = TemperatureSensorGraduation.CU50_426;
                    break;
                case "Cu100(428)":
                    info.Graduation = TemperatureSensorGraduation.CU100;
                    break;
                case "Cu10(427)":
                    info.Graduation = TemperatureSensorGraduation.CU10;
                    break;
                case "Ni90":
                    info.Graduation = TemperatureSensorGraduation.NI90;
                    break;
                case "Ni100(617)":
                    info.Graduation = TemperatureSensorGraduation.NI90;
                    break;
                case "Ni100(618)":
                    info.Graduation = TemperatureSensorGraduation.NI100_618;
                    break;
                case "Ni120(672)":
                    info.Graduation = TemperatureSensorGraduation.NI120_672;
                    break;
                case "Ni1000":
                    info.Graduation = TemperatureSensorGraduation.NI1000;
                    break;
                case "CVD":
                    info.Graduation = TemperatureSensorGraduation.CVD;
                    break;
                default:
                    info.Graduation = TemperatureSensorGraduation.PT100_385;
                    break;
            }

            // From here on, the variable holds the accuracy text rather than the graduation.
            temperatureGraduation = source.Indicator.SelectToken("ext_accuracy_value_rtd")?.ToString();

            TemperatureSensorLevelAccuracyMappingItem levelAccuracy = null;
            string levelID = null;

            // The lookup runs only when accuracy text is present. Otherwise levelAccuracy stays
            // null, which also turns off the resolution fallbacks below.
            if (temperatureGraduation != null)
            {
                // The helper is given the saved graduation text and the accuracy text. A null
                // result leaves levelID null.
                levelAccuracy = TemperatureSensorLevelAccuracyHelper.GetTemperatureSensorLevelAccuracy(
                    graduationText,
                    temperatureGraduation);
                if (levelAccuracy != null)
                {
                    levelID = levelAccuracy.LevelID;
                }
            }

            // When no mapping was found, a fixed level ID is used so that an accuracy is still
            // assigned.
            if (levelID == null)
            {
                levelID = "079FDF40850B49F2B73704E0E862835F";
            }

            if (levelID != null)
            {
                // The ID is passed through SetLevel on a temporary object, and LevelID and Value
                // are read back from it. The ID read back replaces the one passed in, and the text
                // of Value becomes Name on the new accuracy stored on info.
                TemperatureSensorLevelAccuracy levelKeepFullSpan = new TemperatureSensorLevelAccuracy();
                levelKeepFullSpan.SetLevel(levelID);
                levelID = levelKeepFullSpan.LevelID;
                string value = levelKeepFullSpan.Value?.ToString();

                info.Accuracy = new TemperatureSensorLevelAccuracy
                {
                    LevelID = levelID,
                    Name = value
                };
            }

            double res;
            // An explicit electrical decimal value takes precedence. Next comes the
            // ElectricalDecimal of the looked-up level. If neither is available, the existing
            // ElectricalResolution is kept.
            if (this.TryGetIndicatorStringToDouble(source, "ext_decimal_places_electrical", out res))
            {
                info.ElectricalResolution = res;
            }
            else if (levelAccuracy != null)
            {
                info.ElectricalResolution = levelAccuracy.ElectricalDecimal;
            }

            // Resolution follows the same order: first the explicit key, then the
            // TemperatureDecimal of the level, and otherwise the existing value is kept.
            if (this.TryGetIndicatorStringToDouble(source, "ext_decimal_places_temperature", out res))
            {
                info.Resolution = res;
            }
            else if (levelAccuracy != null)
            {
                info.Resolution = levelAccuracy.TemperatureDecimal;
            }

            // The key text is reused for the element type. "film" maps to Membrane, and everything
            // else, including a missing key, maps to WireWound.
            temperatureGraduation = source.Indicator.SelectToken("ext_element_type")?.ToString();
            switch (temperatureGraduation)
            {
                case "wire_wound":
                    info.ComponentType = RTDComponentType.WireWound;
                    break;
                case "film":
                    info.ComponentType = RTDComponentType.Membrane;
                    break;
                default:
                    info.ComponentType = RTDComponentType.WireWound;
                    break;
            }

            // For the wire system, "two_wire_to_four" maps to Wire2To4, and unknown or missing
            // text maps to Wire4.
            temperatureGraduation = source.Indicator.SelectToken("ext_wire_system")?.ToString();
            switch (temperatureGraduation)
            {
                case "four_wire":
                    info.WireType = RTDWireType.Wire4;
                    break;
                case "three_wire":
                    info.WireType = RTDWireType.Wire3;
                    break;
                case "two_wire":
                    info.WireType = RTDWireType.Wire2;
                    break;
                case "two_wire_to_four":
                    info.WireType = RTDWireType.Wire2To4;
                    break;
                default:
                    info.WireType = RTDWireType.Wire4;
                    break;
            }

            return;
        }

        public override ACalIndicator ACalIndicator { get; protected set; } = new ACalIndicator(TaskType.Temperature_RTD);

        public override InstrumentType InstrumentType { get; protected set; } = InstrumentType.Temperature_RTD;
    }
}
