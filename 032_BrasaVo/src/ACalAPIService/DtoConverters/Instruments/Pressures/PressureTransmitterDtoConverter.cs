/*
 * Converts a pressure transmitter task into a PressureTransmitterInfo. CreateUUTInfoObject builds
 * the object with the pressure-instruments classification and the transmitter type, and
 * ConvertProperties then fills the transmitter fields after the base converter has copied the
 * common ones.
 */
using BrasaVo.Common;
using BrasaVo.Converter.Attributes;
using BrasaVo.Converter.TaskPropertyParsers;
using BrasaVo.DataConverter;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase;

namespace BrasaVo.Converters.TodoTaskInfoConverters.Pressures {
    /// <summary>
    /// CreateTaskConverter finds this class through this attribute when the task's type id matches.
    /// </summary>
    [TodoTaskConvert (UUTTypeConstant.P_TRANSMITTER, TaskType.Pressure_PressureTransmitter)]
    public class PressureTransmitterDtoConverter : ACalTaskInfoConverter {
        public override UUTBaseInfo CreateUUTInfoObject (ACalTaskInfo todoTask) {
            var uutInfo = new PressureTransmitterInfo ();
            uutInfo.UUTClassification = UUTTypeHelper.GetUUTClassification (UUTClassificationConstant.PRESSURE_INSTRUMENTS);
            uutInfo.UUTType = UUTTypeHelper.GetUUTType (UUTTypeConstant.P_TRANSMITTER);
            return uutInfo;
        }
        public override void ConvertProperties (UUTBaseInfo uutInfo, ACalTaskInfo task) {
            var ins = uutInfo as PressureTransmitterInfo;
            ins.SubUUTType = TaskPropertyParser.ParsePressureTransmitterType (task);
            ins.SensorType = TaskPropertyParser.ParsePressureSensorType (task);
            ins.Range = TaskPropertyParser.ParsePressureRange (task ,  "Range" );
            ins.Accuracy = TaskPropertyParser.ParsePressureAccuracy (task ,  "Accuracy" );
            ins.OutputSignal = TaskPropertyParser.ParseTransmitterOutputSignal (task ,  "OutputSignalRange" );
            // Resolution takes the range, output signal and accuracy parsed just above, so those
            // three must be set before this call.
            ins.Resolution = TaskPropertyParser.ParsePressureTransmitterResolution (task ,  ins.Range ,  ins.OutputSignal ,  ins.Accuracy ,  "Resolution" );
            ins.TransferFunction = TaskPropertyParser.ParseTransferFunction (task);
            // The HART process item is not read from the task but is always set to LOOP.
            ins.HARTProcessItem = HART.LOOP;
        }
    }
}
