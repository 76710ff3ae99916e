using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// The kind of an instrument.
    /// </summary>
    public enum InstrumentCategory
    {
        /// <summary>
        /// Unknown.
        /// </summary>
        Unknown,
        /// <summary>
        /// Pressure balance.
        /// </summary>
        PressureBalance,
        /// <summary>
        /// Vacuum gauge.
        /// </summary>
        VacuumGauge,
        /// <summary>
        /// Pressure transmitter.
        /// </summary>
        PressureTransmitter,
        /// <summary>
        /// Pressure sensor.
        /// </summary>
        PressureSensor,
        /// <summary>
        /// Pressure switch.
        /// </summary>
        PressureSwitch,
        /// <summary>
        /// Pressure switches.
        /// </summary>
        PressureSwitches,
        /// <summary>
        /// Pressure digital gauge.
        /// </summary>
        PressureDigitalGauge,
        /// <summary>
        /// Pressure dial gauge.
        /// </summary>
        PressureDialGauge,
        /// <summary>
        /// Digital pressure gauge.
        /// </summary>
        DigitalPressureGauge,
        /// <summary>
        /// Dial pressure gauge.
        /// </summary>
        DialPressureGauge,
        /// <summary>
        /// Digital gauge.
        /// </summary>
        DigitalGauge,
        /// <summary>
        /// Dial gauge.
        /// </summary>
        DialGauge,
        /// <summary>
        /// Gauge.
        /// </summary>
        Gauge,
        /// <summary>
        /// Ip converter.
        /// </summary>
        IPConverter,
        /// <summary>
        /// Ip converters.
        /// </summary>
        IPConverters,
        /// <summary>
        /// Converter.
        /// </summary>
        Converter,
        /// <summary>
        /// Temperature indicator.
        /// </summary>
        TemperatureIndicator,
        /// <summary>
        /// Temperature indicator ws.
        /// </summary>
        TemperatureIndicatorWS,
        /// <summary>
        /// Temperature indicator with sensor.
        /// </summary>
        TemperatureIndicatorWithSensor,
        /// <summary>
        /// Temperature switch.
        /// </summary>
        TemperatureSwitch,
        /// <summary>
        /// Temperature switch ws.
        /// </summary>
        TemperatureSwitchWS,
        /// <summary>
        /// Temperature switch with sensor.
        /// </summary>
        TemperatureSwitchWithSensor,
        /// <summary>
        /// Temperature transmitter.
        /// </summary>
        TemperatureTransmitter,
        /// <summary>
        /// Temperature transmitter ws.
        /// </summary>
        TemperatureTransmitterWS,
        /// <summary>
        /// Temperature transmitter with sensor.
        /// </summary>
        TemperatureTransmitterWithSensor,
        /// <summary>
        /// Thermometer switch.
        /// </summary>
        ThermometerSwitch,
        /// <summary>
        /// Thermometer transmitter.
        /// </summary>
        ThermometerTransmitter,
        /// <summary>
        /// Indicators recorders.
        /// </summary>
        IndicatorsRecorders,
        /// <summary>
        /// Indicators recorders with sensor.
        /// </summary>
        IndicatorsRecordersWithSensor,
        /// <summary>
        /// Switches thermostats.
        /// </summary>
        SwitchesThermostats,
        /// <summary>
        /// Switches thermostats t.
        /// </summary>
        SwitchesThermostatsT,
        /// <summary>
        /// Transmitters t.
        /// </summary>
        TransmittersT,
        /// <summary>
        /// Transmitters tt.
        /// </summary>
        TransmittersTT,
        /// <summary>
        /// Loop displayer.
        /// </summary>
        LoopDisplayer,
        /// <summary>
        /// Loop indicator.
        /// </summary>
        LoopIndicator,
        /// <summary>
        /// Loop indicators.
        /// </summary>
        LoopIndicators,
        /// <summary>
        /// Loop transmitter.
        /// </summary>
        LoopTransmitter,
        /// <summary>
        /// Loop transmitters.
        /// </summary>
        LoopTransmitters,
        /// <summary>
        /// Loop convertors.
        /// </summary>
        LoopConvertors,
        /// <summary>
        /// Loop switches.
        /// </summary>
        LoopSwitches,
        /// <summary>
        /// Signal isolator.
        /// </summary>
        SignalIsolator,
        /// <summary>
        /// Limit switch.
        /// </summary>
        LimitSwitch,
        /// <summary>
        /// Limit switches alarms.
        /// </summary>
        LimitSwitchesAlarms,
        /// <summary>
        /// Sensors transmitters.
        /// </summary>
        SensorsTransmitters,
        /// <summary>
        /// Sensor.
        /// </summary>
        Sensor,
        /// <summary>
        /// Transmitter.
        /// </summary>
        Transmitter,
        /// <summary>
        /// Switch.
        /// </summary>
        Switch,
        /// <summary>
        /// Cc.
        /// </summary>
        Cc,
        /// <summary>
        /// Dp flowmeter.
        /// </summary>
        DPFlowmeter,
        /// <summary>
        /// Dp flowmeter.
        /// </summary>
        DpFlowmeter,
        /// <summary>
        /// Delta pressure flowmeters.
        /// </summary>
        DeltaPressureFlowmeters,
        /// <summary>
        /// Flow integrator.
        /// </summary>
        FlowIntegrator,
        /// <summary>
        /// Flow volume totalizers.
        /// </summary>
        FlowVolumeTotalizers,
        /// <summary>
        /// Volume totalizers.
        /// </summary>
        VolumeTotalizers,
        /// <summary>
        /// Flow meter.
        /// </summary>
        FlowMeter,
        /// <summary>
        /// Instantaneous flow meter.
        /// </summary>
        InstantaneousFlowMeter,
        /// <summary>
        /// Instantaneous flowmeter.
        /// </summary>
        InstantaneousFlowmeter,
        /// <summary>
        /// Instantaneous flowmeters.
        /// </summary>
        InstantaneousFlowmeters,
        /// <summary>
        /// Turbine flowmeter.
        /// </summary>
        TurbineFlowmeter,
        /// <summary>
        /// Tachometers vortex meters.
        /// </summary>
        TachometersVortexMeters,
        /// <summary>
        /// Vortex flowmeter.
        /// </summary>
        VortexFlowmeter,
        /// <summary>
        /// Ac.
        /// </summary>
        AC,
        /// <summary>
        /// Contact.
        /// </summary>
        Contact,
        /// <summary>
        /// Contact gauge.
        /// </summary>
        ContactGauge,
        /// <summary>
        /// D.
        /// </summary>
        D,
        /// <summary>
        /// Dq.
        /// </summary>
        DQ,
        /// <summary>
        /// Dial.
        /// </summary>
        Dial,
        /// <summary>
        /// Digital.
        /// </summary>
        Digital,
        /// <summary>
        /// Ee.
        /// </summary>
        EE,
        /// <summary>
        /// Electric contact pressure gauge.
        /// </summary>
        ELECTRIC_CONTACT_PRESSURE_GAUGE,
        /// <summary>
        /// Elec contact pressure gauge.
        /// </summary>
        ElecContactPressureGauge,
        /// <summary>
        /// Electric contact gauge.
        /// </summary>
        ElectricContactGauge,
        /// <summary>
        /// Ground pressure sensor.
        /// </summary>
        GroundPressureSensor,
        /// <summary>
        /// Ii converter.
        /// </summary>
        IIConverter,
        /// <summary>
        /// Ip converts.
        /// </summary>
        IPConverts,
        /// <summary>
        /// I p converter.
        /// </summary>
        I_P_CONVERTER,
        /// <summary>
        /// Opening indicator.
        /// </summary>
        OpeningIndicator,
        /// <summary>
        /// Pressure dial gauge.
        /// </summary>
        PRESSURE_DIAL_GAUGE,
        /// <summary>
        /// Pressure digital gauge.
        /// </summary>
        PRESSURE_DIGITAL_GAUGE,
        /// <summary>
        /// Pressure switch.
        /// </summary>
        PRESSURE_SWITCH,
        /// <summary>
        /// Pressure transmitter.
        /// </summary>
        PRESSURE_TRANSMITTER,
        /// <summary>
        /// Pressure gauge.
        /// </summary>
        PressureGauge,
        /// <summary>
        /// Pressure transducer.
        /// </summary>
        PressureTransducer,
        /// <summary>
        /// Pressure transtimiter.
        /// </summary>
        PressureTranstimiter,
        /// <summary>
        /// Q.
        /// </summary>
        Q,
        /// <summary>
        /// Qz.
        /// </summary>
        QZ,
        /// <summary>
        /// Transducer.
        /// </summary>
        TRANSDUCER,
        /// <summary>
        /// Type dpg apg.
        /// </summary>
        TYPE_DPG_APG,
        /// <summary>
        /// Type pressure switch.
        /// </summary>
        TYPE_PRESSURE_SWITCH,
        /// <summary>
        /// Type pressure transducer.
        /// </summary>
        TYPE_PRESSURE_TRANSDUCER,
        /// <summary>
        /// Type pressure transmitter.
        /// </summary>
        TYPE_PRESSURE_TRANSMITTER,
        /// <summary>
        /// Transducer.
        /// </summary>
        Transducer,
        /// <summary>
        /// Valve gauge.
        /// </summary>
        ValveGauge,
        /// <summary>
        /// Valve opening meter.
        /// </summary>
        ValveOpeningMeter,
        /// <summary>
        /// Voltage converter.
        /// </summary>
        VoltageConverter,
        /// <summary>
        /// Z.
        /// </summary>
        Z,
        /// <summary>
        /// Pressure contact gauge.
        /// </summary>
        PressureContactGauge
    }
}
