/*
 * Builds and fills the UUT record for a precision dial pressure gauge task. CreateUUTInfoObject
 * returns a PrecisionPressureGaugeInfo under the pressure classification. ConvertProperties reads
 * the sub-type, sensor type, range and accuracy, then computes resolution and the stop pin from
 * the values it has just stored.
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
    [TodoTaskConvert((int)TaskType.Pressure_PreciseDialPressureGauge, TaskType.Pressure_PreciseDialPressureGauge)]
    public class PrecisionPressureGaugeDtoConverter : ACalTaskInfoConverter
    {
        public override UUTBaseInfo CreateUUTInfoObject(ACalTaskInfo todoTask)
        {
            var uutInfo = new PrecisionPressureGaugeInfo()
            {
                UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS),
                UUTType = UUTTypeHelper.GetUUTType((int)TaskType.Pressure_PreciseDialPressureGauge)
            };
            return uutInfo;
        }

        public override void ConvertProperties(UUTBaseInfo uutInfo, ACalTaskInfo task)
        {
            var uutinfo = uutInfo as PrecisionPressureGaugeInfo;
            uutinfo.SubUUTType = TaskPropertyParser.ParsePrecisionPressureGaugeType(task);
            uutinfo.SensorType = TaskPropertyParser.ParsePressureSensorType(task);
            uutinfo.Range = TaskPropertyParser.ParsePressureRange(task);
            uutinfo.Accuracy = TaskPropertyParser.ParsePressureAccuracy(task);
            // Depends on the Range and Accuracy assigned above. Reordering would pass the parser
            // unset values.
            uutinfo.Resolution = TaskPropertyParser.ParseDialPressureGaugeResolution(task, uutinfo.Range, uutinfo.Accuracy);
            // Depends on Range as well, so it stays after that assignment.
            uutinfo.StopPin = TaskPropertyParser.ParseShotpin(task, uutinfo.Range);
        }
    }
}
