/*
 * Builds and fills the UUT record for an I/P converter task. CreateUUTInfoObject returns an
 * IPConvertersInfo under the pressure classification. ConvertProperties reads the sensor type,
 * accuracy, input signal, output signal, resolution and transfer function from the task, in that
 * order.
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
    [TodoTaskConvert((int)TaskType.Pressure_IPConverter, TaskType.Pressure_IPConverter)]
    public class IPConvertersDtoConverter : ACalTaskInfoConverter
    {
        public override UUTBaseInfo CreateUUTInfoObject(ACalTaskInfo todoTask)
        {
            var uutInfo = new IPConvertersInfo
            {
                UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS),
                UUTType = UUTTypeHelper.GetUUTType((int)TaskType.Pressure_IPConverter)
            };

            return uutInfo;
        }

        public override void ConvertProperties(UUTBaseInfo uutInfo, ACalTaskInfo task)
        {
            var uutinfo = uutInfo as IPConvertersInfo;
            uutinfo.SensorType = TaskPropertyParser.ParsePressureSensorType(task);
            uutinfo.Accuracy = TaskPropertyParser.ParsePressureAccuracy(task);
            uutinfo.InputSignal = TaskPropertyParser.ParseIPConvertersInputSignal(task);
            // The output signal is read by the pressure-range parser from the OutputSignal key
            // instead of the default range key, so it holds whatever that parser returns.
            uutinfo.OutputSignal = TaskPropertyParser.ParsePressureRange(task, "OutputSignal");
            // Here resolution is derived from the output signal, not from a Range, together with
            // Accuracy. Both assignments above must come first.
            uutinfo.Resolution = TaskPropertyParser.ParseDialPressureGaugeResolution(task, uutinfo.OutputSignal, uutinfo.Accuracy);
            uutinfo.TransferFunction = TaskPropertyParser.ParseTransferFunction(task);
        }
    }
}
