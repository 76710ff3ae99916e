namespace Selbera.Comm.Devices.MPC2
{
    /// <summary>
    /// 液压控制板的过程测试类型,根据配置文件划分类型
    /// </summary>
    public enum ControllerProcessTestType : byte
    {
        /// <summary>
        /// 压力控制及指示仪表测试
        /// </summary>
        Pressurization_100 = 100,

        /// <summary>
        /// 低压泄漏密封性及空载试验
        /// </summary>
        LowLeakAndEmpty_101 = 101,

        /// <summary>
        /// 高压泄漏密封性及空载试验
        /// </summary>
        HighLeakAndEmpty_102 = 102,

        /// <summary>
        /// 液压泵容积效率
        /// </summary>
        LiquidPumpEfficiency_103 = 103,

        /// <summary>
        /// 液压泵调速测试
        /// </summary>
        LiquidPumpAdjustSpeed_104 = 104,

        /// <summary>
        /// 蓄能器充气压力测试
        /// </summary>
        AccumulatorChargingPressure_105 = 105,

        /// <summary>
        /// 光栅尺测试
        /// </summary>
        GridRulerMeasurement_106 = 106,

        /// <summary>
        /// 增压缸油压10MPa活塞杆位置标定
        /// </summary>
        BoosterCylinder10MPa_111 = 111,

        /// <summary>
        /// 增压缸油压70MPa活塞杆位置标定
        /// </summary>
        BoosterCylinder70MPa_112 = 112,

        /// <summary>
        /// 增压缸无杆侧腔内径标定
        /// </summary>
        BoosterCylinder50mm_113 = 113,

        /// <summary>
        /// 增压缸活塞杆行程测试
        /// </summary>
        BoosterCylinderPistonRunningIn_114 = 114,

        /// <summary>
        /// 增压缸电机转速标定
        /// </summary>
        BoosterCylinderMotorSpeed_115 = 115,

        /// <summary>
        /// 压力调节阀取值标定(计算)
        /// </summary>
        PressureControl_130 = 130,

        /// <summary>
        /// 压力传感器零点标定
        /// </summary>
        SensorZeroPointDetection_150 = 150,

        /// <summary>
        /// 电机阀芯部件测试
        /// </summary>
        ComponentInitialTest_120 = 120,

        /// <summary>
        /// 信号前处理自诊断测试
        /// </summary>
        LiquidSelfDiagnosis_121 = 121,

        /// <summary>
        /// 增压泵测试
        /// </summary>
        PumpTest_200 = 200,

        /// <summary>
        /// 未知的类型
        /// </summary>
        Unknow = 201,
    }

    /// <summary>
    /// 压力模块类型
    /// </summary>
    public enum PressureModule
    {
        /// <summary>
        /// 未知
        /// </summary>
        Unknow = -1,

        /// <summary>
        /// 控制模块
        /// </summary>
        Control = 1,

        /// <summary>
        /// 内高
        /// </summary>
        InternalHigh = 2,

        /// <summary>
        /// 内低
        /// </summary>
        InternalLow = 3,

        /// <summary>
        /// 外部
        /// </summary>
        External = 4,

        /// <summary>
        /// 大气
        /// </summary>
        ATM = 6
    }

    /// <summary>
    /// 设备的型号
    /// </summary>
    public enum DeviceModel
    {
        /// <summary>
        /// P25-A
        /// </summary>
        P25A = 0,

        /// <summary>
        /// P25-B
        /// </summary>
        P25B = 1,

        /// <summary>
        /// P25-C
        /// </summary>
        P25C = 2,

        /// <summary>
        /// P25-D
        /// </summary>
        P25D = 3,

        /// <summary>
        /// P25-E
        /// </summary>
        P25E = 4,

        /// <summary>
        /// P25-F
        /// </summary>
        P25F = 5,

        /// <summary>
        /// P25-G
        /// </summary>
        P25G = 6,

        /// <summary>
        /// P25-H
        /// </summary>
        P25H = 7
    }

    /// <summary>
    /// 气板实时数据类型
    /// </summary>
    public enum GasBoardLiveDataType
    {
        /// <summary>
        /// 正常
        /// </summary>
        Normal = 0,

        /// <summary>
        /// 校准
        /// </summary>
        Calibration = 1,

        /// <summary>
        /// 电压
        /// </summary>
        Voltage = 2,

        /// <summary>
        /// 温度
        /// </summary>
        Temperature = 3,

        /// <summary>
        /// 电流
        /// </summary>
        Current = 4,

        /// <summary>
        /// 控制信息
        /// </summary>
        ControlInformation = 5
    }

    /// <summary>
    /// 液板实时数据类型
    /// </summary>
    public enum LiquidBoardLiveDataType
    {
        /// <summary>
        /// 正常
        /// </summary>
        Normal = 0,

        /// <summary>
        /// 校准
        /// </summary>
        Calibration = 1,

        /// <summary>
        /// 电压
        /// </summary>
        Voltage = 2,

        /// <summary>
        /// 温度
        /// </summary>
        Temperature = 3,

        /// <summary>
        /// 电流
        /// </summary>
        Current = 4,

        /// <summary>
        /// 控制信息
        /// </summary>
        ControlInformation = 5
    }

    /// <summary>
    /// 控制板类型
    /// </summary>
    public enum ControlBoardCategory
    {
        /// <summary>
        /// 未知
        /// </summary>
        Unkown = 0,

        /// <summary>
        /// 液压测试台_高压(气瓶供气)
        /// </summary>
        MPC_HP = 1,

        /// <summary>
        /// 压力控制器_中压
        /// </summary>
        MPC_MP = 2,

        /// <summary>
        /// 液压测试台_高压(电机增压供气)
        /// </summary>
        MPC_DP = 3,

        /// <summary>
        /// 气压精密压力控制器_低压(气体微压源供气)
        /// </summary>
        MPC_LP = 4,

        /// <summary>
        /// 高压测试台
        /// </summary>
        MPC_HPL = 5
    }

    /// <summary>
    /// 开关类型
    /// </summary>
    public enum SwitchingValueType
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,

        /// <summary>
        /// 高开关
        /// </summary>
        High = 1,

        /// <summary>
        /// 低开关
        /// </summary>
        Low = 2
    }

    /// <summary>
    /// 开关类型
    /// </summary>
    public enum SwitchType
    {
        /// <summary>
        /// 未知
        /// </summary>
        UnKnow = -1,

        /// <summary>
        /// 机械开关
        /// </summary>
        Mechanical = 0,

        /// <summary>
        /// NPN开关
        /// </summary>
        NPN = 1,

        /// <summary>
        /// PNP开关
        /// </summary>
        PNP = 2
    }

    /// <summary>
    /// 开关工作模式
    /// </summary>
    public enum SwitchWorkMode
    {
        /// <summary>
        /// 恒定速率
        /// </summary>
        ConstantRate = 0,

        /// <summary>
        /// 变速率
        /// </summary>
        VariableRate = 1,

        /// <summary>
        /// 恒定速率拟合
        /// </summary>
        ConstantRateFitting = 2,

        /// <summary>
        /// 变速率拟合
        /// </summary>
        VariableRateFitting = 3,
    }

    /// <summary>
    /// 开关的工作状态
    /// </summary>
    public enum SwitchWorkState
    {
        /// <summary>
        /// 停止
        /// </summary>
        Stop = 0,

        /// <summary>
        /// 启动
        /// </summary>
        Start = 1,

        /// <summary>
        /// 停止速率衰减
        /// </summary>
        StopRateAttenuation = 2
    }

    /// <summary>
    /// 压力介质
    /// </summary>
    public enum PressureMedium
    {
        /// <summary>
        /// 气体
        /// </summary>
        Gas = 0,

        /// <summary>
        /// 水
        /// </summary>
        Water = 1,

        /// <summary>
        /// 油
        /// </summary>
        Oil = 2
    }

    /// <summary>
    /// 内部压力源状态
    /// </summary>
    public enum PressureSourceState
    {
        /// <summary>
        /// 正常
        /// </summary>
        Enough = 0,

        /// <summary>
        /// 压力源压力不足(<无法产生压力)
        /// </summary>
        Insufficient = 1,

        /// <summary>
        /// 压力源压力过高(>挤压压力模块) 
        /// </summary>
        Overpressure = 2
    }

    /// <summary>
    /// 通用异常状态
    /// </summary>
    public enum CommonAbnormalState
    {
        /// <summary>
        /// 正常
        /// </summary>
        Normal = 0,

        /// <summary>
        /// 通讯异常
        /// </summary>
        CommunicationAbnormal = 1,

        /// <summary>
        /// 过压
        /// </summary>
        Overpressure = 2,

        /// <summary>
        /// 未连接
        /// </summary>
        NotConnected = 3,

        /// <summary>
        /// 异常
        /// </summary>
        Abnormal = 4
    }

    /// <summary>
    /// 容积类型
    /// </summary>
    public enum VesselVolumeType
    {
        /// <summary>
        /// 自适应
        /// </summary>
        Adaption = 0,

        /// <summary>
        /// 手动
        /// </summary>
        Manual = 1,

        /// <summary>
        /// 常规
        /// </summary>
        Normal = 2
    }

    /// <summary>
    /// 选择量程的方式
    /// </summary>
    /// <remarks>
    /// 气板支持自动换量程
    /// 液板为手动换量程
    /// </remarks>
    public enum RangeMode
    {
        /// <summary>
        /// 手动换量程
        /// </summary>
        Manual = 0,

        /// <summary>
        /// 自动换量程
        /// </summary>
        Auto = 1
    }

    /// <summary>
    /// 气板零点控制策略
    /// </summary>
    /// <remarks>
    /// 排气到零点与控压到零点，当控压到设备自己测量的零点时，自己控制偏差有偏的
    /// 原因是设备本身、程序都有误差，之前设备在外界用气板输出的压力切换DUT的校零值不准,
    /// 此时可用控压到零点方式，
    /// 策略一排气到零点，但不完全准确
    /// 策略二控压到零点
    /// </remarks>
    public enum ZeroPointControlStrategy
    {
        /// <summary>
        /// 排气到零点
        /// </summary>
        VentToZero = 0,

        /// <summary>
        /// 控压到零点
        /// </summary>
        ControlToZero = 1
    }

    /// <summary>
    /// 气板控制模式
    /// </summary>
    public enum ControlMode
    {
        /// <summary>
        /// -1 marks that no mode is set; this type is sent as LiveData field 12, and negative enum
        /// values take ten bytes on the wire.
        /// </summary>
        None = -1,

        /// <summary>
        /// 快速
        /// </summary>
        Fast = 0,

        /// <summary>
        /// 标准
        /// </summary>
        Standard = 1,

        /// <summary>
        /// 自定义
        /// </summary>
        Custom = 2
    }

    /// <summary>
    /// 切换开关变化速度
    /// </summary>
    public enum ControlSlewrateMode
    {
        /// <summary>
        /// 无限制
        /// </summary>
        NoLimit = 0,

        /// <summary>
        /// 限制
        /// </summary>
        Limit = 1
    }

    /// <summary>
    /// 气板控制模式
    /// </summary>
    public enum ControlWorkingPattern
    {
        /// <summary>
        /// 快速
        /// </summary>
        Fast = 0,

        /// <summary>
        /// 标准
        /// </summary>
        Standard = 1,

        /// <summary>
        /// 自定义
        /// </summary>
        Custom = 2
    }

    /// <summary>
    /// 扩展信息类型
    /// </summary>
    public enum OperationInfoType
    {
        /// <summary>
        /// Numbers 1-17 line up with ExtendType, which allows a cast between the two types by
        /// value.
        /// </summary>
        Unknow = -1,

        /// <summary>
        /// 最大值
        /// </summary>
        Max = 1,

        /// <summary>
        /// 最小值
        /// </summary>
        Min = 2,

        /// <summary>
        /// 平均值
        /// </summary>
        Avg = 3,

        /// <summary>
        /// 变化率
        /// </summary>
        Rate = 4,

        /// <summary>
        /// P-P
        /// </summary>
        P_P = 5,

        /// <summary>
        /// Pin
        /// </summary>
        Pin = 6,

        /// <summary>
        /// Pctl
        /// </summary>
        Pctl = 7,

        /// <summary>
        /// 活塞位置
        /// </summary>
        Piston = 8,

        /// <summary>
        /// 内部输入端
        /// </summary>
        Int = 9,

        /// <summary>
        /// 内部高压腔
        /// </summary>
        IPMH = 10,

        /// <summary>
        /// 内部低压腔
        /// </summary>
        IPML = 11,

        /// <summary>
        /// 扩展输入端
        /// </summary>
        Ext = 12,

        /// <summary>
        /// 大气源
        /// </summary>
        Baro = 13,

        /// <summary>
        /// S1
        /// </summary>
        S1 = 14,

        /// <summary>
        /// S2
        /// </summary>
        S2 = 15,

        /// <summary>
        /// 蓄能器压力
        /// </summary>
        Ac = 16,

        /// <summary>
        /// 开关阈值
        /// </summary>
        Switch = 17
    }

    /// <summary>
    /// 高度修正类型
    /// </summary>
    public enum AltitudeTipInfoType
    {
        /// <summary>
        /// 未知
        /// </summary>
        Unknow = 0,

        /// <summary>
        /// 高度差
        /// </summary>
        AltitudeDiff = 1,

        /// <summary>
        /// 内压源
        /// </summary>
        InnerPressureSource = 2,

        /// <summary>
        /// 外部压力源
        /// </summary>
        ExternPressureSource = 3
    }

    /// <summary>
    /// 扩展接口的列表
    /// </summary>
    public enum ExtendInterfaceList
    {
        /// <summary>
        /// DO3 has no explicit value and takes 5 from the member before it.
        /// </summary>
        CPS = 0,
        DRV1 = 1,
        DRV2 = 2,
        DO1 = 3,
        DO2 = 4,
        DO3,
    }

    /// <summary>
    /// 扩展接口的功能列表
    /// </summary>
    public enum ExtendInterfaceType
    {
        /// <summary>
        /// Numbered from 1, one higher than ExtendInterfaceList for the same name; converting
        /// between them needs an offset of 1.
        /// </summary>
        CPS = 1,

        DRV1 = 2,

        DRV2 = 3,

        DO1 = 4,

        DO2 = 5,

        DO3 = 6,

        DC24 = 7,

        Switch = 8
    }

    /// <summary>
    /// 扩展接口的控制模式
    /// </summary>
    public enum ExtendInterfaceMode
    {
        /// <summary>
        /// 手动
        /// </summary>
        MANUAL = 0,

        /// <summary>
        /// 跟随CPS
        /// </summary>
        CPS = 1,

        /// <summary>
        /// 跟随Pump
        /// </summary>
        PUMP = 2,

        /// <summary>
        /// Positive
        /// </summary>
        POSITIVE = 3,

        /// <summary>
        /// 遥控
        /// </summary>
        REMOTE = 4,

        /// <summary>
        /// 状态
        /// </summary>
        STATE = 5
    }

    /// <summary>
    /// 系统状态
    /// </summary>
    public enum ControllerRunningStatus
    {
        /// <summary>
        /// 未知
        /// </summary>
        Unkown = -1,

        /// <summary>
        /// 测量
        /// </summary>
        Measure = 0,

        /// <summary>
        /// 控制
        /// </summary>
        Control = 1,

        /// <summary>
        /// 排气
        /// </summary>
        Vent = 2,

        /// <summary>
        /// 控制模块切换中
        /// </summary>
        CtrlModuleChanging = 3,

        /// <summary>
        /// 内部开关检测
        /// </summary>
        SwitchTest = 4,

        /// <summary>
        /// 内部压力模块校准
        /// </summary>
        SupplyPressureModuleCalibration = 5,

        /// <summary>
        /// 内部阀门校准
        /// </summary>
        CtrlValveCalibration = 6,

        /// <summary>
        /// 排除
        /// </summary>
        Exhaust = 7,

        /// <summary>
        /// 手动控压
        /// </summary>
        ManualControl = 8,

        /// <summary>
        /// 过程测试
        /// </summary>
        ProcessTest = 9,

        /// <summary>
        /// 自检测试
        /// </summary>
        VirtualProcessTest = 256
    }

    /// <summary>
    /// 写文件类型
    /// </summary>
    public enum FileWriteType
    {
        /// <summary>
        /// 后面追加
        /// </summary>
        APPend = 0,

        /// <summary>
        /// 覆盖写入
        /// </summary>
        TRUNcate = 1
    }

    /// <summary>
    /// 模块单位
    /// </summary>
    public enum ModuelUnit
    {
        /// <summary>
        /// 未知
        /// </summary>
        Unknow = 0,

        PA = 1,

        KPA = 2,

        MPA = 3,

        MBAR = 4,

        BAR = 5,

        PSI = 6,

        HPA = 9
    }

    /// <summary>
    /// 模块地址
    /// </summary>
    public enum ModuelAddress
    {
        /// <summary>
        /// 未知
        /// </summary>
        Unknow = -1,

        /// <summary>
        /// Module addresses start at 0x81; 0x84 is not used.
        /// </summary>
        InnerHigh = 0x81,

        InnerLow = 0x82,

        External = 0x83,

        ATM = 0x85,

        ATMSensor = 0x86,

        PositiveSourceModule = 0x87,

        NegativeSourceModule = 0x88
    }

    /// <summary>
    /// 控压状态
    /// </summary>
    public enum PressureControlState
    {
        UnKnown = 0,

        Vent = 1,

        Measure = 2,

        Control = 3
    }
}
