using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain.Mechanics;
using Selbera.Domain;

namespace Selbera.Comm.Devices.APC2.Data
{
    /// <summary>
    /// An instrument type the APC2 can test.
    /// </summary>
    public enum AvailableUUTType
    {
        /// <summary>
        /// Pressure dial gauge.
        /// </summary>
        PressureDialGauge,
        /// <summary>
        /// Pressure dial vacuum gauge.
        /// </summary>
        PressureDialVacuumGauge,
        /// <summary>
        /// Pressure digital gauge.
        /// </summary>
        PressureDigitalGauge,
        /// <summary>
        /// Pressure contact gauge.
        /// </summary>
        PressureContactGauge,
        /// <summary>
        /// Pressure switch.
        /// </summary>
        PressureSwitch,
        /// <summary>
        /// Pressure transducer.
        /// </summary>
        PressureTransducer,
        /// <summary>
        /// Pressure transmitter.
        /// </summary>
        PressureTransmitter,
        /// <summary>
        /// Pressure transmitter hart.
        /// </summary>
        PressureTransmitter_HART,
        /// <summary>
        /// Pressure transmitter pa.
        /// </summary>
        PressureTransmitter_PA,
        /// <summary>
        /// Ip convertor.
        /// </summary>
        IPConvertor
    }
}
