/*
 * Builds and fills the UUT record for a dew-point hygrometer task. CreateUUTInfoObject returns a
 * DewPointHygrometerInfo with the thermohygrometer classification and this task type.
 * ConvertProperties casts its argument back to that type and copies the temperature range,
 * resolution digits and a fixed tolerance value from the task's properties.
 */
using BrasaVo.Common;
using BrasaVo.Converter.Attributes;
using BrasaVo.Converter.TaskPropertyParsers;
using BrasaVo.DataConverter;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Temperatures;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase;

namespace BrasaVo.Converters.TodoTaskInfoConverters.Humidity
{
    [TodoTaskConvert((int)TaskType.Humidity_DewPointmeter, TaskType.Humidity_DewPointmeter)]
    public class DewPointHygrometerDtoConverter : ACalTaskInfoConverter
    {
        public override UUTBaseInfo CreateUUTInfoObject(ACalTaskInfo todoTask)
        {
            var uutInfo = new DewPointHygrometerInfo
            {
                UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.THERMOHYGROMETER_INSTRUMENTS),
                UUTType = UUTTypeHelper.GetUUTType((int)TaskType.Humidity_DewPointmeter)
            };
            return uutInfo;
        }

        public override void ConvertProperties(UUTBaseInfo uutInfo, ACalTaskInfo task)
        {
            // The argument must be the DewPointHygrometerInfo that CreateUUTInfoObject built. Any
            // other type makes the cast return null, and the first assignment then throws.
            var uutinfo = uutInfo as DewPointHygrometerInfo;
            uutinfo.TemperatureMeasureRange = TaskPropertyParser.ParseTemperatureRange(task, "TemperatureRange");
            uutinfo.TemperatureDataDigits = TaskPropertyParser.ParseStringToInt(task, "TemperatureResolution");
            uutinfo.SelectedHumidityToleranceType = TemperatureAccuracyType.FixedValue;
            uutinfo.FixedTemperatureToleranceValue = TaskPropertyParser.ParseStringToDouble(task, "TemperatureToleranceFixedValue");
        }
    }
}
