/*
 * Builds and fills the UUT record for a pressure controller task. CreateUUTInfoObject returns a
 * PressureControllerInfo under the pressure classification. ConvertProperties reads the sensor
 * type, range and accuracy, then derives resolution from them. No stop pin is set for this type.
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
    [TodoTaskConvert((int)TaskType.Pressure_PressureController, TaskType.Pressure_PressureController)]
    public class PressureControllerDtoConverter : ACalTaskInfoConverter
    {
        public override UUTBaseInfo CreateUUTInfoObject(ACalTaskInfo todoTask)
        {
            var uutInfo = new PressureControllerInfo()
            {
                UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS),
                UUTType = UUTTypeHelper.GetUUTType((int)TaskType.Pressure_PressureController)
            };
            return uutInfo;
        }

        public override void ConvertProperties(UUTBaseInfo uutInfo, ACalTaskInfo task)
        {
            var uutinfo = uutInfo as PressureControllerInfo;
            uutinfo.SensorType = TaskPropertyParser.ParsePressureSensorType(task);
            uutinfo.Range = TaskPropertyParser.ParsePressureRange(task);
            uutinfo.Accuracy = TaskPropertyParser.ParsePressureAccuracy(task);
            // Uses the Range and Accuracy stored just above, so it must remain the last
            // assignment.
            uutinfo.Resolution = TaskPropertyParser.ParseDialPressureGaugeResolution(task, uutinfo.Range, uutinfo.Accuracy);
        }
    }
}
