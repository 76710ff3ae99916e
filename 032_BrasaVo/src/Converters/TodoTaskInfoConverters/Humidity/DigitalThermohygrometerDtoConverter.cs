/*
 * Turns a calibration to-do task into a digital thermohygrometer record. CreateUUTInfoObject
 * builds the record with the thermohygrometer classification and the TH_DIGITAL type, and
 * ConvertProperties fills it from named task properties. The attribute ties the class to
 * TH_DIGITAL and the Humidity_Digital task type.
 */
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Wpf.ModuleBase.Configuration;
using BrasaVo.Common;
using BrasaVo.Converter.Attributes;
using BrasaVo.Converter.TaskPropertyParsers;
using BrasaVo.DataConverter;
using Cal2.Wpf.ModuleBase;

namespace BrasaVo.Converters.TodoTaskInfoConverters.Humidity
{
    ///<summary> 数字温湿度计任务转换器 </summary>
    [TodoTaskConvert(UUTTypeConstant.TH_DIGITAL, TaskType.Humidity_Digital)]
    public class DigitalThermohygrometerDtoConverter : ACalTaskInfoConverter
    {
        public override UUTBaseInfo CreateUUTInfoObject(ACalTaskInfo todoTask)
        {
            var obj = new DigitalThermohygrometerInfo();
            obj.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.THERMOHYGROMETER_INSTRUMENTS);
            obj.UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.TH_DIGITAL);
            return obj;
        }

        public override void ConvertProperties(UUTBaseInfo uutInfo, ACalTaskInfo task)
        {
            // uutInfo must be a DigitalThermohygrometerInfo, such as the one CreateUUTInfoObject
            // returns. Any other object makes this as-cast give null, and the first assignment
            // then throws a NullReferenceException.
            var digitalThermohygrometer = uutInfo as DigitalThermohygrometerInfo;

            digitalThermohygrometer.TemperatureMeasureRange = TaskPropertyParser.ParseTemperatureRange(task, "TemperatureRange");
            digitalThermohygrometer.TemperatureDataDigits = TaskPropertyParser.ParseStringToInt(task, "TemperatureResolution");
            digitalThermohygrometer.FixedTemperatureToleranceValue = TaskPropertyParser.ParseStringToDouble(task, "TemperatureToleranceFixedValue");

            // The humidity fields follow the temperature ones above and are read from the
            // Humidity-prefixed keys.
            digitalThermohygrometer.HumidityMeasureRange = TaskPropertyParser.ParseHumidityRange(task, "HumidityRange");
            digitalThermohygrometer.HumidityDataDigits = TaskPropertyParser.ParseStringToInt(task, "HumidityResolution");
            digitalThermohygrometer.FixedHumidityToleranceValue = TaskPropertyParser.ParseStringToDouble(task, "HumidityToleranceFixedValue");
        }
    }
}
