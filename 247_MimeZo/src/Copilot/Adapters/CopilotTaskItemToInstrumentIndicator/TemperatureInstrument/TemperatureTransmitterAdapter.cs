/*
 * Fills a temperature transmitter from a copilot task item's indicator JSON after running the base
 * temperature adapter's Convert. Text keys are mapped to enumerations for protocol type, output
 * signal type, sensor graduation, transfer function and wiring, each with a default for missing or
 * unknown text. Accuracy, resolutions and the sensor flag are written only when parsed. The output
 * signal range and the sensor accuracy level are always assigned, from parsed input or fixed
 * fallbacks. The raw sensor type text must be copied before tmpString is reused, because the level
 * lookup needs it.
 */
using MimeZo.Copilot.Messages;
using MimeZo.Models;
using MimeZo.Services;
using Newtonsoft.Json.Linq;
using System;
using System.Text;
using Selbera.ACal.Dto.Instruments.Temperatures;
using Selbera.ACal.Dto.Instruments.Temperatures.Data;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto;
using Selbera.ACal.Dto.Instruments;
using Cal2.Util;
using System.IO;
using System.Runtime.CompilerServices;
using Cal2.DomainModel.Common;
using System.Collections.Concurrent;
using Newtonsoft.Json;

namespace MimeZo.Copilot.Adapters.CopilotTaskItemToInstrumentIndicator.TemperatureInstrument
{
    public class TemperatureTransmitterAdapter : TemperatureInstrumentAdapter
    {
        public override ACalIndicator ACalIndicator { get; protected set; } = new ACalIndicator(TaskType.Temperarure_Transmitter);

        public override InstrumentType InstrumentType { get; protected set; } = InstrumentType.Temperarure_Transmitter;

        public override void Convert(CopilotTaskItem source, ref Instrument target)
        {
            // A target of another type, or null, becomes a new TemperatureTransmitterInfo, and the
            // ref parameter hands it back to the caller.
            if (!(target is TemperatureTransmitterInfo))
                target = Instrument.Create(InstrumentType);

            base.Convert(source, ref target);

            // After base.Convert the type is checked again to bind targetAs; if the check fails,
            // no transmitter field is set.
            if (!(target is TemperatureTransmitterInfo targetAs))
                return;

            string tmpString = null;
            double tmpDouble;
            bool tmpBool;
            string tmpStr;
            Unit tmpUnit = default(Unit);

            // SelectToken returns null for a missing key, so the null-conditional yields null and
            // the default branch picks General; "hart" gives HART.
            tmpString = ((dynamic)source.Indicator.SelectToken("ext_temp_transmitter_instrument_subtype"))?.ToString();
            switch (tmpString)
            {
                case "standard": targetAs.GaugeType = TemperatureTransmitterType.General; break;
                case "hart": targetAs.GaugeType = TemperatureTransmitterType.HART; break;
                case "profibus": targetAs.GaugeType = TemperatureTransmitterType.PROFIBUS; break;
                case "ff": targetAs.GaugeType = TemperatureTransmitterType.FF; break;
                default: targetAs.GaugeType = TemperatureTransmitterType.General; break;
            }

            // The accuracy is wrapped as a FullSpanAccuracy only when the key parses; otherwise
            // the existing Accuracy stays.
            if (TryGetIndicatorStringToDouble(source, "ext_accuracy_value_temperature_decimal", out tmpDouble))
                targetAs.Accuracy = new FullSpanAccuracy(tmpDouble);
            // No fallback is applied here: a missing or unparsable value leaves Resolution as it
            // was.
            if (TryGetIndicatorStringToDouble(source, "ext_decimal_places_temperature", out tmpDouble))
                targetAs.Resolution = tmpDouble;

            tmpString = ((dynamic)source.Indicator.SelectToken("ext_temp_output_signal_type"))?.ToString(); //输出信号类型
            switch (tmpString)
            {
                case "electrical": targetAs.OutputSignalType = SignalType.Electricity; break;
                case "temperature": targetAs.OutputSignalType = SignalType.Temperature; break;
                default: targetAs.OutputSignalType = SignalType.Electricity; break;
            }
            // The range is rebuilt on every call, so any earlier range is replaced, and each bound
            // falls back on its own: a lower bound of "0" with no upper bound gives 0 to 20. The
            // unit is the parsed text when Unit.TryParse accepts it, and mA when the key is
            // missing or the text does not parse.
            targetAs.OutputSignalRange = new PhysicalQuantityRange()
            {
                LowerValue = TryGetIndicatorStringToDouble(source, "ext_output_signal_lower", out tmpDouble) ? tmpDouble : 4,
                UpperValue = TryGetIndicatorStringToDouble(source, "ext_output_signal_upper", out tmpDouble) ? tmpDouble : 20,
                Unit = TryGetIndicatorString(source, "ext_wd_output_signal_unit", out tmpStr) ? (Unit.TryParse(tmpStr, out tmpUnit) ? tmpUnit : Unit.Parse("mA")) : Unit.Parse("mA")   //电流单位
            };

            // The electrical resolution has no fallback and keeps its previous value when the key
            // is missing or unparsable.
            if (TryGetIndicatorStringToDouble(source, "ext_decimal_places_electrical", out tmpDouble))
                targetAs.ElectricalResolution = tmpDouble;
            // The flag is set only when the helper parses a boolean; other text leaves it
            // unchanged.
            if (TryGetIndicatorStringToBool(source, "ext_sensor_type_bool", out tmpBool))//是否为带传感器的热电阻或热电偶
                targetAs.IsTransmitterWithSensorInfo = tmpBool;

            tmpString = ((dynamic)source.Indicator.SelectToken("ext_transmitter_sensor_type"))?.ToString(); //新增热电阻和热电偶型号参数
            // The raw text is saved before tmpString is reused for the grade key, because the
            // level lookup below takes the original sensor name, such as "Pt100(385)", rather than
            // the enumeration.
            string tmpTransmitterSensorType = tmpString;
            switch (tmpString)
            {
                // Matching is exact and case-sensitive, so a lowercase "k" does not select K but
                // falls to the default PT100_385, as a missing key does.
                case "Pt100(385)": targetAs.TransmitterSensorType = TemperatureSensorGraduation.PT100_385; break;
                case "Pt100(3910)": targetAs.TransmitterSensorType = TemperatureSensorGraduation.PT100_3910; break;
                case "Pt100(3911)": targetAs.TransmitterSensorType = TemperatureSensorGraduation.PT100_3911; break;
                case "Pt100(3916)": targetAs.TransmitterSensorType = TemperatureSensorGraduation.PT100_3916; break;
                case "Pt100(3926)": targetAs.TransmitterSensorType = TemperatureSensorGraduation.PT100_3926; break;
                case "Pt10(385)": targetAs.TransmitterSensorType = TemperatureSensorGraduation.PT10; break;
                case "Pt25(385)": targetAs.TransmitterSensorType = TemperatureSensorGraduation.PT25; break;
                case "Pt50(385)": targetAs.TransmitterSensorType = TemperatureSensorGraduation.PT50; break;
                case "Pt200(385)": targetAs.TransmitterSensorType = TemperatureSensorGraduation.PT200; break;
                case "Pt300(385)": targetAs.TransmitterSensorType = TemperatureSensorGraduation.PT300; break;
                case "Pt400(385)": targetAs.TransmitterSensorType = TemperatureSensorGraduation.PT400; break;
                case "Pt500(385)": targetAs.TransmitterSensorType = TemperatureSensorGraduation.PT500; break;
                case "Pt1000(385)": targetAs.TransmitterSensorType = TemperatureSensorGraduation.PT1000; break;
                case "Pt2000(385)": targetAs.TransmitterSensorType = TemperatureSensorGraduation.PT2000; break;
                case "Cu50(426)": targetAs.TransmitterSensorType = TemperatureSensorGraduation.CU50_426; break;
                case "Cu50(428)": targetAs.TransmitterSensorType = TemperatureSensorGraduation.CU50_426; break;
                case "Cu100(428)": targetAs.TransmitterSensorType = TemperatureSensorGraduation.CU100; break;
                case "Cu10(427)": targetAs.TransmitterSensorType = TemperatureSensorGraduation.CU10; break;
                case "Ni90": targetAs.TransmitterSensorType = TemperatureSensorGraduation.NI90; break;
                case "Ni100(617)": targetAs.TransmitterSensorType = TemperatureSensorGraduation.NI90; break; //Ni100(617) 映射成ni90,因为Ni100(617)就是以前的ni90
                case "Ni100(618)": targetAs.TransmitterSensorType = TemperatureSensorGraduation.NI100_618; break;
                case "Ni120(672)": targetAs.TransmitterSensorType = TemperatureSensorGraduation.NI120_672; break;
                case "Ni1000": targetAs.TransmitterSensorType = TemperatureSensorGraduation.NI1000; break;
                case "CVD": targetAs.TransmitterSensorType = TemperatureSensorGraduation.CVD; break;
                case "K": targetAs.TransmitterSensorType = TemperatureSensorGraduation.K; break;
                case "N": targetAs.TransmitterSensorType = TemperatureSensorGraduation.N; break;
                case "E": targetAs.TransmitterSensorType = TemperatureSensorGraduation.E; break;
                case "J": targetAs.TransmitterSensorType = TemperatureSensorGraduation.J; break;
                case "T": targetAs.TransmitterSensorType = TemperatureSensorGraduation.T; break;
                case "A": targetAs.TransmitterSensorType = TemperatureSensorGraduation.A; break;
                case "C": targetAs.TransmitterSensorType = TemperatureSensorGraduation.C; break;
                case "D": targetAs.TransmitterSensorType = TemperatureSensorGraduation.D; break;
                case "G": targetAs.TransmitterSensorType = TemperatureSensorGraduation.G; break;
                case "L": targetAs.TransmitterSensorType = TemperatureSensorGraduation.L; break;
                case "LR": targetAs.TransmitterSensorType = TemperatureSensorGraduation.LR; break;
                case "U": targetAs.TransmitterSensorType = TemperatureSensorGraduation.U; break;
                case "S": targetAs.TransmitterSensorType = TemperatureSensorGraduation.S; break;
                case "R": targetAs.TransmitterSensorType = TemperatureSensorGraduation.R; break;
                case "B": targetAs.TransmitterSensorType = TemperatureSensorGraduation.B; break;
                default: targetAs.TransmitterSensorType = TemperatureSensorGraduation.PT100_385; break;
            }

            //补充传感器精度等级
            tmpString = ((dynamic)source.Indicator.SelectToken("ext_transmitter_sensor_grade"))?.ToString();
            // The lookup runs only when a grade string is present; a null grade or a null result
            // from the helper leaves tmpLevelID null.
            TemperatureSensorLevelAccuracyMappingItem tempMappingItem = null;
            string tmpLevelID = null;
            if (tmpString != null)
            {
                tempMappingItem = TemperatureSensorLevelAccuracyHelper.GetTemperatureSensorLevelAccuracy(tmpTransmitterSensorType, tmpString);
                if (tempMappingItem != null)
                {
                    tmpLevelID = tempMappingItem.LevelID;
                }
            }
            // Without a matched level a fixed level ID is used, so the block below runs on every
            // path that reaches it and TransmitterSensorLevel is assigned.
            if (tmpLevelID == null)
                tmpLevelID = "079FDF40850B49F2B73704E0E862835F";
            if (tmpLevelID != null)
            {
                // The ID goes through SetLevel on a scratch object, then LevelID and Value are
                // read back from it to build the instance stored on the target; a null Value gives
                // a null Name.
                TemperatureSensorLevelAccuracy temperatureSensorLevelAccuracy = new TemperatureSensorLevelAccuracy();
                temperatureSensorLevelAccuracy.SetLevel(tmpLevelID);
                tmpLevelID = temperatureSensorLevelAccuracy.LevelID;
                string tempName = temperatureSensorLevelAccuracy.Value?.ToString();
                targetAs.TransmitterSensorLevel = new TemperatureSensorLevelAccuracy() { LevelID = tmpLevelID, Name = tempName };
            }

            // Missing or unknown text gives Linear; "square_root" gives SquareRoot.
            tmpString = ((dynamic)source.Indicator.SelectToken("ext_conversion_function"))?.ToString(); //转换函数
            switch (tmpString)
            {
                case "linear": targetAs.TransferFunction = TransferFunction.Linear; break;
                case "square_root": targetAs.TransferFunction = TransferFunction.SquareRoot; break;
                case "square": targetAs.TransferFunction = TransferFunction.Square; break;
                default: targetAs.TransferFunction = TransferFunction.Linear; break;
            }

            // Wiring defaults to four-wire when the key is missing or holds any text other than
            // these three, such as "4".
            tmpString = ((dynamic)source.Indicator.SelectToken("ext_wd_wire_system"))?.ToString(); //热电阻接线制
            switch (tmpString)
            {
                case "four_wire": targetAs.WireType = RTDWireType.Wire4; break;
                case "three_wire": targetAs.WireType = RTDWireType.Wire3; break;
                case "two_wire": targetAs.WireType = RTDWireType.Wire2; break;
                default: targetAs.WireType = RTDWireType.Wire4; break;
            }
        }
    }
}
