/*
 * Turns an SPRT calibration task into an SPRTInfo. CreateUUTInfoObject sets the temperature
 * classification and type, and ConvertProperties reads range, both resolutions, accuracy and the
 * LR and HR types from task properties.
 */
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DataAccess;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.DomainModel.TestConfiguration;
using System;
using BrasaVo.Converter;
using BrasaVo.Converter.Attributes;
using BrasaVo.Common;
using BrasaVo.Converter.TaskPropertyParsers;
using BrasaVo.DataConverter;
using Cal2.Wpf.ModuleBase;
namespace BrasaVo.Converters.TodoTaskInfoConverters.Temperature
{
    [TodoTaskConvert(UUTTypeConstant.T_SPRT, TaskType.Temperarure_SPRT)]
    public class SPRTDtoConverter : ACalTaskInfoConverter
    {
        public override UUTBaseInfo CreateUUTInfoObject(ACalTaskInfo todoTask)
        {
            var info = new SPRTInfo();
            info.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMPERATURE_INSTRUMENTS);
            info.UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.T_SPRT);
            return info;
        }
        public override void ConvertProperties(UUTBaseInfo uutInfo, ACalTaskInfo task)
        {
            // Expects the SPRTInfo built by CreateUUTInfoObject; another subtype yields null and
            // the first assignment throws NullReferenceException.
            var assetInfo = uutInfo as SPRTInfo;
            assetInfo.MeasureRange = TaskPropertyParser.ParseTemperatureRange(task, "Range");
            assetInfo.Resolution = TaskPropertyParser.ParseStringToDouble(task, "TemperatureResolution");
            assetInfo.ElectricalResolution = TaskPropertyParser.ParseStringToDouble(task, "ElectricalResolution");
            // Accuracy reads two keys, "AccuracyType" and "Accuracy", in one parser call.
            assetInfo.Accuracy = TaskPropertyParser.ParseTemperatureAccuracy(task, "AccuracyType", "Accuracy");
            // LR and HR types are each parsed from the task with no key name passed, and they go
            // into separate properties.
            assetInfo.LRType = TaskPropertyParser.ParseSPRTLRType(task);
            assetInfo.HRType = TaskPropertyParser.ParseSPRTHRType(task);
        }
    }
}
