using System;
using System.Collections.Generic;
using System.ComponentModel;
using Selbera.Domain;

namespace Selbera.Comm.Devices.PCB.Data
{
    /// <summary>
    /// A sensor type.
    /// </summary>
    public enum SensorType
    {
        /// <summary>
        /// Sprt.
        /// </summary>
        SPRT,
        /// <summary>
        /// Sprt190.
        /// </summary>
        SPRT190,
        /// <summary>
        /// Sprt200.
        /// </summary>
        SPRT200,
        /// <summary>
        /// Cvd.
        /// </summary>
        CVD,
        /// <summary>
        /// Stc.
        /// </summary>
        STC,
        /// <summary>
        /// Btc.
        /// </summary>
        BTC,
        /// <summary>
        /// Mstc.
        /// </summary>
        MSTC,
        /// <summary>
        /// Mbtc.
        /// </summary>
        MBTC,
        /// <summary>
        /// Standard s.
        /// </summary>
        StandardS,
        /// <summary>
        /// Standard b.
        /// </summary>
        StandardB,
        /// <summary>
        /// Standard thermocouple.
        /// </summary>
        StandardThermocouple,
        /// <summary>
        /// Thermocouple.
        /// </summary>
        Thermocouple,
        /// <summary>
        /// Working thermocouple.
        /// </summary>
        WorkingThermocouple,
        /// <summary>
        /// Humidity.
        /// </summary>
        Humidity
    }
}
