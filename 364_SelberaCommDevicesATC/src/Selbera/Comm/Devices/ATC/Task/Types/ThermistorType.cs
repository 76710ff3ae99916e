namespace Selbera.Comm.Devices.ATC.Task.Types
{
    /// <summary>
    /// A thermistor type.
    /// </summary>
    public enum ThermistorType
    {
        /// <summary>
        /// Ece400.
        /// </summary>
        ECE400,
        /// <summary>
        /// Fluke5611 a.
        /// </summary>
        Fluke5611A,
        /// <summary>
        /// Hyperbolic.
        /// </summary>
        Hyperbolic,
        /// <summary>
        /// Single.
        /// </summary>
        Single,
        /// <summary>
        /// Standard.
        /// </summary>
        Standard,
        /// <summary>
        /// Thermistor2 t10000.
        /// </summary>
        Thermistor2_T10000,
        /// <summary>
        /// Thermistor2 t2252.
        /// </summary>
        Thermistor2_T2252,
        /// <summary>
        /// Thermistor2 t3000.
        /// </summary>
        Thermistor2_T3000,
        /// <summary>
        /// Thermistor2 t5000.
        /// </summary>
        Thermistor2_T5000,
        /// <summary>
        /// Thermistor2 unknown.
        /// </summary>
        Thermistor2_Unknown,
        /// <summary>
        /// Thermistor30k ohm.
        /// </summary>
        Thermistor30kOhm,
        /// <summary>
        /// Thermistor3 ysi t10000.
        /// </summary>
        Thermistor3_YSI_T10000,
        /// <summary>
        /// Thermistor3 ysi t2252.
        /// </summary>
        Thermistor3_YSI_T2252,
        /// <summary>
        /// Thermistor3 ysi t5000.
        /// </summary>
        Thermistor3_YSI_T5000,
        /// <summary>
        /// Thermistor5k ohm.
        /// </summary>
        Thermistor5kOhm,
        /// <summary>
        /// Type 001.
        /// </summary>
        Type_001,
        /// <summary>
        /// Type 002.
        /// </summary>
        Type_002,
        /// <summary>
        /// Ysi400.
        /// </summary>
        YSI400,
        /// <summary>
        /// Ysi 44006.
        /// </summary>
        YSI_44006,
        /// <summary>
        /// Ysi 44031.
        /// </summary>
        YSI_44031
    }
}
