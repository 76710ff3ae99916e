/*
 * Shared enumerations for the calibration code: application modes, units, accuracy classes, task
 * settings, item kinds, switch and power states, and instrument categories. Each is a plain
 * int-backed enum with no attributes. Its values come from explicit assignments or, where none is
 * given, from declaration order. Many start with None = -1, which moves the first real member to
 * 0. Because default(T) is 0, a newly created field of such a type holds that first real member,
 * not None. Several enums reuse a member name with a different number, so convert between them by
 * name, not by casting.
 */
namespace Telveria.FW.Common
{
    public enum ApplicationMode
    {
        /// <summary>
        /// Cancel is -1 and the rest are explicit, so each cancel value comes right after its
        /// action: Add 1 then AddCancel 2, Edit 3 then EditCancel 4.
        /// </summary>
        Cancel = -1,
        View = 0,
        Add = 1,
        AddCancel = 2,
        Edit = 3,
        EditCancel = 4,
        Delete = 5,
        Export = 6,
        Download = 7,
        Upload = 8
    }
    public enum TaskDoingStatus
    {
        None = 0,
        AsFound = 1,
        AsLeft = 2,
        /// <summary>
        /// 3 equals AsFound | AsLeft (1 | 2), so the combined status is the bitwise union of the
        /// two single ones, although the enum has no Flags attribute.
        /// </summary>
        AsFoundAsLeft = 3
    }
    public enum PressureUnitEnum
    {
        /// <summary>
        /// No explicit values: Pa is 0 and kgfPerCm2 is 10, and inserting a member shifts the
        /// number of every later one.
        /// </summary>
        Pa,
        kPa,
        MPa,
        psi,
        bar,
        mbar,
        inHg,
        mmHg,
        inH2O,
        mmH2O,
        kgfPerCm2
    }
    public enum TemperatureUnitEnum
    {
        /// <summary>
        /// With None at -1, Celsius is 0, K is 1 and F is 2, so default(TemperatureUnitEnum) is
        /// Celsius.
        /// </summary>
        None=-1,
        Celsius,
        K,
        F
    }
    public enum CurrentUnit
    {
        None = -1,
        mA
    }
    public enum VoltageUnit
    {
        None = -1,
        V
    }
    public enum PressureType
    {
        None=-1,
        G,
        A,
        D
    }
    public enum AccuracyPressureGauge 
    {
        /// <summary>
        /// Percent0Point1 is 1 here but 3 in AccuracyDigitalPressureGauge, so casting one accuracy
        /// enum to another selects a different class.
        /// </summary>
        Percent0Point06,
        Percent0Point1,
        Percent0Point16,
        Percent0Point25,
        Percent0Point4,
        Percent0Point6,
        Percent1Point0,
        Percent1Point6,
        Percent2Point5,
        Percent4Point0,
        /// <summary>
        /// In every accuracy enum Custom comes last, so its number equals the count of fixed
        /// classes before it: 10 here, 11 in the digital gauge enum, 8 for transmitters.
        /// </summary>
        Custom
    }
    public enum AccuracyDigitalPressureGauge
    {
        Percent0Point01,
        Percent0Point025,
        Percent0Point05,
        Percent0Point1,
        Percent0Point16,
        Percent0Point25,
        Percent0Point4,
        Percent1Point0,
        Percent1Point6,
        Percent2Point5,
        Percent4Point0,
        Custom
    }
    public enum AccuracyIPConverter 
    {
        Percent0Point05,
        Percent0Point1,
        Percent0Point15,
        Percent0Point25,
        Percent0Point5,
        Percent1Point0,
        Percent1Point6,
        Custom
    }
    public enum MeasureItemIPConverter
    {
        None=-1,
        /// <summary>
        /// Hi_Range is 0 here, 1 in ConST811SItemType and 4 in ConST811MItemType.
        /// </summary>
        Hi_Range,
        Lo_Range,
        Ext_PM
    }
    public enum SourceSignalIPConverter
    {
        None = -1,
        mA_4_20,
        mA_4_12,
        mA_12_20,
        mA_Custom_01,
        mA_Custom_02
    }
    public enum DiversionMethod
    {
        None=-1,
        Linear,
        SquareRoot
    }
    public enum AccuracyPressureSwitch 
    {
        Percent0Point5,
        Percent1Point0,
        Percent1Point5,
        Percent1Point6,
        Percent2Point5,
        Percent4Point0,
        Custom
    }
    public enum MeasureSignalPressureTransmitter
    {
        None=-1,
        mA_4_20,
        mA_0_10,
        mA_0_20,
        V_1_5,
        V_0_5,
        HART
    }
    public enum AccuracyPressureTransmitter 
    {
        Percent0Point05,
        Percent0Point1,
        Percent0Point2,
        Percent0Point5,
        Percent1Point0,
        Percent1Point5,
        Percent2Point0,
        Percent2Point5,
        Custom
    }
    public enum MeasureItem
    {
        None=-1,
        Current,
        Voltage,
        Switch,
        Frequency,
        Resistance,
        RTD,
        TC,
        Pressure,
        InputReading,
        GivenReading
    }
    public enum UUTType
    {
        None=-1,
        Gauge,
        Digital
    }
    public enum TransferFunction
    {
        None=-1,
        Linear,
        SquareRoot
    }
    public enum TaskCalPointMode
    {
        None=-1,
        Symmetric,
        Dissymmetric
    }
    public enum ClassificationEnum
    {
        Critical,
        NonCritical
    }
    public enum DataFormatEnum
    {
        None=-1,
        Value,
        Scale
    }
    public enum KindOfTask
    {
        /// <summary>
        /// Values 1 to 5 line up by position with TaskType (DialPressureGauge and Gauge at 1,
        /// IPConverter at 5), but All takes the 0 that TaskType gives None, and AdvancedTask 6 has
        /// no TaskType counterpart.
        /// </summary>
        All,
        DialPressureGauge,
        DigitalPressureGauge,
        PressureTransmitter,
        PressureSwitch,
        IPConverter,
        AdvancedTask
    }
    public enum TaskType
    {
        None,
        Gauge,
        DigitalIndicator,
        Transmitter,
        Switch,
        IPConverter
    }
    public enum TaskExecuteState
    {
        Unexecuted,
        Executed
    }
    public enum TaskDealMode
    {
        None=-1,
        Add,
        SaveAs,
        Delete
    }
    public enum TaskProcessMode
    {
        Twoway,
        Oneway
    }
    public enum TaskProcessDirection
    {
        Up,
        Down
    }
    public enum TaskInputingType
    {
        mA,
        Voltage,
        Switch,
        Inputing,
        InternalModule,
        ExternalModule,
        HART
    }
    public enum TaskOutputingType
    {
        mA,
        InternalModule,
        ExternalModule
    }
    public enum TaskHARTType
    {
        /// <summary>
        /// PV, AO, Percent and Loop take 0 to 3, the same numbers as PV to LoopCurrent in
        /// HARTProcess and HartPV to LoopmA in HartProcessType, whose None = -1 keeps their first
        /// real member at 0.
        /// </summary>
        PV,
        AO,
        Percent,
        Loop
    }
    public enum ItemType
    {
        None=-1,
        ITEM_TYPE_E,
        ITEM_TYPE_RTD,
        ITEM_TYPE_TC,
        ITEM_TYPE_PM,
        ITEM_TYPE_HART,
        ITEM_TYPE_VALUE
    }
    public enum ItemClassificationEnum
    {
        Fixed,
        Custom,
        HART,
        Unknown,
        External
    }
    public enum CertificateType
    {
        /// <summary>
        /// Numbering starts at 1, so an unset CertificateType holds 0, which names no template.
        /// </summary>
        ADT761DialPressureGaugeTappedTaskTemplate = 1,
        ADT761DialPressureGaugeTaskTemplate = 2,
        ADT761DigitalPressureGaugeTaskTemplate = 3,
        ADT761IPConverterTaskTemplate = 4,
        ADT761PressureSwitchTaskTemplate = 5,
        ADT761PressureTransmitterTaskTemplate = 6,
        TaskFlowVolumeTotalizersTemplate = 7,
        TaskIndicatorTemplate = 8,
        TaskSwitchTemplate = 9,
        TaskTransmitterTemplate = 10
    }
    public enum ADT22XInstrumentType
    {
        None=-1,
        RTD,
        TC,
        Flow,
        Loop,
        Pressure,
    }
    public enum ADT22XAsCalCategory
    {
        None = -1,
        Indicator,
        Signal,
        Transmitter,
        Switch,
        FlowTotalizer,
        FlowInstant
    }
    public enum ADT22XSwitchTripType
    {
        None = -1,
        High,
        Low
    }
    public enum ADT22XUnit
    {
        /// <summary>
        /// Values are explicit and do not follow declaration order, so they cannot be derived from
        /// position: KPA is 1133 while the MPA after it is 1132, and HZ 1077 is lower than the
        /// temperature block.
        /// </summary>
        Flow = 999,
        //////Temperature
        K = 1000,
        /// <summary>
        /// C and F have no value of their own and follow K, so they are 1001 and 1002.
        /// </summary>
        C,
        F,

        ////Pascal
        PA = 1130,
        KPA = 1133,
        MPA = 1132,
        PSI = 1141,
        BAR = 1137,
        MBAR = 1138,
        INHG = 1156,
        HG = 1158,
        INH2O = 1147,
        H2O = 1150,
        KGF = 1145,

        ///// Frequency
        HZ = 1077,
        //////Resistance
        ohm = 1281,
        ///////Current
        MA = 1211,
        ////Voltage
        MV = 1243,
        V = 1240,
    }
    public enum InstrumentStatusEnum
    {
        None = -1,
        InService,
        Inactive,
        OutOfService
    }
    public enum ReferenceTypeEnum
    {
        None=-1,
        APC,
        DPC,
        Internal,
        External
    }
    public enum HartProcessType
    {
        None = -1,
        HartPV,
        HartAO,
        HartPVPercent,
        LoopmA
    }
    public enum HARTProcess
    {
        None=-1,
        PV,
        AO,
        Percent,
        LoopCurrent
    }

    //switch type
    public enum SwitchTypeMode
    {
        /// <summary>
        /// Here Open is 0 and Closed is 1, but SwitchState has Closed 0 and Open 1, so casting
        /// between the two by number swaps the state.
        /// </summary>
        Open,
        Closed
    }

    public enum STActionType
    {
        High,
        Low
    }
    public enum SwitchOptionsEnum
    {
        None=-1,
        /// <summary>
        /// OpenAndClosed takes 0 because None is -1, so Open 1 and Closed 2 match neither
        /// SwitchTypeMode nor SwitchState by number.
        /// </summary>
        OpenAndClosed,
        Open,
        Closed
    }
    
    /// <summary>
    /// Switch State
    /// </summary>
    public enum SwitchState
    {
        None = -1,
        Closed,
        Open
    }
    /// <summary>
    /// Tapping State
    /// </summary>
    public enum Tapping
    {
        None = -1,
        Disable,
        Enable
    }

    /// <summary>
    /// 4642 Ext-Power
    /// </summary>
    public enum SupplyPowerFun
    {
        None = -1,
        ExtPower,
        IntPower
    }
    /// <summary>
    /// 24 hour Queriese Condition
    /// </summary>
    public enum QueryConditionEnum
    {
        All,
        Latest,
        FixedDate
    }
    public enum ControlPressureState
    {
        None = -1,
        Standby,
        Control,
        Vent
    }

    public enum Power24VState
    {
        None = -1,
        Open,
        Close,
        Protection
    }

    /// <summary>
    /// Calibration period selection
    /// </summary>
    public enum CalibrationFrequencyEnum
    {
        /// <summary>
        /// The explicit values equal what declaration order would give. A member inserted after
        /// Weekly without a value would get 2 and share Monthly's number.
        /// </summary>
        Daily = 0,
        Weekly = 1,
        Monthly = 2,
        Quarterly = 3,
        SemiAnnual = 4,
        Annual = 5
    }
    
    /// <summary>
    /// Query schedule
    /// </summary>
    public enum QueryScheduleEnum
    {
        NextWeek = 0,
        NextMonth = 1,
        NextQuarter = 2,
        NextHalfYear = 3,
        NextYear = 4,
        Custom = 5,
        Overdue = 6
    }

    public enum InstrumentTypeEnum
    {
        //None
        None = -1,

        //RTD
        RTD_IndicatorsRecorders = 0,
        RTD_Transmitters,
        RTD_SwitchesThermostats,

        //TC
        TC_IndicatorsRecorders = 16,
        TC_Transmitters,
        TC_SwitchesThermostats,

        //Flow
        Flow_Delta_PressureFlowmeters = 32,
        Flow_InstantaneousFlowmeters,
        Flow_FlowVolumeTotalizers,
        Flow_TachometersVortexMeters,

        //Loop
        Loop_LoopIndicators = 48,
        Loop_SignalIsolatorConverters,
        Loop_SensorsTransmitters,
        Loop_LimitSwitchesAlarms,

        //Pressure
        P_DigitalPressureGauges = 64,
        P_PressureTransmitters,
        P_IPConverters,
        P_PressureSwitches,
        P_DialPressureGauges
    }

    public enum CJCModeEnum
    {
        Int_Ref,
        Ext_Ref
    }

    public enum ConST811MItemType
    {
        None=-1,
        /// <summary>
        /// Current, Voltage and Switch take 0 to 2 as in MeasureItem, but from Manual 3 on the
        /// numbers no longer match MeasureItem.
        /// </summary>
        Current,
        Voltage,
        Switch,
        Manual,
        Hi_Range,
        Lo_Range,
        Ext_PM,
        HART
    }
    public enum ConST811SItemType
    {
        None = -1,
        Current,
        Hi_Range,
        Lo_Range,
        Ext_PM
    }
}
