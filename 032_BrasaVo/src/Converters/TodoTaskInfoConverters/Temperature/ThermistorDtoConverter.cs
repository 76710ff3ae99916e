/*
 * Turns a thermistor calibration task into a ThermistorThermometerInfo. CreateUUTInfoObject sets
 * the temperature classification and type, and ConvertProperties fills range, sub-type, both
 * resolutions, accuracy and wire type from task properties.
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
    [TodoTaskConvert(UUTTypeConstant.T_THERMISTOR, TaskType.Temperarure_Thermistor)]
    public class ThermistorDtoConverter : ACalTaskInfoConverter
    {
        public override UUTBaseInfo CreateUUTInfoObject(ACalTaskInfo todoTask)
        {
            var info = new ThermistorThermometerInfo();
            info.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMPERATURE_INSTRUMENTS);
            info.UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.T_THERMISTOR);
            return info;
        }
        public override void ConvertProperties(UUTBaseInfo uutInfo, ACalTaskInfo task)
        {
            // Expects the ThermistorThermometerInfo from CreateUUTInfoObject; another subtype
            // makes this null and the next line throws NullReferenceException.
            var assetInfo = uutInfo as ThermistorThermometerInfo;
            assetInfo.MeasureRange = TaskPropertyParser.ParseTemperatureRange(task, "Range");
            assetInfo.SubUUTType = TaskPropertyParser.ParseThermistorSubType(task);
            assetInfo.Resolution = TaskPropertyParser.ParseStringToDouble(task, "TemperatureResolution");
            // Electrical resolution is read as a plain number from its own key, apart from
            // temperature resolution.
            assetInfo.ElectricalResolution = TaskPropertyParser.ParseStringToDouble(task, "ElectricalResolution");
            assetInfo.Accuracy = TaskPropertyParser.ParseTemperatureAccuracy(task, "AccuracyType", "Accuracy");
            // Wire type uses the RTD wire-type parser, as the RTD and transmitter converters do.
            assetInfo.WireType = TaskPropertyParser.ParseRTDWireType(task);
        }
    }
}
