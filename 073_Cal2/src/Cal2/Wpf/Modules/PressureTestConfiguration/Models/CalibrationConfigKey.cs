namespace Cal2.Wpf.Modules.PressureTestConfiguration.Models
{
    /// <summary>
    /// Keys of an instrument's calibration config file, within the sections of
    /// <see cref="CalibrationConfigSection"/>; each name is written to the file as it stands.
    /// </summary>
    public enum CalibrationConfigKey
    {
        KeepPressure,
        Exercise,
        ExerciseCount,
        KeepDuration,
        IsReferenceJudgeStable,
        StabilityParameter,
        AllowDeviationParameter,
        IsEnableNegativeAllowDeviationParameter,
        NegativeAllowDeviationParameter,
        LimitDataSize,
        LimitCollectionTime,
        IsEnableEnvironmentInfoOverRangeAlarm,
        TemperatureAlarmUpper,
        TemperatureAlarmLower,
        HumidityAlarmUpper,
        HumidityAlarmLower,
        AtmosphereAlarmUpper,
        AtmosphereAlarmLower,
        Type,
        DivisionMethodID
    }
}
