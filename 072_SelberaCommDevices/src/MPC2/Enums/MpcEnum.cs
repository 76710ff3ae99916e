using System;
using System.ComponentModel;

namespace Selbera.Comm.Devices.MPC2.Enums
{

    /// <summary>
    /// 电磁开关的状态
    /// </summary>
    [Serializable]
    public enum StartStopState
    {
        /// <summary>
        /// 未知
        /// </summary>
        [Description("未知")]
        UnKnown = -1,

        /// <summary>
        /// 关闭
        /// </summary>
        [Description("关闭")]
        Close,

        /// <summary>
        /// 开启
        /// </summary>
        [Description("开启")]
        Open
    }

    /// <summary>
    /// TestFail is 1 and TestPass is 2, so the declaration order does not match the numeric order.
    /// </summary>
    public enum ProgramFunctionCheckResult
    {
        /// <summary>
        /// 未测试
        /// </summary>
        NoTest = 0,

        /// <summary>
        /// 通过
        /// </summary>
        TestPass = 2,

        /// <summary>
        /// 失败
        /// </summary>
        TestFail = 1,

        /// <summary>
        /// 未知
        /// </summary>
        Unknow = 3,
    }

    /// <summary>
    /// 程序检测类型
    /// </summary>
    public enum ProgramFunction
    {
        Main = 0,

        BadPixel = 1,

        Touch = 2,

        Speaker = 3,

        Brightness = 4
    }

    /// <summary>
    /// 设备的压力控制模式
    /// </summary>
    [Serializable]
    public enum DevicePressureControlMode
    {
        /// <summary>
        /// 未知
        /// </summary>
        UnKnown = -1,

        /// <summary>
        /// VENT is 0 here, while PressureControlState uses 1 for Vent, so the two do not map by
        /// value.
        /// </summary>
        VENT = 0,

        MEASURE = 1,

        CONTROL = 2,

        EXHAUST = 3
    }

    /// <summary>
    /// IO接口
    /// </summary>
    [Serializable]
    public enum IOInterface
    {
        /// <summary>
        /// 未知
        /// </summary>
        UnKnown = -1,

        /// <summary>
        /// 控压接口
        /// </summary>
        Vent,

        /// <summary>
        /// DRV1开关
        /// </summary>
        DRV1,

        /// <summary>
        /// DRV2开关
        /// </summary>
        DRV2,

        /// <summary>
        /// DO1开关
        /// </summary>
        DO1,

        /// <summary>
        /// DO2开关
        /// </summary>
        DO2,

        /// <summary>
        /// DO3开关
        /// </summary>
        DO3,
    }

    /// <summary>
    /// 设备IO接口工作状态
    /// </summary>
    public enum IOInterfaceState
    {
        /// <summary>
        /// 工作状态，快速检测时只需要这个状态即可
        /// </summary>
        Work = 1,

        /// <summary>
        /// 继保状态 = 继保状态+工作状态，电气测试要求此项
        /// </summary>
        Thermal_Work = 2,

        /// <summary>
        /// 测试状态，开关测试要求此项
        /// </summary>
        Check_Thermal_Work = 3,
    }

    /// <summary>
    /// Values 101-106 and 200 match the numbers used in ControllerProcessTestType.
    /// </summary>
    public enum CheckType
    {
        Low = 101,
        Height = 102,
        Bump = 103,
        Machinery = 104,
        Accumulator = 105,
        Ruler = 106,
        BumpSelf = 200,
    }

    public enum CheckDo
    {
        /// <summary>
        /// 直接退出
        /// </summary>
        Quit = 0,

        /// <summary>
        /// 开继
        /// </summary>
        Open,

        /// <summary>
        /// 开始测试
        /// </summary>
        Start,

        /// <summary>
        /// 报告信息
        /// </summary>
        Info,

        /// <summary>
        /// 报告错误
        /// </summary>
        Error,
    }
}
