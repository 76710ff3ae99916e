using Selbera.ACal.Dto.Reports;

namespace Selbera.ACal.Dto.References.Properties
{
    /// <summary>
    /// 标准器类型
    /// </summary>
    public enum StandardInstrumentPropertyType
    {
        /// <summary>
        /// 气压仪表
        /// </summary>
        PressureController = 1,

        /// <summary>
        /// 扭摆式压力计
        /// </summary>
        PressureGauge_Text = 2,
        /// <summary>
        /// 掷砣式压力计
        /// </summary>
        PressureGauge_Object = 3,
        /// <summary>
        /// 压力源
        /// </summary>
        PressureSource = 4,
        /// <summary>
        /// RFI
        /// </summary>
        InstrumentRecognizer = 5,


        /// <summary>
        /// 气压表检定箱
        /// </summary>
        AneroidBarometerCalBox = 6,
        /// <summary>
        /// 数字多用表
        /// </summary>
        Multimeter = 32,
        /// <summary>
        /// 多量源
        /// </summary>
        MultiSource = 33,
        /// <summary>
        /// RTD
        /// </summary>
        TemperatureBaseIndicator = 34,

        /// <summary>
        /// 机械槽式温度校验仪
        /// </summary>
        BTCTechnicalIndicator = 16,

        /// <summary>
        /// 电子槽式温度校验仪
        /// </summary>
        STCTechnicalIndicator = 17,

        /// <summary>
        /// SPRT测温仪
        /// </summary>
        SPRTTechnicalIndicator = 18,

        /// <summary>
        /// CDV测温仪
        /// </summary>
        CVDTechnicalIndicator = 19,

        /// <summary>
        /// 露点仪
        /// </summary>
        DewpointMeterTechnicalIndicator = 20,

        /// <summary>
        /// 其他
        /// </summary>
        OtherDevice = 255
    }
}
