namespace Cal2.Wpf.Modules.Calibrator.ViewModels.TaskImportAssistant
{
    /// <summary>
    /// The setting modules of <see cref="Cal2.DataAccess.DataClass.SystemSetDAO"/>; a member's name is the
    /// module key stored with each setting (the callers pass <c>ToString()</c>).
    /// </summary>
    public enum BusinessModuleEnum
    {
        /// <summary>The calibration settings ("CalSettings").</summary>
        CalSettings
    }

    /// <summary>
    /// The business types a calibration setting is kept for; a member's name is the type key stored
    /// with the setting (the callers pass <c>ToString()</c>).
    /// </summary>
    public enum BusinessTypeEnum
    {
        /// <summary>Dial pressure gauges ("DialPressureGauge").</summary>
        DialPressureGauge,

        /// <summary>Precision pressure gauges ("PrecisionPressureGauge").</summary>
        PrecisionPressureGauge
    }
}
