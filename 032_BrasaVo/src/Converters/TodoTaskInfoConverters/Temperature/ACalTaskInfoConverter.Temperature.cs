using BrasaVo.Converter.Attributes;
using BrasaVo.Converter.TaskPropertyParsers;
using BrasaVo.DataConverter;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase;
namespace BrasaVo.Converters.TodoTaskInfoConverters.Temperature
{
    /// <summary>
    /// 双金属温度计数据转换类
    /// </summary>
    [TodoTaskConvert(UUTTypeConstant.T_BIMETAL_THERMOMETER, Common.TaskType.Temperarure_BimetalThermometer)]
    public class BimetalThermometerDtoConverter : ACalTaskInfoConverter
    {
        public override UUTBaseInfo CreateUUTInfoObject(Common.ACalTaskInfo todoTask)
        {
            var resultUUTInfo = new BimetalThermometerInfo();
            // Both helper calls take constants only, so the classification and type never depend
            // on the task's content.
            resultUUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMPERATURE_INSTRUMENTS/*温度*/);
            resultUUTInfo.UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.T_BIMETAL_THERMOMETER/*双金属温度计*/);
            return resultUUTInfo;
        }
        /// <summary>
        /// Fills only the three fields that every converter here sets: measure range, temperature
        /// resolution and accuracy.
        /// </summary>
        public override void ConvertProperties(UUTBaseInfo uutInfo, Common.ACalTaskInfo task)
        {
            // If the object was not built by this converter's CreateUUTInfoObject, the as-cast
            // yields null and the next assignment throws NullReferenceException.
            var realInfo = uutInfo as BimetalThermometerInfo;

            realInfo.MeasureRange = TaskPropertyParser.ParseTemperatureRange(task, "Range");// 后台 数据处理

            // ParseStringToDouble is called with the task and a key; the same helper fills every
            // double field in these converters.
            realInfo.Resolution = TaskPropertyParser.ParseStringToDouble(task, "TemperatureResolution");

            // Accuracy is assembled in one call from two keys passed together, AccuracyType and
            // Accuracy, rather than from a single property.
            realInfo.Accuracy = TaskPropertyParser.ParseTemperatureAccuracy(task, "AccuracyType", "Accuracy");
        }
    }

    /// <summary>
    /// 普通金属温度计数据转换类
    /// </summary>
    [TodoTaskConvert(UUTTypeConstant.T_CHEAP_METAL_TC, Common.TaskType.Temperature_CheapMetalTC)]
    public class CheapMetalTCDtoConverter : ACalTaskInfoConverter
    {
        /// <summary>
        /// Uses the same classification as the other converters; only the created subclass and the
        /// UUT type constant differ.
        /// </summary>
        public override UUTBaseInfo CreateUUTInfoObject(Common.ACalTaskInfo todoTask)
        {
            var resultUUTInfo = new CheapMetalTCInfo();
            resultUUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMPERATURE_INSTRUMENTS/*温度*/);
            resultUUTInfo.UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.T_CHEAP_METAL_TC/*普通金属温度计*/);
            return resultUUTInfo;
        }
        public override void ConvertProperties(UUTBaseInfo uutInfo, Common.ACalTaskInfo task)
        {
            var realInfo = uutInfo as CheapMetalTCInfo;
            // The sub-type parser takes no key, so which task properties it reads is decided
            // inside TaskPropertyParser.
            realInfo.SubUUTType = TaskPropertyParser.ParseCheapMetalTCSubType(task);
            // CheapMetalTC, NobleMetalTC and NobleMetalSTDS also read TCDiameter and an
            // ElectricalResolution beside the temperature resolution.
            realInfo.TCDiameter = TaskPropertyParser.ParseStringToDouble(task, "TCDiameter");

            realInfo.MeasureRange = TaskPropertyParser.ParseTemperatureRange(task, "Range");// 后台 数据处理

            realInfo.Resolution = TaskPropertyParser.ParseStringToDouble(task, "TemperatureResolution");
            realInfo.ElectricalResolution = TaskPropertyParser.ParseStringToDouble(task, "ElectricalResolution");
            realInfo.Accuracy = TaskPropertyParser.ParseTemperatureAccuracy(task, "AccuracyType", "Accuracy");
        }
    }

    /// <summary>
    /// 数字温度计数据转换类
    /// </summary>
    [TodoTaskConvert(UUTTypeConstant.T_DIGITAL_THERMOMETER, Common.TaskType.Temperarure_DigitalThermometer)]
    public class DigitalThermometerDtoConverter : ACalTaskInfoConverter
    {
        public override UUTBaseInfo CreateUUTInfoObject(Common.ACalTaskInfo todoTask)
        {
            var resultUUTInfo = new DigitalThermometerInfo();
            resultUUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMPERATURE_INSTRUMENTS/*温度*/);
            resultUUTInfo.UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.T_DIGITAL_THERMOMETER/*数字温度计*/);
            return resultUUTInfo;
        }
        /// <summary>
        /// Beyond the shared three fields, this fills output settings: an enable flag, an output
        /// resolution, an output accuracy and an output signal. The output fields are parsed
        /// whether or not the flag is true.
        /// </summary>
        public override void ConvertProperties(UUTBaseInfo uutInfo, Common.ACalTaskInfo task)
        {
            var realInfo = uutInfo as DigitalThermometerInfo;
            realInfo.MeasureRange = TaskPropertyParser.ParseTemperatureRange(task, "Range");// 后台 数据处理

            realInfo.Resolution = TaskPropertyParser.ParseStringToDouble(task, "TemperatureResolution");

            realInfo.Accuracy = TaskPropertyParser.ParseTemperatureAccuracy(task, "AccuracyType", "Accuracy");

            realInfo.IsDigitalThermometerOutputEnable = TaskPropertyParser.ParseStringToBoolean(task, "IsDigitalThermometerOutputEnable");
            realInfo.OutputResolution = TaskPropertyParser.ParseStringToDouble(task, "OutputResolution");
            // Unlike Accuracy, this accuracy never reads a type key: Type is always FullSpan and
            // only Value comes from the DigitalThermometerAccuracy property.
            realInfo.DigitalThermometerAccuracy = new Cal2.DomainModel.Temperatures.TemperatureAccuracy()
            {
                Type = Cal2.DomainModel.Temperatures.TemperatureAccuracyType.FullSpan,
                Value = TaskPropertyParser.ParseStringToDouble(task, "DigitalThermometerAccuracy"),
            };

            // ParseStringToSignal converts the OutputSignal key into the value type that the
            // OutputSignal property holds.
            realInfo.OutputSignal = TaskPropertyParser.ParseStringToSignal(task, "OutputSignal");
        }
    }

    /// <summary>
    /// 玻璃体温度计数据转换类
    /// </summary>
    [TodoTaskConvert(UUTTypeConstant.T_GLASS_BODY_THERMOMETER, Common.TaskType.Temperarure_GlassBodyThermometer)]
    public class GlassBodyThermometerDtoConverter : ACalTaskInfoConverter
    {
        /// <summary>
        /// Builds a ClinicalThermometerInfo for the glass-body UUT type. ConvertProperties casts to
        /// the same class, so changing one requires changing the other.
        /// </summary>
        public override UUTBaseInfo CreateUUTInfoObject(Common.ACalTaskInfo todoTask)
        {
            var resultUUTInfo = new ClinicalThermometerInfo();
            resultUUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMPERATURE_INSTRUMENTS/*温度*/);
            resultUUTInfo.UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.T_GLASS_BODY_THERMOMETER/*玻璃体温度计*/);
            return resultUUTInfo;
        }
        public override void ConvertProperties(UUTBaseInfo uutInfo, Common.ACalTaskInfo task)
        {
            var realInfo = uutInfo as ClinicalThermometerInfo;
            realInfo.MeasureRange = TaskPropertyParser.ParseTemperatureRange(task, "Range");// 后台 数据处理
            // Each sub-type parser belongs to one instrument kind and takes only the task.
            realInfo.SubUUTType = TaskPropertyParser.ParseGlassBodyThermometerSubType(task);
            realInfo.Resolution = TaskPropertyParser.ParseStringToDouble(task, "TemperatureResolution");
            realInfo.Accuracy = TaskPropertyParser.ParseTemperatureAccuracy(task, "AccuracyType", "Accuracy");
        }
    }

    /// <summary>
    /// 玻璃液体温度计数据转换类
    /// </summary>
    [TodoTaskConvert(UUTTypeConstant.T_GLASS_LIQUID_THERMOMETER, Common.TaskType.Temperarure_GlassLiquidThermometer)]
    public class GlassLiquidThermometerDtoConverter : ACalTaskInfoConverter
    {
        public override UUTBaseInfo CreateUUTInfoObject(Common.ACalTaskInfo todoTask)
        {
            var resultUUTInfo = new GlassLiquidThermometerInfo();
            resultUUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMPERATURE_INSTRUMENTS/*温度*/);
            resultUUTInfo.UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.T_GLASS_LIQUID_THERMOMETER/*玻璃液体温度计*/);
            return resultUUTInfo;
        }
        /// <summary>
        /// Adds calibration grade, immersion model and working medium to the shared fields. Grade
        /// and immersion model come from dedicated parsers that take no key.
        /// </summary>
        public override void ConvertProperties(UUTBaseInfo uutInfo, Common.ACalTaskInfo task)
        {
            var realInfo = uutInfo as GlassLiquidThermometerInfo;
            realInfo.MeasureRange = TaskPropertyParser.ParseTemperatureRange(task, "Range");// 后台 数据处理
            realInfo.SubUUTType = TaskPropertyParser.ParseGlassLiquidThermometerSubType(task);
            realInfo.Resolution = TaskPropertyParser.ParseStringToDouble(task, "TemperatureResolution");
            realInfo.Accuracy = TaskPropertyParser.ParseTemperatureAccuracy(task, "AccuracyType", "Accuracy");
            realInfo.Grade = TaskPropertyParser.ParseGlassLiquidThermometerCalibrationGrade(task);
            realInfo.ImmersionModel = TaskPropertyParser.ParseThermometerImmersionModel(task);
            // ParseString keeps the value as text. The key "WorkMeidum" is looked up exactly as
            // spelled, matching the WorkMeidum property it fills.
            realInfo.WorkMeidum = TaskPropertyParser.ParseString(task, "WorkMeidum");
        }
    }

    /// <summary>
    /// 红外温度计数据转换类
    /// </summary>
    [TodoTaskConvert(UUTTypeConstant.T_INFRARED_THERMOMETER, Common.TaskType.Temperarure_InfraredThermometer)]
    public class InfraredThermometerDtoConverter : ACalTaskInfoConverter
    {
        public override UUTBaseInfo CreateUUTInfoObject(Common.ACalTaskInfo todoTask)
        {
            var resultUUTInfo = new InfraredThermometerInfo();
            resultUUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMPERATURE_INSTRUMENTS/*温度*/);
            resultUUTInfo.UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.T_INFRARED_THERMOMETER/*电辐射测温仪（红外温度计）*/);
            return resultUUTInfo;
        }
        /// <summary>
        /// The only extra field is ProbeEmissivity, parsed as a double like the resolutions.
        /// </summary>
        public override void ConvertProperties(UUTBaseInfo uutInfo, Common.ACalTaskInfo task)
        {
            var realInfo = uutInfo as InfraredThermometerInfo;
            realInfo.MeasureRange = TaskPropertyParser.ParseTemperatureRange(task, "Range");// 后台 数据处理

            realInfo.Resolution = TaskPropertyParser.ParseStringToDouble(task, "TemperatureResolution");

            realInfo.Accuracy = TaskPropertyParser.ParseTemperatureAccuracy(task, "AccuracyType", "Accuracy");

            realInfo.ProbeEmissivity = TaskPropertyParser.ParseStringToDouble(task, "ProbeEmissivity");
        }
    }

    /// <summary>
    /// 医用电子体温表数据转换类
    /// </summary>
    [TodoTaskConvert(UUTTypeConstant.T_MEDICAL_ELECTRONIC_THERMOMETER, Common.TaskType.Temperarure_MedicalElectronicThermometer)]
    public class MedicalElectronicThermometerDtoConverter : ACalTaskInfoConverter
    {
        public override UUTBaseInfo CreateUUTInfoObject(Common.ACalTaskInfo todoTask)
        {
            var resultUUTInfo = new MedicalElectronicThermometerInfo();
            resultUUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMPERATURE_INSTRUMENTS/*温度*/);
            resultUUTInfo.UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.T_MEDICAL_ELECTRONIC_THERMOMETER/*医用电子体温表*/);
            return resultUUTInfo;
        }
        /// <summary>
        /// Fills the same three fields as the bimetal converter, with no sub-type and no extra
        /// fields.
        /// </summary>
        public override void ConvertProperties(UUTBaseInfo uutInfo, Common.ACalTaskInfo task)
        {
            var realInfo = uutInfo as MedicalElectronicThermometerInfo;
            realInfo.MeasureRange = TaskPropertyParser.ParseTemperatureRange(task, "Range");// 后台 数据处理

            realInfo.Resolution = TaskPropertyParser.ParseStringToDouble(task, "TemperatureResolution");

            realInfo.Accuracy = TaskPropertyParser.ParseTemperatureAccuracy(task, "AccuracyType", "Accuracy");
        }
    }

    /// <summary>
    /// 贵金属标准温度计数据转换类
    /// </summary>
    [TodoTaskConvert(UUTTypeConstant.T_NOBLE_METAL_STDS, Common.TaskType.Temperature_NobleMetalSTDS)]
    public class NobleMetalSTDSDtoConverter : ACalTaskInfoConverter
    {
        /// <summary>
        /// Creates an STDSTCInfo for the noble-metal STDS UUT type, and ConvertProperties casts
        /// back to that same class.
        /// </summary>
        public override UUTBaseInfo CreateUUTInfoObject(Common.ACalTaskInfo todoTask)
        {
            var resultUUTInfo = new STDSTCInfo();
            resultUUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMPERATURE_INSTRUMENTS/*温度*/);
            resultUUTInfo.UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.T_NOBLE_METAL_STDS/*贵金属标准温度计*/);
            return resultUUTInfo;
        }
        /// <summary>
        /// Fills the same fields as NobleMetalTC, except that no sub-type is parsed.
        /// </summary>
        public override void ConvertProperties(UUTBaseInfo uutInfo, Common.ACalTaskInfo task)
        {
            var realInfo = uutInfo as STDSTCInfo;

            realInfo.TCDiameter = TaskPropertyParser.ParseStringToDouble(task, "TCDiameter");

            realInfo.MeasureRange = TaskPropertyParser.ParseTemperatureRange(task, "Range");// 后台 数据处理

            realInfo.Resolution = TaskPropertyParser.ParseStringToDouble(task, "TemperatureResolution");
            realInfo.ElectricalResolution = TaskPropertyParser.ParseStringToDouble(task, "ElectricalResolution");
            realInfo.Accuracy = TaskPropertyParser.ParseTemperatureAccuracy(task, "AccuracyType", "Accuracy");
        }
    }

    /// <summary>
    /// 贵金属热电偶数据转换类
    /// </summary>
    [TodoTaskConvert(UUTTypeConstant.T_NOBLE_METAL_TC, Common.TaskType.Temperature_NobleMetalTC)]
    public class NobleMetalTCDtoConverter : ACalTaskInfoConverter
    {
        public override UUTBaseInfo CreateUUTInfoObject(Common.ACalTaskInfo todoTask)
        {
            var resultUUTInfo = new NobleMetalTCInfo();
            resultUUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMPERATURE_INSTRUMENTS/*温度*/);
            resultUUTInfo.UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.T_NOBLE_METAL_TC/*贵金属热电偶*/);
            return resultUUTInfo;
        }
        /// <summary>
        /// Fills TCDiameter, range, sub-type, both resolutions and accuracy, which are the same
        /// fields the CheapMetalTC converter sets.
        /// </summary>
        public override void ConvertProperties(UUTBaseInfo uutInfo, Common.ACalTaskInfo task)
        {
            var realInfo = uutInfo as NobleMetalTCInfo;
            realInfo.TCDiameter = TaskPropertyParser.ParseStringToDouble(task, "TCDiameter");

            realInfo.MeasureRange = TaskPropertyParser.ParseTemperatureRange(task, "Range");// 后台 数据处理
            realInfo.SubUUTType = TaskPropertyParser.ParseNobleMetalTCSubType(task);

            realInfo.Resolution = TaskPropertyParser.ParseStringToDouble(task, "TemperatureResolution");
            realInfo.ElectricalResolution = TaskPropertyParser.ParseStringToDouble(task, "ElectricalResolution");
            realInfo.Accuracy = TaskPropertyParser.ParseTemperatureAccuracy(task, "AccuracyType", "Accuracy");
        }
    }

    /// <summary>
    /// 压力式温度计数据转换类
    /// </summary>
    [TodoTaskConvert(UUTTypeConstant.T_PRESSURE_FILLED_THERMOMETER, Common.TaskType.Temperarure_PressureFilledThermometer)]
    public class PressureFilledThermometerDtoConverter : ACalTaskInfoConverter
    {
        public override UUTBaseInfo CreateUUTInfoObject(Common.ACalTaskInfo todoTask)
        {
            var resultUUTInfo = new PressureFilledThermometerInfo();
            resultUUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMPERATURE_INSTRUMENTS/*温度*/);
            // Uses T_PRESSURE_FILLED_THERMOMETER, the same constant as in this class's attribute,
            // so the created object's UUT type and the attribute's ID agree.
            resultUUTInfo.UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.T_PRESSURE_FILLED_THERMOMETER);
            return resultUUTInfo;
        }
        /// <summary>
        /// Fills the shared fields plus a sub-type from ParsePressureFilledThermometerSubType.
        /// </summary>
        public override void ConvertProperties(UUTBaseInfo uutInfo, Common.ACalTaskInfo task)
        {
            var realInfo = uutInfo as PressureFilledThermometerInfo;
            realInfo.MeasureRange = TaskPropertyParser.ParseTemperatureRange(task, "Range");// 后台 数据处理
            realInfo.SubUUTType = TaskPropertyParser.ParsePressureFilledThermometerSubType(task);
            realInfo.Resolution = TaskPropertyParser.ParseStringToDouble(task, "TemperatureResolution");
            realInfo.Accuracy = TaskPropertyParser.ParseTemperatureAccuracy(task, "AccuracyType", "Accuracy");
        }
    }
}
