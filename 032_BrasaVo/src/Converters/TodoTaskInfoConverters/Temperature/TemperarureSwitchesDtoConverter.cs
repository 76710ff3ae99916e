/*
 * Turns a temperature switch calibration task into a TemperatureSwitchInfo. CreateUUTInfoObject
 * sets the temperature classification and type, and ConvertProperties fills range, switch
 * sub-type, resolution and two accuracies from task properties.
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
    [TodoTaskConvert(UUTTypeConstant.T_SWITCHES, TaskType.Temperarure_Switches)]
    public class TemperarureSwitchesDtoConverter : ACalTaskInfoConverter
    {
        public override UUTBaseInfo CreateUUTInfoObject(ACalTaskInfo todoTask)
        {
            var info = new TemperatureSwitchInfo();
            info.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMPERATURE_INSTRUMENTS);
            info.UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.T_SWITCHES);
            return info;
        }
        public override void ConvertProperties(UUTBaseInfo uutInfo, ACalTaskInfo task)
        {
            // Null unless uutInfo is the TemperatureSwitchInfo from CreateUUTInfoObject; in that
            // case the next line throws NullReferenceException.
            var assetInfo = uutInfo as TemperatureSwitchInfo;
            assetInfo.MeasureRange = TaskPropertyParser.ParseTemperatureRange(task, "Range");
            assetInfo.SubUUTType = TaskPropertyParser.ParseTemperatureSwitchType(task);
            // Only temperature resolution is read here, and no electrical resolution key is used
            // for switches.
            assetInfo.Resolution = TaskPropertyParser.ParseStringToDouble(task, "TemperatureResolution");
            assetInfo.Accuracy = TaskPropertyParser.ParseTemperatureAccuracy(task, "AccuracyType", "Accuracy");
            // The second accuracy uses its own key pair, "AccuracyType2" and "Accuracy2", so it is
            // parsed independently of the first.
            assetInfo.Accuracy2 = TaskPropertyParser.ParseTemperatureAccuracy(task, "AccuracyType2", "Accuracy2");
        }
    }
}
