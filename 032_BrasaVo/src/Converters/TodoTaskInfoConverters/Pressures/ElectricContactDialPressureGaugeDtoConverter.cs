/*
 * Builds and fills the UUT record for an electric-contact dial pressure gauge task.
 * CreateUUTInfoObject returns an ElectricContactPressureGaugeInfo under the pressure
 * classification. ConvertProperties fills it through a chain of TaskPropertyParser calls, and
 * their order matters because later calls take values that earlier calls stored.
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
    [TodoTaskConvert((int)TaskType.Pressure_ElectricContactDialPressureGauge, TaskType.Pressure_ElectricContactDialPressureGauge)]
    public class ElectricContactDialPressureGaugeDtoConverter : ACalTaskInfoConverter
    {
        public override UUTBaseInfo CreateUUTInfoObject(ACalTaskInfo todoTask)
        {
            var uutInfo = new ElectricContactPressureGaugeInfo
            {
                UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS),
                UUTType = UUTTypeHelper.GetUUTType((int)TaskType.Pressure_ElectricContactDialPressureGauge)
            };
            return uutInfo;
        }

        public override void ConvertProperties(UUTBaseInfo uutInfo, ACalTaskInfo task)
        {
            // Any argument that is not an ElectricContactPressureGaugeInfo yields null here, and
            // the next assignment throws.
            var uutinfo = uutInfo as ElectricContactPressureGaugeInfo;
            uutinfo.InstrumentType = TaskPropertyParser.ParseElectricContactPressureGaugeType(task);
            uutinfo.ElectricContactAdjustType = TaskPropertyParser.ParseElectricContactPressureGaugeAdjustType(task);
            uutinfo.SensorType = TaskPropertyParser.ParsePressureSensorType(task);
            uutinfo.Range = TaskPropertyParser.ParsePressureRange(task);
            uutinfo.Accuracy = TaskPropertyParser.ParsePressureAccuracy(task);
            // Range and Accuracy are passed in, so both must already be assigned above. Moving
            // this line earlier would hand the parser unset values.
            uutinfo.Resolution = TaskPropertyParser.ParseDialPressureGaugeResolution(task, uutinfo.Range, uutinfo.Accuracy);
            // Also reads the stored Range, so it must stay after the Range assignment.
            uutinfo.StopPin = TaskPropertyParser.ParseShotpin(task, uutinfo.Range);
        }
    }
}
