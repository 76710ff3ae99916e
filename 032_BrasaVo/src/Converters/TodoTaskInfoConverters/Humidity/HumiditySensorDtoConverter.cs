/*
 * Turns a calibration to-do task into a humidity sensor record. CreateUUTInfoObject builds it
 * under the thermohygrometer classification with the TH_SENSOR type. ConvertProperties then fills
 * the sensor kind, humidity range, resolution, tolerance, wire type and output signal from the
 * task. Unlike the thermohygrometer converters, it sets no temperature fields.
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
    ///<summary>  湿度传感器任务转换器 </summary>
    [TodoTaskConvert(UUTTypeConstant.TH_SENSOR, TaskType.Humidity_Sensor)]
    public class HumiditySensorDtoConverter : ACalTaskInfoConverter
    {
        public override UUTBaseInfo CreateUUTInfoObject(ACalTaskInfo todoTask)
        {
            var obj = new HumiditySensorInfo();
            obj.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.THERMOHYGROMETER_INSTRUMENTS);
            obj.UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.TH_SENSOR);
            return obj;
        }

        public override void ConvertProperties(UUTBaseInfo uutInfo, ACalTaskInfo task)
        {
            // An object that is not a HumiditySensorInfo becomes null here and fails on the next
            // assignment.
            var humiditySensor = uutInfo as HumiditySensorInfo;

            humiditySensor.SubUUTType = TaskPropertyParser.ParseHumiditySensorType(task);
            humiditySensor.HumidityMeasureRange = TaskPropertyParser.ParseHumidityRange(task, "HumidityRange");
            humiditySensor.HumidityDataDigits = TaskPropertyParser.ParseStringToInt(task, "HumidityResolution");

            // The tolerance type is forced to FixedValue, which matches the fixed humidity
            // tolerance read on the next line.
            humiditySensor.SelectedHumidityToleranceType = TemperatureAccuracyType.FixedValue;
            humiditySensor.FixedHumidityToleranceValue = TaskPropertyParser.ParseStringToDouble(task, "HumidityToleranceFixedValue");
            humiditySensor.WireType = TaskPropertyParser.ParseRTDWireType(task);
            // The humidity output signal is read from the HumidityOutputRange key.
            humiditySensor.HumidityOutputSignal = TaskPropertyParser.ParseTransmitterOutputSignal(task, "HumidityOutputRange");
        }
    }
}
