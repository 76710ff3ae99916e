/*
 * Turns an atmospheric pressure sensor calibration task into an AtmosphericPressureSensorInfo.
 * CreateUUTInfoObject builds it with the pressure classification and type, and ConvertProperties
 * fills it from task properties looked up by key name.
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
    [TodoTaskConvert(UUTTypeConstant.P_ATMOSPHERIC_PRESSURE_SENSOR, TaskType.Pressure_AtmosphericPressureSensor)]
    public class AtmosphericPressureSensorDtoConvert : ACalTaskInfoConverter
    {
        public override UUTBaseInfo CreateUUTInfoObject(ACalTaskInfo todoTask)
        {
            var info = new AtmosphericPressureSensorInfo();
            info.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);
            info.UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_ATMOSPHERIC_PRESSURE_SENSOR);
            return info;
        }

        public override void ConvertProperties(UUTBaseInfo uutInfo, ACalTaskInfo task)
        {
            // Expects the object from CreateUUTInfoObject; any other subtype makes the as-cast
            // return null and the next line throw NullReferenceException.
            var assetInfo = uutInfo as AtmosphericPressureSensorInfo;
            assetInfo.Range = TaskPropertyParser.ParsePressureRange(task, "Range");
            // Unlike the barometer and gauge converters, resolution here is a plain number read
            // from the "Resolution" key, not derived from range and accuracy.
            assetInfo.Resolution = TaskPropertyParser.ParseStringToDouble(task, "Resolution");
            assetInfo.Accuracy = TaskPropertyParser.ParsePressureAccuracy(task, "Accuracy");
            assetInfo.OutputSignal = TaskPropertyParser.ParseTransmitterOutputSignal(task, "OutputSignalRange");
            // The transfer function parser takes only the task and no key name.
            assetInfo.TransferFunction = TaskPropertyParser.ParseTransferFunction(task);
        }
    }
}
