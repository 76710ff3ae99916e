/*
 * Turns an aneroid barometer calibration task into an AneroidBarometerInfo. CreateUUTInfoObject
 * builds the typed object and sets its pressure classification and UUT type, and ConvertProperties
 * then fills it from named task properties.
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
    [TodoTaskConvert(UUTTypeConstant.P_ANEROID_BAROMETER, TaskType.Pressure_AneroidBarometer)]
    public class AneroidBarometerDtoConverter : ACalTaskInfoConverter
    {
        public override UUTBaseInfo CreateUUTInfoObject(ACalTaskInfo todoTask)
        {
            var info = new AneroidBarometerInfo();
            info.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);
            info.UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_ANEROID_BAROMETER);
            return info;
        }

        public override void ConvertProperties(UUTBaseInfo uutInfo, ACalTaskInfo task)
        {
            // The as-cast yields null for any other UUTBaseInfo subtype, so the first assignment
            // would throw NullReferenceException; pass the object CreateUUTInfoObject returned.
            var assetInfo = uutInfo as AneroidBarometerInfo;
            assetInfo.SubUUTType = TaskPropertyParser.ParseAneroidBarometerSubType(task);
            assetInfo.Range = TaskPropertyParser.ParsePressureRange(task, "Range");
            // Runs after Range is set because the resolution parser takes that range as input,
            // along with whatever Accuracy the object already holds.
            assetInfo.Resolution = TaskPropertyParser.ParseDialPressureGaugeResolution(task, assetInfo.Range, assetInfo.Accuracy, "Resolution");

        }
    }
}
