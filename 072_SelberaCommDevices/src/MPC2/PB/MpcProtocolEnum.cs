/*
 * Declares the enum numbering used in the protobuf live-data messages. Because these values are
 * sent as numbers, a member's numeric value must match what the device sends, not just its name.
 * Several of these enums parallel enums in the MPC2 namespace but differ in places.
 */
namespace Selbera.Comm.Devices.MPC2.PB
{
    /// <summary>
    /// 控压状态
    /// </summary>
    public enum ControlState
    {
        Unknown = -1,
        Measure = 0,
        Control = 1,
        Vent = 2,
        CtrlModuleChanging = 3,
        SwitchTest = 4,
        SupplyPressureModuleCalibration = 5,
        CtrlValveCalibration = 6,
        Exhaust = 7,
        ManualControl = 8,
        ProcessTest = 9,
        /// <summary>
        /// The ControllerRunningStatus counterpart of this value is 256.
        /// </summary>
        VirtualProcessTest = 10
    }

    /// <summary>
    /// 拓展状态显示类型
    /// </summary>
    public enum ExtendType
    {
        /// <summary>
        /// Numbers 1–17 line up with OperationInfoType, for example IPMH = 10 in both. Unknown is 0
        /// here but -1 there.
        /// </summary>
        Unknown = 0,
        MaxValue = 1,
        MinValue = 2,
        AverageValue = 3,
        ChangeRate = 4,
        PeakToPeak = 5,
        Pin = 6,
        Pctl = 7,
        PistonPosition = 8,
        Int = 9,
        IPMH = 10,
        IPML = 11,
        Ext = 12,
        Baro = 13,
        S1 = 14,
        S2 = 15,
        Accumulator = 16,
        Switch = 17
    }

    /// <summary>
    /// 测量通道类型
    /// </summary>
    public enum MeasureType
    {
        Unknown = 0,
        /// <summary>
        /// The leading underscore is needed because a C# identifier cannot start with a digit.
        /// </summary>
        _22mA = 1,
        _22mA_24V = 2,
        _10V = 3,
        _1V = 4,
        _100mV = 5
    }

    /// <summary>
    /// 质量状态
    /// </summary>
    public enum MesaureState
    {
        /// <summary>
        /// 正常
        /// </summary>
        MEASURE_STATE_NORMAL = 0,

        /// <summary>
        /// 过流
        /// </summary>
        MEASURE_STATE_OVERFLOW = 1,

        /// <summary>
        /// 告警
        /// </summary>
        MEASURE_STATE_ALARM = 2
    }

    /// <summary>
    /// 模块类型
    /// </summary>
    public enum ModuleType
    {
        Unknown = 0,
        /// <summary>
        /// There is no member 1. PMH, PML, ExtA and ATM share the numbers 2, 3, 4 and 6 with
        /// PressureModule's InternalHigh, InternalLow, External and ATM. ExtB = 5 has no
        /// counterpart there.
        /// </summary>
        PMH = 2,
        PML = 3,
        ExtA = 4,
        ExtB = 5,
        ATM = 6
    }

    /// <summary>
    /// 压力类型
    /// </summary>
    public enum PressureType
    {
        PRESSURE_TYPE_GAUGE = 0,
        PRESSURE_TYPE_ABSOLUTE = 1,
        PRESSURE_TYPE_DIFFERENTIAL = 2
    }

    /// <summary>
    /// 1. 无
    /// 2. NPN
    /// 3. PNP
    /// </summary>
    public enum SwitchCategory
    {
        /// <summary>
        /// The numbering starts at 0: Normal = 0, NPN = 1, PNP = 2. These are the same numbers
        /// SwitchType gives Mechanical, NPN and PNP.
        /// </summary>
        Normal = 0,
        NPN,
        PNP
    }

    /// <summary>
    /// 开关状态
    /// </summary>
    public enum SwitchState
    {
        None = 0,
        Open = 1,
        Closed = 2
    }

    /// <summary>
    /// 系统状态
    /// </summary>
    public enum UploadSystemStatus
    {
        Normal = 0,
        Initializing = 1,
        PowerOnSelfTest = 2,
        Diagnosing = 3,
        FrontDoorOpen = 4,
        SwitchAutoTest = 5,
        AutoStep = 6,
        LeakTest = 7,
        ProgramTest = 8,
        Reciprocation = 9
    }
}
