/*
 * Turns a temperature transmitter calibration task into a TemperatureTransmitterInfo.
 * CreateUUTInfoObject sets the temperature classification and type, and ConvertProperties fills
 * range, sub-type, both resolutions, accuracy, wire type, transfer function and output signal from
 * task properties.
 */
using BrasaVo.Converter;
using BrasaVo.Converter.Attributes;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.DomainModel.TestConfiguration;
using BrasaVo.Common;
using BrasaVo.Converter.TaskPropertyParsers;
using BrasaVo.DataConverter;
using Cal2.Wpf.ModuleBase;
namespace BrasaVo.Converters.TodoTaskInfoConverters.Temperature
{
    [TodoTaskConvert(UUTTypeConstant.T_TRANSMITTER, TaskType.Temperarure_Transmitter)]
    public class TemperarureTransmitterDtoConverter : ACalTaskInfoConverter
    {
        public override UUTBaseInfo CreateUUTInfoObject(ACalTaskInfo todoTask)
        {
            var info = new TemperatureTransmitterInfo();
            info.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMPERATURE_INSTRUMENTS);
            info.UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.T_TRANSMITTER);
            return info;
        }
        public override void ConvertProperties(UUTBaseInfo uutInfo, ACalTaskInfo task)
        {
            // Expects the TemperatureTransmitterInfo returned by CreateUUTInfoObject; any other
            // subtype leaves this null and the next assignment throws NullReferenceException.
            var assetInfo = uutInfo as TemperatureTransmitterInfo;
            assetInfo.MeasureRange = TaskPropertyParser.ParseTemperatureRange(task, "Range");
            assetInfo.SubUUTType = TaskPropertyParser.ParseTemperatureTransmitterType(task);
            assetInfo.Resolution = TaskPropertyParser.ParseStringToDouble(task, "TemperatureResolution");
            // Electrical resolution is a plain number from its own key, separate from temperature
            // resolution.
            assetInfo.ElectricalResolution = TaskPropertyParser.ParseStringToDouble(task, "ElectricalResolution");
            assetInfo.Accuracy = TaskPropertyParser.ParseTemperatureAccuracy(task, "AccuracyType", "Accuracy");
            // Wire type goes through the same RTD wire-type parser used by the RTD and thermistor
            // converters.
            assetInfo.WireType = TaskPropertyParser.ParseRTDWireType(task);
            assetInfo.TransferFunction = TaskPropertyParser.ParseTransferFunction(task);
            // Output signal reads the "OutputSignalRange" key, the same one the atmospheric
            // pressure sensor converter uses.
            assetInfo.OutputSignal = TaskPropertyParser.ParseTransmitterOutputSignal(task, "OutputSignalRange");
        }
    }
}
