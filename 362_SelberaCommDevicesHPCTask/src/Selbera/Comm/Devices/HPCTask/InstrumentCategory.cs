using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.HPCTask
{
    /// <summary>
    /// The kind of an instrument.
    /// </summary>
    public enum InstrumentCategory
    {
        /// <summary>
        /// Pressure digitial gauge.
        /// </summary>
        PressureDigitialGauge,
        /// <summary>
        /// Pressure digital gauge.
        /// </summary>
        PressureDigitalGauge,
        /// <summary>
        /// Press digitial gauge.
        /// </summary>
        PressDigitialGauge,
        /// <summary>
        /// Digital pressure gauge.
        /// </summary>
        DigitalPressureGauge,
        /// <summary>
        /// Digitial pressure dial.
        /// </summary>
        DigitialPressureDial,
        /// <summary>
        /// Digital gauge.
        /// </summary>
        DigitalGauge,
        /// <summary>
        /// Digital.
        /// </summary>
        Digital,
        /// <summary>
        /// Di digital display instrument.
        /// </summary>
        DIDigitalDisplayInstrument,
        /// <summary>
        /// Pressure dial gauge.
        /// </summary>
        PressureDialGauge,
        /// <summary>
        /// Press dial gauge.
        /// </summary>
        PressDialGauge,
        /// <summary>
        /// Dial pressure gauge.
        /// </summary>
        DialPressureGauge,
        /// <summary>
        /// Precision pressure dial.
        /// </summary>
        PrecisionPressureDial,
        /// <summary>
        /// Pressure gauge.
        /// </summary>
        PressureGauge,
        /// <summary>
        /// Dial.
        /// </summary>
        Dial,
        /// <summary>
        /// Di dial instrument.
        /// </summary>
        DIDialInstrument,
        /// <summary>
        /// Pressure switch.
        /// </summary>
        PressureSwitch,
        /// <summary>
        /// Pressure switches.
        /// </summary>
        PressureSwitches,
        /// <summary>
        /// Press pressure switch.
        /// </summary>
        PressPressureSwitch,
        /// <summary>
        /// Switch.
        /// </summary>
        Switch,
        /// <summary>
        /// Di switch instrument.
        /// </summary>
        DISwitchInstrument,
        /// <summary>
        /// Pressure transmitter.
        /// </summary>
        PressureTransmitter,
        /// <summary>
        /// Pressure transmitters.
        /// </summary>
        PressureTransmitters,
        /// <summary>
        /// Press pressure transmitter.
        /// </summary>
        PressPressureTransmitter,
        /// <summary>
        /// Transmitter.
        /// </summary>
        Transmitter,
        /// <summary>
        /// Di transmitter instrument.
        /// </summary>
        DITransmitterInstrument,
        /// <summary>
        /// Pressure ip converter.
        /// </summary>
        PressureIP_Converter,
        /// <summary>
        /// Press ip converter.
        /// </summary>
        PressIPConverter,
        /// <summary>
        /// Ip converter.
        /// </summary>
        IPConverter,
        /// <summary>
        /// Ip converters.
        /// </summary>
        IPConverters,
        /// <summary>
        /// Ip converter.
        /// </summary>
        IpConverter,
        /// <summary>
        /// Intelligent pressure converter.
        /// </summary>
        IntelligentPressureConverter,
        /// <summary>
        /// Di converter instrument.
        /// </summary>
        DIConverterInstrument,
        /// <summary>
        /// Switches.
        /// </summary>
        Switches,
        /// <summary>
        /// Unknown.
        /// </summary>
        UNKNOWN
    }
}
