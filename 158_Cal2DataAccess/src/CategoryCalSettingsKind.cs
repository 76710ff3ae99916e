namespace Cal2.DataAccess
{
    /// <summary>
    /// The setting sub-types (SystemSet.SubType) of the calibration settings: "Global" for the
    /// settings of every instrument type, else the instrument type the setting belongs to. The
    /// values are the names under which the settings are saved.
    /// </summary>
    public static class CategoryCalSettingsKind
    {
        public const string AneroidBarometer = "AneroidBarometer";
        public const string AtmosphericPressureSensor = "AtmosphericPressureSensor";
        public const string BloodPressureSimulator = "BloodPressureSimulator";
        public const string DialPressureGauge = "DialPressureGauge";
        public const string DigitalBarometer = "DigitalBarometer";
        public const string DigitalPressureGauge = "DigitalPressureGauge";
        public const string Global = "Global";
        public const string IPConverters = "IPConverters";
        public const string LocomotivePressureGauge = "LocomotivePressureGauge";
        public const string PrecisionPressureGauge = "PrecisionPressureGauge";
        public const string PressureController = "PressureController";
        public const string PressureRegulator = "PressureRegulator";
        public const string PressureRegulatorWithFlowmeter = "PressureRegulatorWithFlowmeter";
        public const string PressureScanner = "PressureScanner";
        public const string Sphygmomanometer = "Sphygmomanometer";
        public const string SwitchPressureGauge = "SwitchPressureGauge";
        public const string TransmitterPressureGauge = "TransmitterPressureGauge";
    }
}
