/*
 * Builds and fills the UUT record for a pressure regulator task, which holds two parallel sets of
 * fields. CreateUUTInfoObject returns a PressureRegulatorInfo under the pressure classification.
 * ConvertProperties fills the first set (serial number, range, accuracy, resolution, stop pin) and
 * then the second set, using the same parsers aimed at keys that end in 2.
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
    [TodoTaskConvert((int)TaskType.Pressure_PressureRegulator, TaskType.Pressure_PressureRegulator)]
    public class PressureRegulatorDtoConverter : ACalTaskInfoConverter
    {
        public override UUTBaseInfo CreateUUTInfoObject(ACalTaskInfo todoTask)
        {
            var uutInfo = new PressureRegulatorInfo
            {
                UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS),
                UUTType = UUTTypeHelper.GetUUTType((int)TaskType.Pressure_PressureRegulator)
            };
            return uutInfo;
        }

        public override void ConvertProperties(UUTBaseInfo uutInfo, ACalTaskInfo task)
        {
            var uutinfo = uutInfo as PressureRegulatorInfo;
            uutinfo.SensorType = TaskPropertyParser.ParsePressureSensorType(task);
            // The serial number is copied only when the key exists and its value is non-empty.
            // Otherwise InnerModule1SN keeps whatever the new object already holds.
            if (task.TestProperties.ContainsKey("InnerModule1SN"))
            {
                var innerModule1SN = task.TestProperties["InnerModule1SN"];
                if (!string.IsNullOrEmpty(innerModule1SN))
                {
                    uutinfo.InnerModule1SN = innerModule1SN;
                }
            }

            uutinfo.Range = TaskPropertyParser.ParsePressureRange(task);
            uutinfo.Accuracy = TaskPropertyParser.ParsePressureAccuracy(task);
            uutinfo.Resolution =
                TaskPropertyParser.ParseDialPressureGaugeResolution(task, uutinfo.Range, uutinfo.Accuracy);
            uutinfo.StopPin = TaskPropertyParser.ParseShotpin(task, uutinfo.Range);
            // The same guard applies to the second serial number. A missing key or an empty string
            // leaves InnerModule2SN untouched.
            if (task.TestProperties.ContainsKey("InnerModule2SN"))
            {
                var innerModule2SN = task.TestProperties["InnerModule2SN"];
                if (!string.IsNullOrEmpty(innerModule2SN))
                {
                    uutinfo.InnerModule2SN = innerModule2SN;
                }
            }

            // The second set follows the first set's order with explicit keys. Range2 and
            // Accuracy2 must be stored before Resolution2 and StopPin2 read them.
            uutinfo.Range2 = TaskPropertyParser.ParsePressureRange(task, "Range2");
            uutinfo.Accuracy2 = TaskPropertyParser.ParsePressureAccuracy(task, "Accuracy2");
            uutinfo.Resolution2 = TaskPropertyParser.ParseDialPressureGaugeResolution(task, uutinfo.Range2, uutinfo.Accuracy2, "Resolution2");
            uutinfo.StopPin2 = TaskPropertyParser.ParseShotpin(task, uutinfo.Range2, "Shotpin2");
        }
    }
}
