namespace Selbera.Comm.Data.PCB
{
    /// <summary>
    /// Plain mutable holder with public auto-properties only; it does no validation, conversion or
    /// unit handling, so callers must keep any range or unit rules.
    /// </summary>
    public class ControllerRunInfo
    {
        public double TickCounter { get; set; }
        /// <summary>
        /// String properties stay null until assigned, while the double properties default to 0.
        /// </summary>
        public string ControlMode { get; set; }
        public string MeasureConfiguration { get; set; }
        public double Tint2 { get; set; }
        public double CompressorOutTemperature { get; set; }
        public double KcoupleTemperature { get; set; }
        /// <summary>
        /// An unset double reads as 0, the same as a real zero reading.
        /// </summary>
        public double BoardCurrentTemperatureRaw { get; set; }
        public double BlenderCoolingFanSpeed { get; set; }
        public double Tair { get; set; }
        public double BoardTargetTemperature { get; set; }
        public double ExtHeatingPwm { get; set; }
        public double IntHeatingPwm { get; set; }
        public double BlowerSpeed { get; set; }
        public double BlenderCurrentSpeed { get; set; }
        public double MainFanSpeed { get; set; }
        /// <summary>
        /// Held as text, so checks on it are string comparisons.
        /// </summary>
        public string CompressorErrorState { get; set; }
        public double PCBTemp { get; set; }
        public double V12 { get; set; }
        public double D3_3V { get; set; }
        public double V5 { get; set; }
        public double V24 { get; set; }
        public double AcVoltage { get; set; }
        public double AcCurrent { get; set; }
        public double MCUTemp { get; set; }
        public double CurrentSlewRate { get; set; }
    }
}
