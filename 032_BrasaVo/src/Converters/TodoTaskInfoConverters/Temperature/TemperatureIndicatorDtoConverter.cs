/*
 * Turns a temperature indicator calibration task into a TemperatureIndicationController.
 * CreateUUTInfoObject sets the temperature classification and the indicator type, and
 * ConvertProperties fills range, resolution, accuracy and sub-type from task properties.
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
    [TodoTaskConvert(UUTTypeConstant.T_INDICATOR, TaskType.Temperarure_Indicator)]
    public class TemperatureIndicatorDtoConverter : ACalTaskInfoConverter
    {
        public override UUTBaseInfo CreateUUTInfoObject(ACalTaskInfo todoTask)
        {
            // The object built here is a TemperatureIndicationController, and ConvertProperties
            // casts to that same type.
            var info = new TemperatureIndicationController();
            info.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMPERATURE_INSTRUMENTS);
            info.UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.T_INDICATOR);
            return info;
        }
        public override void ConvertProperties(UUTBaseInfo uutInfo, ACalTaskInfo task)
        {
            // Any other UUTBaseInfo subtype makes this null, so the next line throws
            // NullReferenceException.
            var assetInfo = uutInfo as TemperatureIndicationController;
            assetInfo.MeasureRange = TaskPropertyParser.ParseTemperatureRange(task, "Range");
            assetInfo.Resolution = TaskPropertyParser.ParseStringToDouble(task, "TemperatureResolution");
            assetInfo.Accuracy = TaskPropertyParser.ParseTemperatureAccuracy(task, "AccuracyType", "Accuracy");
            // Sub-type is parsed from the task alone, with no key name passed.
            assetInfo.SubUUTType = TaskPropertyParser.ParseTemperatureIndicationControllerSubType(task);
        }
    }
}
