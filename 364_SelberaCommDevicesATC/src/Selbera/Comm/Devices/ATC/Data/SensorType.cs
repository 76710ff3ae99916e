using System;
using System.Collections.Generic;

namespace Selbera.Comm.Devices.ATC.Data
{
    /// <summary>
    /// A sensor type.
    /// </summary>
    public enum SensorType
    {
        /// <summary>
        /// Custom.
        /// </summary>
        CUSTOM,
        /// <summary>
        /// Cvd.
        /// </summary>
        CVD,
        /// <summary>
        /// Rtdcvd sensor.
        /// </summary>
        RTDCVDSensor,
        /// <summary>
        /// Sprt sensor.
        /// </summary>
        SPRTSensor,
        /// <summary>
        /// Standard type.
        /// </summary>
        StandardType,
        /// <summary>
        /// Table.
        /// </summary>
        TABLE,
        /// <summary>
        /// Tc.
        /// </summary>
        TC,
        /// <summary>
        /// Thermistor.
        /// </summary>
        THERMISTOR,
        /// <summary>
        /// Thermistor.
        /// </summary>
        Thermistor,
        /// <summary>
        /// Type k.
        /// </summary>
        TypeK
    }
}
