/*
 * Turns a digital pressure gauge calibration task into a DigitalPressureGaugeInfo.
 * CreateUUTInfoObject sets the pressure classification and type, and ConvertProperties adds sensor
 * type, range, accuracy and resolution parsed from the task.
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
    /// <summary>
    /// The attribute pairs the UUT type constant with the task type, and CreateUUTInfoObject uses
    /// the same constant for UUTType.
    /// </summary>
    [TodoTaskConvert(UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE, TaskType.Pressure_DigitalPressureGauge)]
    public class DigitalPressureGaugeDtoConverter : ACalTaskInfoConverter
    {
        public override UUTBaseInfo CreateUUTInfoObject(ACalTaskInfo todoTask)
        {
            var info = new DigitalPressureGaugeInfo();
            info.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);
            info.UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE);
            return info;
        }
        public override void ConvertProperties(UUTBaseInfo uutInfo, ACalTaskInfo task)
        {
            // Null for any object not made by CreateUUTInfoObject, which would make the next
            // assignment throw.
            var assetInfo = uutInfo as DigitalPressureGaugeInfo;
            assetInfo.SensorType = TaskPropertyParser.ParsePressureSensorType(task);
            assetInfo.Range = TaskPropertyParser.ParsePressureRange(task, "Range");
            assetInfo.Accuracy = TaskPropertyParser.ParsePressureAccuracy(task, "Accuracy");
            // Placed last because it consumes the Range and Accuracy parsed just above.
            assetInfo.Resolution = TaskPropertyParser.ParseDialPressureGaugeResolution(task, assetInfo.Range, assetInfo.Accuracy, "Resolution");
        }
    }
}
