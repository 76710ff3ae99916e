/*
 * Builds and fills the UUT record for a locomotive dial pressure gauge task. CreateUUTInfoObject
 * returns a LocomotivePressureGaugeInfo under the pressure classification. ConvertProperties reads
 * the sensor type, sub-type, range and accuracy, then derives resolution and the stop pin from the
 * stored range.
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
    [TodoTaskConvert((int)TaskType.Pressure_LocomotiveDialPressureGauge, TaskType.Pressure_LocomotiveDialPressureGauge)]
    public class LocomotivePressureGaugeDtoConverter : ACalTaskInfoConverter
    {
        public override UUTBaseInfo CreateUUTInfoObject(ACalTaskInfo todoTask)
        {
            var uutInfo = new LocomotivePressureGaugeInfo
            {
                UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS),
                UUTType = UUTTypeHelper.GetUUTType((int)TaskType.Pressure_LocomotiveDialPressureGauge)
            };
            return uutInfo;
        }

        public override void ConvertProperties(UUTBaseInfo uutInfo, ACalTaskInfo task)
        {
            // The argument must be the LocomotivePressureGaugeInfo from CreateUUTInfoObject.
            // Otherwise the cast gives null and the next line throws.
            var uutinfo = uutInfo as LocomotivePressureGaugeInfo;
            uutinfo.SensorType = TaskPropertyParser.ParsePressureSensorType(task);
            uutinfo.SubUUTType = TaskPropertyParser.ParseLocomotivePressureGaugeType(task);
            uutinfo.Range = TaskPropertyParser.ParsePressureRange(task);
            uutinfo.Accuracy = TaskPropertyParser.ParsePressureAccuracy(task);
            // Reads the Range and Accuracy just stored, so those two lines must stay above this
            // one and above StopPin.
            uutinfo.Resolution = TaskPropertyParser.ParseDialPressureGaugeResolution(task, uutinfo.Range, uutinfo.Accuracy);
            uutinfo.StopPin = TaskPropertyParser.ParseShotpin(task, uutinfo.Range);
        }
    }
}
