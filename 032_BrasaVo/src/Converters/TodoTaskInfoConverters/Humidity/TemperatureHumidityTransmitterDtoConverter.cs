/*
 * Turns a calibration to-do task into a temperature-humidity transmitter record.
 * CreateUUTInfoObject builds it under the thermohygrometer classification with the TH_TRANSMITTER
 * type. ConvertProperties fills range, resolution and output signal for each quantity, plus the
 * RTD wire type. No tolerance values are read for this instrument.
 */
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Wpf.ModuleBase.Configuration;
using BrasaVo.Common;
using BrasaVo.Converter.Attributes;
using BrasaVo.Converter.TaskPropertyParsers;
using BrasaVo.DataConverter;
using Cal2.Wpf.ModuleBase;

namespace BrasaVo.Converters.TodoTaskInfoConverters.Humidity
{
    /// <summary> 温湿度变送器任务转换器 </summary>
    [TodoTaskConvert(UUTTypeConstant.TH_TRANSMITTER, TaskType.Humidity_Transmitter)]
    public class TemperatureHumidityTransmitterDtoConverter : ACalTaskInfoConverter
    {
        public override UUTBaseInfo CreateUUTInfoObject(ACalTaskInfo todoTask)
        {
            var obj = new TemperatureHumidityTransmitterInfo();
            obj.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.THERMOHYGROMETER_INSTRUMENTS);
            obj.UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.TH_TRANSMITTER);
            return obj;
        }

        public override void ConvertProperties(UUTBaseInfo uutInfo, ACalTaskInfo task)
        {
            // uutInfo must be a TemperatureHumidityTransmitterInfo; otherwise this cast yields
            // null and the next line throws.
            var transmitter = uutInfo as TemperatureHumidityTransmitterInfo;

            transmitter.TemperatureMeasureRange = TaskPropertyParser.ParseTemperatureRange(task, "TemperatureRange");
            transmitter.TemperatureDataDigits = TaskPropertyParser.ParseStringToInt(task, "TemperatureResolution");
            // Each output signal comes from its own key through the same parser:
            // TemperatureOutputRange here and HumidityOutputRange below.
            transmitter.TemperatureOutputSignal = TaskPropertyParser.ParseTransmitterOutputSignal(task, "TemperatureOutputRange");

            transmitter.HumidityMeasureRange = TaskPropertyParser.ParseHumidityRange(task, "HumidityRange");
            transmitter.HumidityDataDigits = TaskPropertyParser.ParseStringToInt(task, "HumidityResolution");
            transmitter.HumidityOutputSignal = TaskPropertyParser.ParseTransmitterOutputSignal(task, "HumidityOutputRange");

            // The wire type is parsed from the task without a key argument, as in the humidity
            // sensor converter.
            transmitter.WireType = TaskPropertyParser.ParseRTDWireType(task);
        }
    }
}
