/*
 * Builds and fills the UUT record for a sphygmomanometer task. CreateUUTInfoObject returns a
 * SphygmomanometerInfo under the pressure classification. ConvertProperties parses the sub-type,
 * sensor type and range from the task and derives resolution from the range.
 */
using BrasaVo.Common;
using BrasaVo.Converter.Attributes;
using BrasaVo.Converter.TaskPropertyParsers;
using BrasaVo.DataConverter;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase;

namespace BrasaVo.Converters.TodoTaskInfoConverters.Pressures
{
    [TodoTaskConvert((int)TaskType.Pressure_Sphygmomanometer, TaskType.Pressure_Sphygmomanometer)]
    public class SphygmomanometerDtoConverter : ACalTaskInfoConverter
    {
        public override UUTBaseInfo CreateUUTInfoObject(ACalTaskInfo todoTask)
        {
            var uutInfo = new SphygmomanometerInfo()
            {
                UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS),
                UUTType = UUTTypeHelper.GetUUTType((int)TaskType.Pressure_Sphygmomanometer)
            };
            return uutInfo;
        }

        public override void ConvertProperties(UUTBaseInfo uutInfo, ACalTaskInfo task)
        {
            // The argument must be the SphygmomanometerInfo from CreateUUTInfoObject, or the cast
            // yields null and the next line throws.
            var uutinfo = uutInfo as SphygmomanometerInfo;
            uutinfo.SubUUTType = TaskPropertyParser.ParseSphygmomanometerSubType(task);
            uutinfo.SensorType = TaskPropertyParser.ParsePressureSensorType(task);
            uutinfo.Range = TaskPropertyParser.ParsePressureRange(task);
            // Range must be stored first, because resolution is derived from it together with the
            // object's Accuracy.
            uutinfo.Resolution = TaskPropertyParser.ParseDialPressureGaugeResolution(task, uutinfo.Range, uutinfo.Accuracy);
        }
    }
}
