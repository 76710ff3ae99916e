/*
 * Enumerations for a calibrator's data: instrument and calibration categories, single-key codes
 * and states, measure and source items, RTD and thermocouple sensor types, timeouts and work
 * modes. Several enums start at -1 for an unknown or none value, so the first real member is 0.
 * Where members have no explicit value, the number is set by declaration order, so inserting or
 * reordering members changes the integer of every later member.
 */
namespace Selbera.Comm.Data.DPC
{
    using System;

    public enum ADT22XAsCalCategory
    {
        /// <summary>
        /// Pinning None at -1 keeps Indicator at 0 and FlowInstant at 5.
        /// </summary>
        None = -1,
        Indicator = 0,
        Signal = 1,
        Transmitter = 2,
        Switch = 3,
        FlowTotalizer = 4,
        FlowInstant = 5
    }

    [Serializable]
    public enum BackLightOFFTimeKinds
    {
        UnKnown = -1,
        Never = 0,
        _5Minutes = 1,
        _10Minutes = 2,
        _30Minutes = 3,
        _1Hour = 4
    }

    public enum CJCModeEnum
    {
        /// <summary>
        /// With no explicit values, Int_Ref is 0 and Ext_Ref is 1.
        /// </summary>
        Int_Ref,
        Ext_Ref
    }

    [Serializable]
    public enum CoolEndCompensate
    {
        Auto,
        Fix
    }
    
    [Serializable]
    public enum ElectricalCalItem_Measure
    {
        /// <summary>
        /// Implicit numbering runs from _M_30mA at 0 to _M_Hz at 10, so _M_CoolEnd is 9.
        /// </summary>
        _M_30mA,
        _M_75mV,
        _M_30V,
        _M_400OHMTwoLines,
        _M_400OHMThreeLines,
        _M_400OHMFourLines,
        _M_4000OHMTwoLines,
        _M_4000OHMThreeLines,
        _M_4000OHMFourLines,
        _M_CoolEnd,
        _M_Hz
    }

    [Serializable]
    public enum ElectricalCalItem_Source
    {
        _S_22mA,
        _S_75mV,
        _S_12V,
        _S_400OHM,
        _S_4000OHM,
        _S_Hz,
        _OHM_Symmetry
    }

    public enum HARTProcess
    {
        None = -1,
        PV = 0,
        Percent = 1,
        AO = 2,
        LoopCurrent = 3
    }

    /// <summary>
    /// The high hex digit groups the family (0x0 RTD, 0x1 TC, 0x2 flow, 0x3 loop, 0x4 pressure) and
    /// the low digit picks the kind, e.g. LoopTransmitter 0x32 &gt;&gt; 4 gives group 3.
    /// </summary>
    public enum InstrumentType : int
    {
        RTDIndictaor = 0x00,
        RTDTransmitter = 0x01,
        RTDSwitch = 0x02,

        TCIndictaor = 0x10,
        TCTransmitter = 0x11,
        TCSwitch = 0x12,

        FlowDP = 0x20,
        FlowInstant = 0x21,
        FlowTotalizer = 0x22,
        FlowVortexmeter = 0x23,

        LoopIndicator = 0x30,
        LoopSignal = 0x31,
        LoopTransmitter = 0x32,
        LoopSwitch = 0x33,

        PGauge = 0x40,
        PTransmitter = 0x41,
        PConverter = 0x42,
        PSwitch = 0x43
    }

    /// <summary>
    /// 单键的三种状态:
    ///     UnKnown：未知；
    ///     PRESS：按下；
    ///     DOWN：持续按住；
    /// </summary>
    public enum KeyStates
    {
        UnKnown,
        PRESS,
        DOWN
    }

    /// <summary>
    /// 标准校验仪单键值的操作码，具体操作含义查阅相关资料
    /// </summary>
    [Serializable]
    public enum KeyValues
    {
        /// <summary>
        /// UnKnown at -1 puts NULL at 0, and the rest count up in order, e.g. F1 is 13 and PM is
        /// 31.
        /// </summary>
        UnKnown = -1,
        NULL,
        SETUP,
        SAVE,
        ESC,
        ENTER,
        LEFT,
        RIGHT,
        UP,
        DOWN,
        NEG,
        NUM7,
        NUM4,
        NUM1,
        F1,
        F2,
        F3,
        F4,
        NUM0,
        NUM8,
        NUM5,
        NUM2,
        HART,
        V_HZ,
        R_SW,
        TASK,
        DOT,
        NUM9,
        NUM6,
        NUM3,
        TC_RTD,
        MA,
        PM
    }

    [Serializable]
    public enum MeasureItem
    {
        /// <summary>
        /// Unlike most enums here, the unknown member is 0, so default(MeasureItem) is UnKnown and
        /// RTD is 1.
        /// </summary>
        UnKnown = 0,
        RTD,
        TC,
        PRESSURE,
        HART,
        PULSE,
        SW,
        HZ,
        MA,
        _75MV,
        _30V,
        _2WR4H,
        _3WR4H,
        _4WR4H,
        _2WR4K,
        _3WR4K,
        _4WR4K
    }

    [Serializable]
    public enum OhmRanges
    {
        Range400 = 0,     //400欧姆档
        Range4000 = 1     //4000欧姆档
    }

    [Serializable]
    public enum PowerOFFTimeKinds
    {
        UnKnown = -1,
        Never = 0,
        _30Minutes = 1,
        _1Hour = 2,
        _2Hour = 3
    }

    [Serializable]
    public enum PulseStatus
    {
        UnKnown = -1,
        STOP = 0,
        START = 1
    }

    [Serializable]
    public enum RTDSensorTypes
    {
        /// <summary>
        /// Implicit values run from Pt100_385 at 0 to Ni1000 at 12.
        /// </summary>
        Pt100_385,
        Pt100_3916,
        Pt100_3926,
        Pt10_385,
        Pt200_385,
        Pt500_385,
        Pt1000_385,
        Cu100_428,
        Cu50_428,
        Cu10_427,
        Ni100_618,
        Ni120_672,
        Ni1000
    }

    [Serializable]
    public enum SourceItem
    {
        /// <summary>
        /// As in MeasureItem, UnKnown is 0, so an unset SourceItem reads as UnKnown and R4K is 11.
        /// </summary>
        UnKnown = 0,
        RTD,
        TC,
        PRESSURE,
        PULSE,
        HZ,
        MA,
        MA24V,
        _75MV,
        _12V,
        R4H,
        R4K
    }

    public enum SwitchState
    {
        None = -1,
        Closed = 0,
        /// <summary>
        /// Open takes the next value after Closed, which is 1.
        /// </summary>
        Open
    }

    public enum SwitchTripType
    {
        None = -1,
        High = 0,
        Low
    }

    [Serializable]
    public enum TCSensorTypes
    {
        S,
        R,
        B,
        K,
        N,
        E,
        J,
        T,
        C,
        D,
        G,
        L,
        U
    }

    public enum TaskCalPointMode
    {
        None = -1,
        Symmetric,
        Dissymmetric
    }

    /// <summary>
    /// TRUE    打开状态
    /// FALSE   关闭状态
    /// </summary>
    [Serializable]
    public enum TaskState
    {
        /// <summary>
        /// TRUE is 0 and FALSE is 1, the reverse of the usual boolean-to-integer mapping.
        /// </summary>
        TRUE,
        FALSE
    }

    public enum TransferFunction
    {
        None = -1,
        Linear,
        SquareRoot
    }

    [Serializable]
    public enum WorkStatus
    {
        UnKnown = -1,
        Common,
        Pulse,
        Ramp,
        Step,
        Calibration,
        Task,
        Transmitter
    }
}
