namespace Selbera.Comm.Data.ConST976
{
    #region 校验方式
    /// <summary>
    /// 电流信号源类型
    /// </summary>
    public enum SourceCalibrationType
    {
        /// <summary>
        /// 电流信号源
        /// </summary>
        SOURCE_TYPE_mA = 0,

        /// <summary>
        /// 电压信号源类型
        /// </summary>
        SOURCE_TYPE_V = 1
    }

    /// <summary>
    /// 测量校验类型
    /// </summary>
    public enum MeasureCalibrationType
    {
        /// <summary>
        /// 最大30mA
        /// </summary>
        MEASURE_TYPE_30mA = 0,

        /// <summary>
        /// 最大300mV
        /// </summary>
        MEASURE_TYPE_300mV = 1,

        /// <summary>
        /// 最大2V
        /// </summary>
        MEASURE_TYPE_2V = 2,

        /// <summary>
        /// 最大12V
        /// </summary>
        MEASURE_TYPE_12V = 3,

        /// <summary>
        /// 最大40V
        /// </summary>
        MEASURE_TYPE_40V = 4,

        /// <summary>
        /// 频率
        /// </summary>
        MEASURE_TYPE_HZ = 5,

        /// <summary>
        /// 电流测量
        /// </summary>
        MEASURE_FmA_30mA = 0x10
    }

    /// <summary>
    /// 标志
    /// </summary>
    public enum Flag
    {
        /// <summary>
        /// 默认设置
        /// </summary>
        Default = 0x00,

        /// <summary>
        /// 工厂设置
        /// </summary>
        Factory = 0x01,

        /// <summary>
        ///  用户设置
        /// </summary>
        User = 0x10

    }
    #endregion

    #region P05零位漂移相关 JSON
    /// <summary>
    /// 零位漂移数据
    /// </summary>
    public enum ZeroType
    {
        /// <summary>
        /// 开启零点漂移
        /// </summary>
        Enable = 1,

        /// <summary>
        /// 关闭零点漂移
        /// </summary>
        Disabled = 0
    }

    /// <summary>
    /// 工程单位
    /// </summary>
    public enum CalUnit
    {
        /// <summary>
        /// mA
        /// </summary>
        mA = 1211,

        /// <summary>
        /// mV
        /// </summary>
        mV = 1243,

        /// <summary>
        /// V
        /// </summary>
        V = 1240,

        /// <summary>
        /// Hz
        /// </summary>
        Hz = 1077
    }
    #endregion

    #region 块配置
    /// <summary>
    /// 校准模式
    /// </summary>
    public enum CalibrationMode
    {
        /// <summary>
        /// 未知
        /// </summary>
        Unknow = 0x00,

        /// <summary>
        /// 测量
        /// </summary>
        Measure = 0x01,

        /// <summary>
        /// 供电
        /// </summary>
        Supply = 0x02
    }

    /// <summary>
    /// 被测件类型
    /// </summary>
    public enum DutType
    {
        /// <summary>
        /// 其他
        /// </summary>
        Else = 0,

        /// <summary>
        /// 恒流供电的传压芯
        /// </summary>
        ConstantCurrentPressureSensorCore = 1,

        /// <summary>
        /// 恒压供电的传压芯
        /// </summary>
        ConstantVoltagePressureSensorCore = 2,

        /// <summary>
        /// 毫伏伏
        /// </summary>
        MVVPressureTransmitter = 3,

        /// <summary>
        /// 电流
        /// </summary>
        CurrentPressureTransmitter = 4,

        /// <summary>
        /// 电压
        /// </summary>
        VoltagePressureTransmitter = 5,

        /// <summary>
        /// 频率
        /// </summary>
        FrequencyPressureTransmitter = 6,

        /// <summary>
        /// 开关
        /// </summary>
        Switch = 7,
    }
    #endregion

}
