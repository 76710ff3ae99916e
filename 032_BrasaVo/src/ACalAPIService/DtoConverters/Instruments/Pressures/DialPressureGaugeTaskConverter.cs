/*
 * Converts a dial pressure gauge task into a DialPressureGaugeInfo. CreateUUTInfoObject builds the
 * object and tags it with the pressure-instruments classification and the dial gauge type, and
 * ConvertProperties fills the gauge-specific fields after the base converter has copied the common
 * ones.
 */
using BrasaVo.Common;
using BrasaVo.Converter.Attributes;
using BrasaVo.Converter.TaskPropertyParsers;
using BrasaVo.DataConverter;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase;

namespace ACalAPIService.DtoConverters.Instruments.Pressures {
    /// <summary>
    /// CreateTaskConverter finds this class through this attribute when the task's type id matches.
    /// </summary>
    [TodoTaskConvert (UUTTypeConstant.P_DIAL_PRESSURE_GAUGE, TaskType.Pressure_DialPressureGauge)]
    public class DialPressureGaugeTaskConverter : ACalTaskInfoConverter {
        public override UUTBaseInfo CreateUUTInfoObject (ACalTaskInfo todoTask) {
            var uutInfo = new DialPressureGaugeInfo ();
            uutInfo.UUTClassification = UUTTypeHelper.GetUUTClassification (UUTClassificationConstant.PRESSURE_INSTRUMENTS);
            uutInfo.UUTType = UUTTypeHelper.GetUUTType (UUTTypeConstant.P_DIAL_PRESSURE_GAUGE);
            return uutInfo;
        }
        public override void ConvertProperties (UUTBaseInfo uutInfo, ACalTaskInfo task) {
            // The cast expects the object made by CreateUUTInfoObject, which ConvertTask passes
            // straight in.
            var ins = uutInfo as DialPressureGaugeInfo;
            ins.SensorType = TaskPropertyParser.ParsePressureSensorType (task);
            ins.Range = TaskPropertyParser.ParsePressureRange (task ,  "Range" );
            ins.Accuracy = TaskPropertyParser.ParsePressureAccuracy (task ,  "Accuracy" );
            // Range and Accuracy are parsed first because the resolution parse takes both, and the
            // stop pin parse below takes Range.
            ins.Resolution = TaskPropertyParser.ParseDialPressureGaugeResolution (task ,  ins.Range ,  ins.Accuracy ,  "Resolution" );
            ins.StopPin = TaskPropertyParser.ParseShotpin (task ,  ins.Range ,  "Shotpin");
        }
    }
}
