namespace Cal2.Wpf.Modules.PressureTestConfiguration.Models
{
    /// <summary>
    /// Sections of an instrument's calibration config file (e.g. SphygmomanometerCalibrationConfig.ini);
    /// each name is written to the file as it stands.
    /// </summary>
    public enum CalibrationConfigSection
    {
        CalibritionProcessParam,
        JudgeStable,
        EnvironmentOverRangeAlarm,
        BusinessType,
        SetPoint
    }
}
