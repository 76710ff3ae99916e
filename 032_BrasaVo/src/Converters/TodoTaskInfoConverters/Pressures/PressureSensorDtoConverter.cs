/*
 * Builds and fills the UUT record for a pressure sensor task. CreateUUTInfoObject returns a
 * PressureSensorInfo under the pressure classification. ConvertProperties parses the sub-type,
 * sensor type, range, accuracy, linearity and work line from the task. It sets the output unit,
 * resolution and power supply to constants rather than reading them.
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
    [TodoTaskConvert((int)TaskType.Pressure_PressureSensor, TaskType.Pressure_PressureSensor)]
    public class PressureSensorDtoConverter : ACalTaskInfoConverter
    {
        public override UUTBaseInfo CreateUUTInfoObject(ACalTaskInfo todoTask)
        {
            var uutInfo = new PressureSensorInfo
            {
                UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS),
                UUTType = UUTTypeHelper.GetUUTType((int)TaskType.Pressure_PressureSensor)
            };
            return uutInfo;
        }

        public override void ConvertProperties(UUTBaseInfo uutInfo, ACalTaskInfo task)
        {
            var uutinfo = uutInfo as PressureSensorInfo;
            uutinfo.SubUUTType = TaskPropertyParser.ParsePressureSensorSubType(task);
            uutinfo.SensorType = TaskPropertyParser.ParsePressureSensorType(task);
            uutinfo.Range = TaskPropertyParser.ParsePressureRange(task);
            uutinfo.Accuracy = TaskPropertyParser.ParsePressureAccuracy(task);
            
            // These two values are the same for every task: output in mA and a resolution of
            // 0.001, whatever the task's properties hold.
            uutinfo.OutputSignalUnit = "mA";
            uutinfo.Resolution = 0.001;

            uutinfo.SensorLinearType = TaskPropertyParser.ParseSensorLinearType(task);
            uutinfo.SensorWorkLine = TaskPropertyParser.ParseSensorWorkLine(task);
            // The power supply is likewise fixed at 24 V for every task.
            uutinfo.PowerSupplyValue = 24;
            uutinfo.PowerSupplyUnit = "V";
        }
    }
}
