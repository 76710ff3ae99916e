using System.Linq.Expressions;

namespace Cal2.MetrologyBase
{
    /// <summary>
    /// 测试电信类型
    /// </summary>
    public enum ElectricSignalType
    {
        /// <summary>
        /// 空
        /// </summary>
        None = -1,
        /// <summary>
        /// 电流
        /// </summary>
        MA = 0,
        /// <summary>
        /// 电压
        /// </summary>
        V = 1,
        /// <summary>
        /// 开关
        /// </summary>
        SW = 2,
    }

    /// <summary>
    /// 转速档位
    /// </summary>
    public enum SlewRateMode
    {
        /// <summary>
        /// Numbered from 1, so a zero value is no defined level.
        /// </summary>
        High = 1,
        Middle = 2,
        Low = 3,
        Max = 4,
        Min = 5,
        Slow = 6,
        Normal = 7,
        Fast = 8,
        SetMax = 9,
        SlowRate = 10,
        FastRate = 11,
        MaxRate = 12,
        FastReaction = 13,
        SlowReaction = 14,
        MaxSlewRate = 15,
        MinSlewRate = 16,
        Upper = 17,
        Lower = 18,
        Default = 19,
        AsController = 20,
        LowSpeedControl = 21,
        /// <summary>Same as <see cref="High"/>.</summary>
        HIGH = High,
        /// <summary>Same as <see cref="Middle"/>.</summary>
        MEDIUM = Middle,
        /// <summary>Same as <see cref="Low"/>.</summary>
        LOW = Low,
        /// <summary>Same as <see cref="Middle"/>.</summary>
        Medium = Middle,
        /// <summary>Same as <see cref="Middle"/>.</summary>
        MiddleSlewRate = Middle,
    }

     
    /// <summary>
    /// 标识转速还是转加速度。
    /// </summary>
    public enum SlewRateType
    {
        /// <summary>
        /// Zero means the slew rate kind is unset.
        /// </summary>
        None=0,
        /// <summary>
        /// 转速值
        /// </summary>
        Value=1,
        /// <summary>
        /// 转速档位
        /// </summary>
        Level=2,
        SpecifiedSlewRate = 3,
        Percent = 4,
        Pressure = 5,
        Partial = 6,
        Max = 7,
        Actual = 8,
        Controllable = 9,
        HAVE_SLEWRATE_VALUE_AND_RANGE = 10,
        Hidden = 11,
        Automatic = 12,
        OnlyNumber = 13,
        PressureOutput = 14,
        PhysicalValueMode = 15,
        FixedRate = 16,
        DiffSetpointByPressure = 17,
    }

    /// <summary>
    ///手动升压的导航提示信息
    /// </summary>
    public enum InchingInfo
    {
        /// <summary>
        /// 不能点动手动升压任务
        /// </summary>
        CannotInching = 1014,
        /// <summary>
        /// 超点动手动升压任务压力
        /// </summary>
        OverrunMaxPressure = 1020,
        /// <summary>
        /// 显示点动下限电压值点动手动升压任务压力
        /// </summary>
        OverrunMinPressure = 1021,
        /// <summary>
        /// 超点动手动升压任务上限压力
        /// </summary>
        PistonAtMaxPressure = 1022,
        /// <summary>
        /// 超点动手动升压任务下限压力
        /// </summary>
        PistonAtMinPressure = 1023,
        /// <summary>
        /// 其他异常情况请联系厂家服务人员
        /// </summary>
        Err = 1024,
        /// <summary>
        /// 无提示(用于"点动"完成时)
        /// </summary>
        None =1025,
        /// <summary>Same as <see cref="CannotInching"/>.</summary>
        CANNOT_INCHING = CannotInching,
        /// <summary>Same as <see cref="OverrunMaxPressure"/>.</summary>
        BIG_PISTON_OVERRUN_UPPER = OverrunMaxPressure,
        /// <summary>Same as <see cref="OverrunMinPressure"/>.</summary>
        BIG_PISTON_OVERRUN_LOWER = OverrunMinPressure,
        /// <summary>Same as <see cref="PistonAtMaxPressure"/>.</summary>
        SMALL_PISTON_OVERRUN_UPPER = PistonAtMaxPressure,
        /// <summary>Same as <see cref="PistonAtMinPressure"/>.</summary>
        SMALL_PISTON_OVERRUN_LOWER = PistonAtMinPressure,
        /// <summary>Same as <see cref="Err"/>.</summary>
        INCHING_ERROR = Err,
        /// <summary>Same as <see cref="None"/>.</summary>
        PISTON_INVALID = None,
    }



    /// <summary>
    /// 测量类型
    /// </summary>
    public enum MeasureTypeUnit
    {
        /// <summary>
        /// Unit of the measured electrical signal; zero is unset.
        /// </summary>
        None = 0,
        A = 1,
        mA = 2,
        V = 3,
        mV = 4,

    }

    /// <summary>
    /// Default is zero, the unset mode.
    /// </summary>
    public enum ImageTransferMode
    {
        /// <summary>
        /// 默认-未设置
        /// </summary>
        Default,
        /// <summary>
        /// 保存模式
        /// </summary>
        SaveMode,
        TransferImageData = 2,
       
    }

 

  
    
   
}
