/*
 * Turns a digital barometer calibration task into a DigitalBarometerInfo. CreateUUTInfoObject sets
 * the pressure classification and type, and ConvertProperties fills range, accuracy and resolution
 * from the task.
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
namespace BrasaVo.Converters.TodoTaskInfoConverters.Pressures
{
    [TodoTaskConvert(UUTTypeConstant.P_DIGITAL_BAROMETER, TaskType.Pressure_DigitalBarometer)]
    public class DigitalBarometerDtoConverter : ACalTaskInfoConverter
    {
        public override UUTBaseInfo CreateUUTInfoObject(ACalTaskInfo todoTask)
        {
            var info = new DigitalBarometerInfo();
            info.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);
            info.UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_DIGITAL_BAROMETER);
            return info;
        }
        public override void ConvertProperties(UUTBaseInfo uutInfo, ACalTaskInfo task)
        {
            // Needs the DigitalBarometerInfo from CreateUUTInfoObject; another subtype makes this
            // null and the next line throws NullReferenceException.
            var assetInfo = uutInfo as DigitalBarometerInfo;
            assetInfo.Range = TaskPropertyParser.ParsePressureRange(task, "Range");
            assetInfo.Accuracy = TaskPropertyParser.ParsePressureAccuracy(task, "Accuracy");
            // Must stay after the Range and Accuracy lines, since both freshly parsed values feed
            // the resolution parser; reordering would hand it the previous values.
            assetInfo.Resolution = TaskPropertyParser.ParseDialPressureGaugeResolution(task, assetInfo.Range, assetInfo.Accuracy, "Resolution");
        }
    }
}
