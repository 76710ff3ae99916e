/*
 * Declares the value sets used for the MPC pressure controller's modes, states, device models,
 * measurement choices and test steps. Many enums add alias members that repeat an existing value,
 * so two names stand for one number; for example DO3Mode.CPC and DO3_CONTROL both equal MANual's
 * 1. Because aliases share a value, ToString of such a value may give either name. Some enums put
 * UnKnown at -1 so that 0 can be a real state, while others let UnKnown be 0.
 */
namespace Selbera.Comm.Data.MPC
{
    using System;

    /// <summary>
    /// Members are numbered 0, 1 and 2 in order, so Unknow is the default value.
    /// </summary>
    public enum CompanyName
    {
        Unknow,
        ConST,
        Telveria
    }

    public enum DisplayPanel
    {
        /// <summary>
        /// Numbering starts at 1, so default(DisplayPanel), which is 0, names no member.
        /// </summary>
        Controller = 1,
        Calibrator = 2,
        Apps = 3,
        Setup = 4,
        Info = 5,
        TargetPanel = 6,
        CyclePanel = 7,
        Cal_Start = 8,
        /// <summary>
        /// SCREEN_INFO below repeats Info's 5 instead of taking 10.
        /// </summary>
        SCREEN_HOME = 9,
        /// <summary>Same as <see cref="Info"/>.</summary>
        SCREEN_INFO = Info,
    }

    [Serializable]
    public enum DO3Mode
    {
        /// <summary>
        /// Using -1 for UnKnown keeps 0 for AUTO, so an uninitialised DO3Mode reads as AUTO, not
        /// UnKnown.
        /// </summary>
        UnKnown = -1,
        AUTO = 0,
        MANual = 1,
        /// <summary>Same as <see cref="MANual"/>.</summary>
        CPC = MANual,
        /// <summary>Same as <see cref="MANual"/>.</summary>
        DO3_CONTROL = MANual,
        /// <summary>Same as <see cref="UnKnown"/>.</summary>
        DO3_UNINVALID = UnKnown,
    }

    [Serializable]
    public enum DOType
    {
        /// <summary>
        /// Values follow declaration order from 0, so ONDrive is 9. Inserting a member above it
        /// shifts every later number, along with the aliases that copy those numbers.
        /// </summary>
        UnKnown,
        OFF,
        STABle,
        MEASure,
        CONTrol,
        VENT,
        VACuum,
        OVERrange,
        ON,
        ONDrive,
        /// <summary>Same as <see cref="ONDrive"/>.</summary>
        Hold = ONDrive,
        /// <summary>Same as <see cref="ONDrive"/>.</summary>
        DO_DRIVE = ONDrive,
        /// <summary>Same as <see cref="OFF"/>.</summary>
        Normal = OFF,
        /// <summary>Same as <see cref="OFF"/>.</summary>
        DO_OFF = OFF,
    }

    [Serializable]
    public enum MaintainState
    {
        UnKnown = -1,
        /// <summary>
        /// The numbers run against the declaration order: NotAdvanceMaintain is 0 and
        /// AdvanceMaintain is 1.
        /// </summary>
        AdvanceMaintain = 1,
        NotAdvanceMaintain = 0
    }

    [Serializable]
    public enum PASupplyMode
    {
        UnKnown = -1,
        /// <summary>
        /// ParsePASupplyMode maps the instrument's digits "1" and "2" to these members.
        /// </summary>
        PA = 1,
        Normal = 2,
        /// <summary>Same as <see cref="PA"/>.</summary>
        APPARENT = PA,
    }

    [Serializable]
    public enum PressureModuleType
    {
        UnKnown,
        CDP,
        CDPH,
        DPS100,
        CDPR,
        DPSEX
    }

    [Serializable]
    public enum PressureRangeState
    {
        UnKnown = -1,
        /// <summary>
        /// High is 0, so it is also the default value; HPM and LPM below are alias names.
        /// </summary>
        High = 0,
        Low = 1,
        /// <summary>Same as <see cref="High"/>.</summary>
        HPM = High,
        /// <summary>Same as <see cref="Low"/>.</summary>
        LPM = Low,
    }

    [Serializable]
    public enum PressureRateType
    {
        UnKnown,
        Max,
        Custom,
        /// <summary>Same as <see cref="Max"/>.</summary>
        MAX_SPEED = Max,
        /// <summary>Same as <see cref="Max"/>.</summary>
        SETMAX = Max,
    }

    [Serializable]
    public enum PressureStabilityType
    {
        UnKnown = -1,
        Fixed = 0,
        Optimal = 1
    }

    [Serializable]
    public enum PressureSwitchAutoCalibrationMode
    {
        UnKnown = -1,
        /// <summary>
        /// Only 1 is defined besides UnKnown, so 0 names no member and ParseEnumNumber rejects it.
        /// </summary>
        Mode1 = 1,
        /// <summary>Same as <see cref="Mode1"/>.</summary>
        FIXED = Mode1,
    }

    [Serializable]
    public enum PressureSwitchAutoCalibrationState
    {
        UnKnown = -1,
        Stop = 0,
        Start = 1,
        StopNarrow = 2,
        /// <summary>Same as <see cref="Start"/>.</summary>
        START = Start,
        /// <summary>Same as <see cref="Stop"/>.</summary>
        STOP = Stop,
        /// <summary>Same as <see cref="StopNarrow"/>.</summary>
        STOP_FIND = StopNarrow,
    }

    [Serializable]
    public enum SearchState
    {
        /// <summary>
        /// There is no unknown member; Start is 0 and is also the default.
        /// </summary>
        Start,
        Stop,
        Zero,
        /// <summary>Same as <see cref="Start"/>.</summary>
        START = Start,
    }

    [Serializable]
    public enum VerifyMode
    {
        UnKnown = -1,
        Standard = 0,
        Box = 1
    }

    [Serializable]
    public enum WIFIConnector
    {
        Unknow,
        OPEN,
        WPA,
        WPA2
    }

    [Serializable]
    public enum WorkMode
    {
        UnKnown,
        FAST,
        HSTable,
        MANual
    }

    [Serializable]
    public enum ApplicationNames
    {
        TouchCALibration,
        TouchPainter,
        DeadPixel
    }

    [Serializable]
    public enum DeviceModel
    {
        UnKnown,
        IPLD,
        IPLL,
        IPM,
        SPML,
        SPMM,
        SPMH,
        SPBP,
        SBMH,
        SBHH,
        SPML_820,
        SPMM_820,
        SPMH_820,
        IPLD_770S,
        IPLL_770S,
        IPM_770S,
        /// <summary>
        /// The implicit sequence reaches 15 at IPM_770S, so the explicit 16 continues it without a
        /// gap. From here on, every number is written out.
        /// </summary>
        ATMOS = 16,
        Host = 17,
        HostWith2ExternalPressureModule = 18,
        HostWithAtmosModule = 19,
        HostWithAtmosModuleAnd1ExternalPressureModule = 20,
        HostWithAtmosModuleAnd2ExternalPressureModule = 21,
        IDRDMS_INCOMPATIBLE_SN = 22,
        IDRDMS_INVALID_SN = 23,
        IDRDMS_NO_INSIDE_MODULE = 24,
        P6230_6230 = 25,
        UCAL_170P4 = 26,
        UCAL_170P6 = 27,
        UCAL_236P1 = 28,
        UCAL_236P10 = 29,
        UCAL_236P11 = 30,
        UCAL_236P12 = 31,
        UCAL_236P2 = 32,
        UCAL_236P3 = 33,
        /// <summary>Same as <see cref="UnKnown"/>.</summary>
        Unknown = UnKnown,
    }

    [Serializable]
    public enum MeasureItem
    {
        UnKnown = 0,
        mA = 1,
        V = 2,
        mV = 3,
        /// <summary>
        /// Switch jumps to 100, leaving 4 to 99 unused. ParseMeasureItem maps the quoted function
        /// strings onto these four members.
        /// </summary>
        Switch = 100,
        /// <summary>Same as <see cref="mA"/>.</summary>
        CURR = mA,
        /// <summary>Same as <see cref="V"/>.</summary>
        VOLT = V,
        /// <summary>Same as <see cref="mV"/>.</summary>
        VOLT_100mV = mV,
        /// <summary>Same as <see cref="Switch"/>.</summary>
        SWITCH = Switch,
    }

    [Serializable]
    public enum PAProcessItem
    {
        TRANS1_PRIMARY_VALUE,
        TRANS1_SENSOR_VALUE,
        TRANS1_SECONDARY_VALUE_1,
        /// <summary>
        /// Values follow declaration order, so TRIMMED is 3 and sits between the two secondary
        /// values, 2 and 4.
        /// </summary>
        TRANS1_TRIMMED_VALUE,
        TRANS1_SECONDARY_VALUE_2,
        TRANS1_STATIC_PRESS_VALUE,
        /// <summary>Same as <see cref="TRANS1_PRIMARY_VALUE"/>.</summary>
        PRIMARY = TRANS1_PRIMARY_VALUE,
        /// <summary>Same as <see cref="TRANS1_SENSOR_VALUE"/>.</summary>
        SENSOR = TRANS1_SENSOR_VALUE,
        /// <summary>Same as <see cref="TRANS1_SECONDARY_VALUE_1"/>.</summary>
        SECONDARY1 = TRANS1_SECONDARY_VALUE_1,
        /// <summary>Same as <see cref="TRANS1_SECONDARY_VALUE_2"/>.</summary>
        SECONDARY2 = TRANS1_SECONDARY_VALUE_2,
        /// <summary>Same as <see cref="TRANS1_TRIMMED_VALUE"/>.</summary>
        TRIM = TRANS1_TRIMMED_VALUE,
        /// <summary>Same as <see cref="TRANS1_STATIC_PRESS_VALUE"/>.</summary>
        STATIC = TRANS1_STATIC_PRESS_VALUE,
    }

    [Serializable]
    public enum PumpTestItem
    {
        Positive,
        Negative,
        Stop
    }

    [Serializable]
    public enum TestState
    {
        UnKnown,
        InProgress,
        Completed,
        Exception
    }
}
