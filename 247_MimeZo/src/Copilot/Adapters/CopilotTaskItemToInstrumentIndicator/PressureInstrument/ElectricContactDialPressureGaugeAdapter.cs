/*
 * Fills an electric contact dial pressure gauge from a copilot task item's indicator JSON. Convert
 * first makes sure the target is an ElectricContactDialPressureGauge, creating one through
 * Instrument.Create when it is not. It then passes the target to the base pressure adapter's
 * Convert and afterwards reads the gauge's own keys. Set points, division value and stop pin are
 * written only when the helpers parse them, while contact type and adjustment type always get a
 * value, falling back to the first option.
 */
using MimeZo.Models;
using MimeZo.Services;
using Newtonsoft.Json.Linq;
using Selbera.ACal.Dto.Instruments.Pressures;
using Selbera.ACal.Dto.Instruments.Pressures.Data;
using Selbera.ACal.Dto.Instruments; 
using MimeZo.Copilot.Messages;
using Selbera.ACal.Dto.Profiles.Pressures;
using Cal2.Util;
using System.IO;

namespace MimeZo.Copilot.Adapters.CopilotTaskItemToInstrumentIndicator.PressureInstrument
{
    public class ElectricContactDialPressureGaugeAdapter : PressureInstrumentAdapter
    {
        public override ACalIndicator ACalIndicator { get; protected set; } = new ACalIndicator(TaskType.Pressure_ElectricContactDialPressureGauge);

        public override InstrumentType InstrumentType { get; protected set; } = InstrumentType.Pressure_ElectricContactDialPressureGauge;

        public override void Convert(CopilotTaskItem source, ref Instrument target)
        {
            // A target of any other type, or null, is replaced by a new gauge, and because target
            // is passed by ref the caller ends up holding that new object.
            if (!(target is ElectricContactDialPressureGauge))
                target = Instrument.Create(InstrumentType);

            base.Convert(source, ref target);

            // The type is tested again after base.Convert to bind targetAs; if the target is not a
            // gauge at this point, no gauge field is written.
            if (!(target is ElectricContactDialPressureGauge targetAs))
                return;

            string tmpString = null;
            double tmpDouble;
            bool tmpBool;

            // A successful parse replaces the whole test profile with one holding only these set
            // points; on failure the existing profile stays.
            if (TryGetIndicatorStringArrayToDoubleList(source, "set_point", out var listValue))
                targetAs.TestProfile = new ElectricContactPressureGaugeTestProfile() { SetPoints = listValue };
            if (TryGetIndicatorStringToDouble(source, "ext_division_value", out tmpDouble))
                targetAs.PressureResolution = tmpDouble;
            if (TryGetIndicatorStringToBool(source, "ext_stop_pin", out tmpBool))
                targetAs.Shotpin = tmpBool;

            // SelectToken yields null for a missing key, and the null-conditional turns that into
            // a null string, which falls to the default branch: "magnetic_assisted" gives
            // OptimizedMagnetism, while a missing key or any other text gives DirectOperated.
            tmpString = ((dynamic)source.Indicator.SelectToken("ext_electric_contact_type"))?.ToString();//电接点类型
            switch (tmpString)
            {
                case "direct_action": targetAs.GaugeType = ElectricContactPressureGaugeType.DirectOperated; break;
                case "magnetic_assisted": targetAs.GaugeType = ElectricContactPressureGaugeType.OptimizedMagnetism; break;
                default: targetAs.GaugeType = ElectricContactPressureGaugeType.DirectOperated; break;
            }

            tmpString = ((dynamic)source.Indicator.SelectToken("ext_adjustment_type"))?.ToString();//调整类型
            switch (tmpString)
            {
                case "two_position": targetAs.AdjustType = ElectricContactPressureGaugeAdjustType.Two; break;
                case "three_position": targetAs.AdjustType = ElectricContactPressureGaugeAdjustType.Three; break;
                default: targetAs.AdjustType = ElectricContactPressureGaugeAdjustType.Two; break;
            }

        }
    }
}
