namespace Cal2.DomainModel.HistoricalError
{
    /// <summary>
    /// Members have implicit values counting up from zero, so inserting or reordering one renumbers
    /// every later member.
    /// </summary>
    public enum TestItemType
    {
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
        LinearityError
    }
}
