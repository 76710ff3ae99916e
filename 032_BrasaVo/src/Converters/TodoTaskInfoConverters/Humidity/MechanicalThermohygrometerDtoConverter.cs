/*
 * Turns a calibration to-do task into a mechanical thermohygrometer record. CreateUUTInfoObject
 * builds it under the thermohygrometer classification with the TH_MECHANICAL type.
 * ConvertProperties copies range, resolution digits and fixed tolerance, first for temperature and
 * then for humidity. It uses the same property keys as the digital thermohygrometer converter.
 */
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Temperatures;
using Cal2.Wpf.ModuleBase.Configuration;
using BrasaVo.Common;
using BrasaVo.Converter.Attributes;
using BrasaVo.Converter.TaskPropertyParsers;
using BrasaVo.DataConverter;
using Cal2.Wpf.ModuleBase;

namespace BrasaVo.Converters.TodoTaskInfoConverters.Humidity
{
    /// <summary> 机械式温湿度计任务转换器 </summary>
    [TodoTaskConvert(UUTTypeConstant.TH_MECHANICAL, TaskType.Humidity_Mechanical)]
    public class MechanicalThermohygrometerDtoConverter : ACalTaskInfoConverter
    {
        public override UUTBaseInfo CreateUUTInfoObject(ACalTaskInfo todoTask)
        {
            // Only the type-specific object and its two constant lookups are set here; the task's
            // fields are copied by ConvertProperties.
            var obj = new MechanicalThermohygrometerInfo();
            obj.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.THERMOHYGROMETER_INSTRUMENTS);
            obj.UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.TH_MECHANICAL);
            return obj;
        }

        public override void ConvertProperties(UUTBaseInfo uutInfo, ACalTaskInfo task)
        {
            // uutInfo must be a MechanicalThermohygrometerInfo; any other object yields null, and
            // the next line throws.
            var mechanicalThermohygrometer = uutInfo as MechanicalThermohygrometerInfo;

            mechanicalThermohygrometer.TemperatureMeasureRange = TaskPropertyParser.ParseTemperatureRange(task, "TemperatureRange");
            mechanicalThermohygrometer.TemperatureDataDigits = TaskPropertyParser.ParseStringToInt(task, "TemperatureResolution");
            mechanicalThermohygrometer.FixedTemperatureToleranceValue = TaskPropertyParser.ParseStringToDouble(task, "TemperatureToleranceFixedValue");

            mechanicalThermohygrometer.HumidityMeasureRange = TaskPropertyParser.ParseHumidityRange(task, "HumidityRange");
            mechanicalThermohygrometer.HumidityDataDigits = TaskPropertyParser.ParseStringToInt(task, "HumidityResolution");
            // The humidity tolerance type is pinned to FixedValue to match the fixed value read
            // below. The temperature tolerance type is left unset.
            mechanicalThermohygrometer.SelectedHumidityToleranceType = TemperatureAccuracyType.FixedValue;
            mechanicalThermohygrometer.FixedHumidityToleranceValue = TaskPropertyParser.ParseStringToDouble(task, "HumidityToleranceFixedValue");
        }
    }
}
