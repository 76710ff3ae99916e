/*
 * Builds and fills the UUT record for a pressure switch task. CreateUUTInfoObject returns a
 * PressureSwitchInfo under the pressure classification. ConvertProperties reads the sensor type,
 * range and accuracy, derives resolution from them, and then reads the switch sub-type and two
 * regulate settings.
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
    [TodoTaskConvert((int)TaskType.Pressure_PressureSwitch, TaskType.Pressure_PressureSwitch)]
    public class PressureSwitchDtoConverter : ACalTaskInfoConverter
    {
        public override UUTBaseInfo CreateUUTInfoObject(ACalTaskInfo todoTask)
        {
            var uutInfo = new PressureSwitchInfo()
            {
                UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS),
                UUTType = UUTTypeHelper.GetUUTType((int)TaskType.Pressure_PressureSwitch),
            };
            return uutInfo;
        }

        public override void ConvertProperties(UUTBaseInfo uutInfo, ACalTaskInfo task)
        {          
            var uutinfo = uutInfo as PressureSwitchInfo;
            uutinfo.SensorType = TaskPropertyParser.ParsePressureSensorType(task);
            uutinfo.Range = TaskPropertyParser.ParsePressureRange(task);
            uutinfo.Accuracy = TaskPropertyParser.ParsePressureAccuracy(task);
            // Needs the Range and Accuracy assigned on the two lines above, so it must follow
            // them.
            uutinfo.Resolution = TaskPropertyParser.ParseDialPressureGaugeResolution(task, uutinfo.Range, uutinfo.Accuracy);
            uutinfo.SubUUTType = TaskPropertyParser.ParsePressureSwitchType(task);
            // The same parser reads both regulate fields. Only the property key passed in tells
            // them apart.
            uutinfo.RegulateSetPoint = TaskPropertyParser.ParseRegulateType(task, "RegulateSetpoint");
            uutinfo.RegulateDifferentGap = TaskPropertyParser.ParseRegulateType(task, "RegulateDifferentGap");
        }
    }
}
