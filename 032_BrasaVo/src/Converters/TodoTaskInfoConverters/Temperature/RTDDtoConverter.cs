/*
 * Turns an RTD calibration task into an RTDInfo. CreateUUTInfoObject sets the temperature
 * classification and type, and ConvertProperties fills range, temperature and electrical
 * resolution, accuracy, wire type and component type from task properties.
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
    [TodoTaskConvert(UUTTypeConstant.T_RTD, TaskType.Temperature_RTD)]
    public class RTDDtoConverter : ACalTaskInfoConverter
    {
        public override UUTBaseInfo CreateUUTInfoObject(ACalTaskInfo todoTask)
        {
            var info = new RTDInfo();
            info.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMPERATURE_INSTRUMENTS);
            info.UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.T_RTD);
            return info;
        }
        public override void ConvertProperties(UUTBaseInfo uutInfo, ACalTaskInfo task)
        {
            // A non-RTDInfo argument turns this into null and the next line throws
            // NullReferenceException, so pass the object CreateUUTInfoObject returned.
            var assetInfo = uutInfo as RTDInfo;
            assetInfo.MeasureRange = TaskPropertyParser.ParseTemperatureRange(task, "Range");
            // Temperature and electrical resolution come from separate keys and are parsed as
            // plain numbers, independent of range.
            assetInfo.Resolution = TaskPropertyParser.ParseStringToDouble(task, "TemperatureResolution");
            assetInfo.ElectricalResolution = TaskPropertyParser.ParseStringToDouble(task, "ElectricalResolution");
            // Accuracy draws on two keys, "AccuracyType" and "Accuracy", in one parser call.
            assetInfo.Accuracy = TaskPropertyParser.ParseTemperatureAccuracy(task, "AccuracyType", "Accuracy");
            assetInfo.WireType = TaskPropertyParser.ParseRTDWireType(task);
            assetInfo.ComponentType = TaskPropertyParser.ParseComponentType(task);
        }
    }
}
