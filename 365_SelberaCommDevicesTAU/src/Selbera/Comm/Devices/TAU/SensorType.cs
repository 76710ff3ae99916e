using System;
using System.Collections.Generic;

namespace Selbera.Comm.Devices.TAU
{
    /// <summary>
    /// A sensor type of the TAU.
    /// </summary>
    public enum SensorType
    {
        /// <summary>
        /// Ntc.
        /// </summary>
        NTC,
        /// <summary>
        /// Rtd.
        /// </summary>
        RTD,
        /// <summary>
        /// Rtdcvd900.
        /// </summary>
        RTDCVD900,
        /// <summary>
        /// Rtdiec751.
        /// </summary>
        RTDIEC751,
        /// <summary>
        /// Reference thermometer c.
        /// </summary>
        ReferenceThermometerC,
        /// <summary>
        /// Reference thermometer t 7.
        /// </summary>
        ReferenceThermometerT_7,
        /// <summary>
        /// Sprt.
        /// </summary>
        SPRT,
        /// <summary>
        /// Stc.
        /// </summary>
        STC,
        /// <summary>
        /// Standard platinum wire.
        /// </summary>
        StandardPlatinumWire,
        /// <summary>
        /// Standard snpn677 k.
        /// </summary>
        StandardSnpn677K,
        /// <summary>
        /// Tck.
        /// </summary>
        TCK,
        /// <summary>
        /// Unknow.
        /// </summary>
        Unknow
    }
}
