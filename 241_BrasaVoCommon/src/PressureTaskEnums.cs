namespace BrasaVo.Common
{
    /// <summary>
    /// 弹簧压力表 - 检定方式
    /// </summary>
    public enum ElectricContactAdjustType
    {
        /// <summary>
        /// Zero means no adjustment is chosen.
        /// </summary>
        None = 0,
        /// <summary>
        /// 二对点调整
        /// </summary>
        TwoAdjustment = 1,
        /// <summary>
        /// 三对点调整
        /// </summary>
        ThreeAdjustment = 2
    }

    /// <summary>
    /// 弹簧压力表 - 电接点类型
    /// </summary>
    public enum ElectricContactType
    {
        /// <summary>
        /// Zero means no contact type is chosen.
        /// </summary>
        None = 0,
        /// <summary>
        /// 直动式
        /// </summary>
        DirectOperated = 1,
        /// <summary>
        /// 优化磁式
        /// </summary>
        OptimizedMagnetism = 2,
    }

    /// <summary>
    /// 机车压力计附加检验类型
    /// </summary>
    public enum LocomotiveType
    {
        /// <summary>
        /// Zero means no extra inspection.
        /// </summary>
        None = 0, 
        /// <summary>
        /// 煤水
        /// </summary>
        General = 1,
        /// <summary>
        /// 双针
        /// </summary>
        Doublepipe = 2,
    }

    /// <summary>
    /// 精密级压力表 - 准确度等级
    /// </summary>
    public enum PrecisionPressureGaugeType
    {
        /// <summary>
        /// Zero means no grade is chosen. The other member names do not match the grades in their
        /// comments.
        /// </summary>
        None=0,
        /// <summary>
        /// 0.25
        /// </summary>
        General = 1,
        /// <summary>
        /// 0.4
        /// </summary>
        ThreePercentage = 2
    }

    /// <summary>
    /// 压力传感器 - 压力传感器类型
    /// </summary>
    public enum PressureSensorSubType
    {
        /// <summary>
        /// 通用
        /// </summary>
        General = 0,
        /// <summary>
        /// 低阻抗压电
        /// </summary>
        LowImpedancePiezo = 1,
    }

    /// <summary>
    /// 压力传感器 - 线性类型
    /// </summary>
    public enum PressureSensorLinearType
    {
        /// <summary>
        /// 线性
        /// </summary>
        Linear = 0,
        /// <summary>
        /// 定点非线性
        /// </summary>
        FixedPointNonlinear = 1,
        /// <summary>
        /// 非定点非线性
        /// </summary>
        NonFixedPointNonlinear = 2,
    }

    /// <summary>
    /// 压力传感器 - 工作曲线
    /// </summary>
    public enum PressureSensorWorkLine
    {
        /// <summary>
        /// 端点平移线
        /// </summary>
        EndpointTranslationLine = 0,
        /// <summary>
        /// 最小二乘线性
        /// </summary>
        LeastSquareLine = 1,
    }

    /// <summary>
    /// 压力开关 调定类型
    /// </summary>
    public enum PressureSwitchRegulateType
    {
        /// <summary>
        /// Zero means the regulate state is unknown.
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// 已经调定
        /// </summary>
        Regulate = 1,
        /// <summary>
        /// 未调定
        /// </summary>
        UnRegulate = 2,
    }

    /// <summary>
    /// 切换误差计算方式
    /// </summary>
    public enum TransferFunction : byte
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,
        /// <summary>
        /// 线性
        /// </summary>
        Linear = 1,
        /// <summary>
        /// 幂升
        /// </summary>
        Square = 2,
        /// <summary>
        /// 开方
        /// </summary>
        SquareRoot = 3,
    }

    /// <summary>
    /// 变送器类型
    /// </summary>
    public enum TransmitterType
    {
        /// <summary>
        /// Zero means no transmitter type is chosen. General stands for an analog signal.
        /// </summary>
        None = 0,
        /// <summary>
        /// 模拟信号
        /// </summary>
        General = 1,
        /// <summary>
        /// HART
        /// </summary>
        HART = 2,
        /// <summary>
        ///  Profibus
        /// </summary>
        Profibus = 3,
        /// <summary>
        /// FF
        /// </summary>
        FF = 4,
    }

    /// <summary>
    /// 血压计类型
    /// </summary>
    public enum SphygmomanometerSubType
    {
         /// <summary>
         /// Numeric values are stored or sent, so reordering members changes their meaning.
         /// </summary>
         Meter = 0,
         Gauge = 1,
    }

    /// <summary>
    /// Subtypes of the aneroid barometer. The values are fixed codes.
    /// </summary>
    public enum AneroidBarometerSubType
    {
        General = 0,
        Precise = 1,
        Highland = 2,
        Diary = 3,
        Weekly = 4,
    }

}
