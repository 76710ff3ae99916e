namespace Cal2.Wpf.Modules.DataProgramBase.DataStruct
{
    /// <summary>
    /// The role of a calibration device in a temperature record
    /// </summary>
    public enum TemperatureCalibrationDeviceType
    {
        /// <summary>
        /// Temperature reference
        /// </summary>
        T_Reference,
        /// <summary>
        /// Electrical reference
        /// </summary>
        E_Reference,
        /// <summary>
        /// Humidity reference
        /// </summary>
        H_Reference,
        /// <summary>
        /// Peripheral equipment
        /// </summary>
        OtherDevice,
    }
}
