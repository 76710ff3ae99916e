namespace Selbera.Comm.Data.MPC
{
    using System;

    public enum CompanyName
    {
        Unknow,
        ConST,
        Telveria
    }

    public enum DisplayPanel
    {
        Controller = 1,
        Calibrator = 2,
        Apps = 3,
        Setup = 4,
        Info = 5
    }

    /// <summary>
    /// UnKnown is -1 so that 0 stays free for the device's AUTO code.
    /// </summary>
    [Serializable]
    public enum DO3Mode
    {
        UnKnown = -1,
        AUTO = 0,
        MANual = 1
    }

    /// <summary>
    /// Order matches ParseDOType's mapping; UnKnown is 0 so a default value reads as unknown.
    /// </summary>
    [Serializable]
    public enum DOType
    {
        UnKnown,
        OFF,
        STABle,
        MEASure,
        CONTrol,
        VENT,
        VACuum,
        OVERrange,
        ON,
        ONDrive
    }

    /// <summary>
    /// The device reports 1 for advanced maintenance and 0 for not, so the numeric values must not
    /// be reordered.
    /// </summary>
    [Serializable]
    public enum MaintainState
    {
        UnKnown = -1,
        AdvanceMaintain = 1,
        NotAdvanceMaintain = 0
    }

    [Serializable]
    public enum PASupplyMode
    {
        UnKnown = -1,
        PA = 1,
        Normal = 2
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

    /// <summary>
    /// High is 0 and Low is 1 to match the device's range codes.
    /// </summary>
    [Serializable]
    public enum PressureRangeState
    {
        UnKnown = -1,
        High = 0,
        Low = 1
    }

    [Serializable]
    public enum PressureRateType
    {
        UnKnown,
        Max,
        Custom
    }

    [Serializable]
    public enum PressureStabilityType
    {
        UnKnown = -1,
        Fixed = 0,
        Optimal = 1
    }

    /// <summary>
    /// Only mode 1 is defined; UnKnown is -1.
    /// </summary>
    [Serializable]
    public enum PressureSwitchAutoCalibrationMode
    {
        UnKnown = -1,
        Mode1 = 1
    }

    [Serializable]
    public enum PressureSwitchAutoCalibrationState
    {
        UnKnown = -1,
        Stop = 0,
        Start = 1,
        StopNarrow = 2
    }

    [Serializable]
    public enum SearchState
    {
        Start,
        Stop,
        Zero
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
        IPM_770S
    }

    /// <summary>
    /// Switch is 100, apart from the numeric items 1 to 3; the values are explicit, so adding
    /// members must not shift them.
    /// </summary>
    [Serializable]
    public enum MeasureItem
    {
        UnKnown = 0,
        mA = 1,
        V = 2,
        mV = 3,
        Switch = 100
    }

    [Serializable]
    public enum PAProcessItem
    {
        TRANS1_PRIMARY_VALUE,
        TRANS1_SENSOR_VALUE,
        TRANS1_SECONDARY_VALUE_1,
        TRANS1_TRIMMED_VALUE,
        TRANS1_SECONDARY_VALUE_2,
        TRANS1_STATIC_PRESS_VALUE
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
