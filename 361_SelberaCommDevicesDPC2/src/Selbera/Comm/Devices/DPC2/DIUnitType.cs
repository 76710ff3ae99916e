using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// The kind of a unit.
    /// </summary>
    public enum DIUnitType
    {
        /// <summary>
        /// Unknown.
        /// </summary>
        Unknown,
        /// <summary>
        /// Temperature.
        /// </summary>
        Temperature,
        /// <summary>
        /// Temperature type.
        /// </summary>
        TemperatureType,
        /// <summary>
        /// Pressure.
        /// </summary>
        Pressure,
        /// <summary>
        /// Pressure type.
        /// </summary>
        PressureType,
        /// <summary>
        /// Pressure unit.
        /// </summary>
        PressureUnit,
        /// <summary>
        /// Electrical unit.
        /// </summary>
        ElectricalUnit,
        /// <summary>
        /// Span.
        /// </summary>
        Span,
        /// <summary>
        /// Voltage.
        /// </summary>
        Voltage,
        /// <summary>
        /// Voltage type.
        /// </summary>
        VoltageType,
        /// <summary>
        /// Current.
        /// </summary>
        Current,
        /// <summary>
        /// Current type.
        /// </summary>
        CurrentType,
        /// <summary>
        /// M a.
        /// </summary>
        mA,
        /// <summary>
        /// Resistor.
        /// </summary>
        Resistor,
        /// <summary>
        /// Resistance type.
        /// </summary>
        ResistanceType,
        /// <summary>
        /// Frequency.
        /// </summary>
        Frequency,
        /// <summary>
        /// Frequency type.
        /// </summary>
        FrequencyType,
        /// <summary>
        /// Meter.
        /// </summary>
        Meter,
        /// <summary>
        /// Other.
        /// </summary>
        Other,
        /// <summary>
        /// Custom de type.
        /// </summary>
        CustomDeType,
        /// <summary>
        /// Error unit.
        /// </summary>
        ErrorUnit,
        /// <summary>
        /// Input unit.
        /// </summary>
        InputUnit,
        /// <summary>
        /// Output unit.
        /// </summary>
        OutputUnit
    }
}
