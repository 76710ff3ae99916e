using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// The output of a transmitter.
    /// </summary>
    public enum TransmitterType
    {
        /// <summary>
        /// Analog.
        /// </summary>
        Analog,
        /// <summary>
        /// Current.
        /// </summary>
        Current,
        /// <summary>
        /// Voltage.
        /// </summary>
        Voltage,
        /// <summary>
        /// Resistance.
        /// </summary>
        Resistance,
        /// <summary>
        /// Frequency.
        /// </summary>
        Frequency,
        /// <summary>
        /// Two wire.
        /// </summary>
        TwoWire,
        /// <summary>
        /// Hart.
        /// </summary>
        HART,
        /// <summary>
        /// Hart.
        /// </summary>
        Hart,
        /// <summary>
        /// Hart.
        /// </summary>
        hart,
        /// <summary>
        /// Field bus.
        /// </summary>
        FieldBus,
        /// <summary>
        /// Combined.
        /// </summary>
        Combined,
        /// <summary>
        /// Gauge.
        /// </summary>
        Gauge,
        /// <summary>
        /// Ii converter.
        /// </summary>
        IIConverter,
        /// <summary>
        /// Iii converter.
        /// </summary>
        IIIConverter,
        /// <summary>
        /// Iv converter.
        /// </summary>
        IVConverter,
        /// <summary>
        /// Profibus.
        /// </summary>
        Profibus,
        /// <summary>
        /// Transducer.
        /// </summary>
        Transducer,
        /// <summary>
        /// Transmitter.
        /// </summary>
        Transmitter
    }
}
