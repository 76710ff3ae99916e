using System;
using System.Collections.Generic;
using Selbera.Domain;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// The kind of an instrument.
    /// </summary>
    public enum InstrumentCategory
    {
        /// <summary>
        /// None.
        /// </summary>
        None,
        /// <summary>
        /// All.
        /// </summary>
        All,
        /// <summary>
        /// Pressure.
        /// </summary>
        Pressure,
        /// <summary>
        /// Pressure sensor.
        /// </summary>
        PressureSensor,
        /// <summary>
        /// Pressure switch.
        /// </summary>
        PressureSwitch,
        /// <summary>
        /// Pressure transmitter.
        /// </summary>
        PressureTransmitter,
        /// <summary>
        /// Dial gauge.
        /// </summary>
        DialGauge,
        /// <summary>
        /// Dial pressure gauge.
        /// </summary>
        DialPressureGauge,
        /// <summary>
        /// Digital gauge.
        /// </summary>
        DigitalGauge,
        /// <summary>
        /// Digital pressure gauge.
        /// </summary>
        DigitalPressureGauge,
        /// <summary>
        /// Meter.
        /// </summary>
        Meter,
        /// <summary>
        /// Ip converter.
        /// </summary>
        IPConverter,
        /// <summary>
        /// Process.
        /// </summary>
        Process,
        /// <summary>
        /// Process i2 p.
        /// </summary>
        Process_I2P,
        /// <summary>
        /// Process p2 i.
        /// </summary>
        Process_P2I,
        /// <summary>
        /// Temperature indicator.
        /// </summary>
        TemperatureIndicator,
        /// <summary>
        /// Temperature switch.
        /// </summary>
        TemperatureSwitch,
        /// <summary>
        /// Temperature switch by contact.
        /// </summary>
        TemperatureSwitchByContact,
        /// <summary>
        /// Temperature switch.
        /// </summary>
        Temperature_Switch,
        /// <summary>
        /// Pro temperature switch.
        /// </summary>
        Pro_Temperature_Switch,
        /// <summary>
        /// Temperature transmitter.
        /// </summary>
        TemperatureTransmitter,
        /// <summary>
        /// Temperature transmitter with sensor.
        /// </summary>
        TemperatureTransmitter_WithSensor,
        /// <summary>
        /// Temperature convertor.
        /// </summary>
        Temperature_Convertor,
        /// <summary>
        /// Indicator.
        /// </summary>
        Indicator,
        /// <summary>
        /// Display.
        /// </summary>
        Display,
        /// <summary>
        /// Simulated display.
        /// </summary>
        Simulated_Display,
        /// <summary>
        /// E simulate.
        /// </summary>
        E_Simulate,
        /// <summary>
        /// Leds.
        /// </summary>
        Leds,
        /// <summary>
        /// Convertor.
        /// </summary>
        Convertor,
        /// <summary>
        /// Loop convertors.
        /// </summary>
        LoopConvertors,
        /// <summary>
        /// Loop indicator.
        /// </summary>
        LoopIndicator,
        /// <summary>
        /// Loop switches.
        /// </summary>
        LoopSwitches,
        /// <summary>
        /// Loop transmitters.
        /// </summary>
        LoopTransmitters,
        /// <summary>
        /// Loop switch.
        /// </summary>
        Loop_Switch,
        /// <summary>
        /// Switch.
        /// </summary>
        Switch,
        /// <summary>
        /// Target.
        /// </summary>
        Target,
        /// <summary>
        /// Pulse.
        /// </summary>
        Pulse,
        /// <summary>
        /// Flow delta.
        /// </summary>
        FlowDelta,
        /// <summary>
        /// Flow instant.
        /// </summary>
        FlowInstant,
        /// <summary>
        /// Flow switch.
        /// </summary>
        FlowSwitch,
        /// <summary>
        /// Flow tv.
        /// </summary>
        FlowTV,
        /// <summary>
        /// Flow vt.
        /// </summary>
        FlowVT
    }
}
