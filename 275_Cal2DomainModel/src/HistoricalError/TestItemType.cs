/*
 * Lists the kinds of test item a historical error record can name. Members without an explicit
 * value count up by one from zero, so None is 0, Indicator 1 and LinearityError 13. Later members
 * follow on from there, ending with ZeroError at 64. The aliases after ZeroError add no new
 * values, since each reuses the number of the member it names. For those shared numbers,
 * converting the value back to text may give either name.
 */
namespace Cal2.DomainModel.HistoricalError
{
    public enum TestItemType
    {
        /// <summary>
        /// As the first member, None is 0, which is also the default of any unset field of this
        /// type.
        /// </summary>
        None,
        Indicator,
        Hysteresis,
        SetPointDeviation,
        SwitchingDifference,
        RepeatabilityError,
        IndicatorHighPressure,
        HysteresisHighPressure,
        IndicatorLowPressure,
        HysteresisLowPressure,
        DeadBandError,
        BasicError,
        LAGError,
        /// <summary>
        /// This is 13. Inserting a member above here shifts every later number, which would change
        /// how stored numbers read back.
        /// </summary>
        LinearityError,

        // The items the test data models name in their historical error lists, after the first
        // ones so those keep their numbers.
        BacklashError,
        /// <summary>
        /// This is 15, because BacklashError just above takes 14. Near-duplicates such as LagError
        /// (37) and LAGError (12) are separate values.
        /// </summary>
        BarometricError,
        DeadBand,
        Default,
        Deviation,
        DifferentialGap,
        DifferentialGapError,
        ElectricContactDifferentialGapError,
        ElectricContactReadingError,
        ErrorIs005,
        ErrorIs051,
        ErrorIs052,
        ErrorIs053,
        ErrorOfIndication,
        FluctuationError,
        /// <summary>
        /// This is 29, not the same value as Hysteresis (2).
        /// </summary>
        HysteresisError,
        HysteresisErrorHigh,
        HysteresisErrorLow,
        Indication,
        IndicationError,
        IndicationErrorHigh,
        IndicationErrorLow,
        IndicatorError,
        LagError,
        MaximumSetPointDropping,
        MaximumSetPointSwitching,
        MinimumSetPointDropping,
        MinimumSetPointSwitching,
        ReadingError,
        RepeatError,
        Repeatability,
        ResetError,
        STSS,
        SetPointError,
        SetPointHysteresisError,
        SetPointIndication,
        SetPointIndicatorError,
        SetPointIndicatorErrorHysteresis,
        SetPointIndicatorErrorHysteresisOfHigh,
        SetPointIndicatorErrorHysteresisOfLow,
        SetPointIndicatorErrorOfHigh,
        SetPointIndicatorErrorOfLow,
        SetPointSettingDeviation,
        SignalRUUTIndicationError,
        SwitchDifference,
        TappingError,
        TappingVariation,
        TemperatureCoefficient,
        Unknown,
        ZeroDeviation,
        ZeroError,
        /// <summary>Same as <see cref="Indicator"/>.</summary>
        阻尼式压力表示值误差 = Indicator,
        /// <summary>Same as <see cref="Hysteresis"/>.</summary>
        阻尼式压力表回差误差 = Hysteresis,
        /// <summary>Same as <see cref="ElectricContactReadingError"/>.</summary>
        电接点压力表设定点示值误差允许值 = ElectricContactReadingError,
        /// <summary>Same as <see cref="ElectricContactDifferentialGapError"/>.</summary>
        电接点压力表回差允许值 = ElectricContactDifferentialGapError,
        /// <summary>Same as <see cref="SetPointDeviation"/>.</summary>
        电接点压力表设定点偏差允许值 = SetPointDeviation,
    }
}
