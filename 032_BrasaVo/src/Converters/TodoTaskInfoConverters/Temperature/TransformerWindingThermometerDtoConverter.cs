/*
 * Turns a transformer winding thermometer calibration task into a
 * TransformerWindingThermometerInfo. CreateUUTInfoObject sets the temperature classification and
 * type, and ConvertProperties fills range, resolution and two accuracies from task properties.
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
    [TodoTaskConvert(UUTTypeConstant.T_TRANSFORMER_WINDING_THERMOMETER, TaskType.Temperarure_TransformerWindingThermometer)]
    public class TransformerWindingThermometerDtoConverter : ACalTaskInfoConverter
    {
        public override UUTBaseInfo CreateUUTInfoObject(ACalTaskInfo todoTask)
        {
            var info = new TransformerWindingThermometerInfo();
            info.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMPERATURE_INSTRUMENTS);
            info.UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.T_TRANSFORMER_WINDING_THERMOMETER);
            return info;
        }
        public override void ConvertProperties(UUTBaseInfo uutInfo, ACalTaskInfo task)
        {
            // Null when uutInfo is not the TransformerWindingThermometerInfo made by
            // CreateUUTInfoObject, which makes the next line throw NullReferenceException.
            var assetInfo = uutInfo as TransformerWindingThermometerInfo;
            assetInfo.MeasureRange = TaskPropertyParser.ParseTemperatureRange(task, "Range");
            // Only temperature resolution is read, and no electrical resolution key is used for
            // this type.
            assetInfo.Resolution = TaskPropertyParser.ParseStringToDouble(task, "TemperatureResolution");
            assetInfo.Accuracy = TaskPropertyParser.ParseTemperatureAccuracy(task, "AccuracyType", "Accuracy");
            // The second accuracy reads its own "AccuracyType2" and "Accuracy2" keys, independent
            // of the first.
            assetInfo.Accuracy2 = TaskPropertyParser.ParseTemperatureAccuracy(task, "AccuracyType2", "Accuracy2");
        }
    }

}
