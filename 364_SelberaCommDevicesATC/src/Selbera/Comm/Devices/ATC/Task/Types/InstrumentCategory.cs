namespace Selbera.Comm.Devices.ATC.Task.Types
{
    /// <summary>
    /// The kind of an instrument.
    /// </summary>
    public enum InstrumentCategory
    {
        /// <summary>
        /// Aux i.
        /// </summary>
        AuxI,
        /// <summary>
        /// Barometer.
        /// </summary>
        BAROMETER,
        /// <summary>
        /// Bi type thermometer.
        /// </summary>
        BITypeThermometer,
        /// <summary>
        /// Balancer.
        /// </summary>
        Balancer,
        /// <summary>
        /// Bimetallic dial gauge.
        /// </summary>
        BimetallicDialGauge,
        /// <summary>
        /// Bimetallic thermometer.
        /// </summary>
        BimetallicThermometer,
        /// <summary>
        /// Bimetallic thermometers.
        /// </summary>
        BimetallicThermometers,
        /// <summary>
        /// Black body.
        /// </summary>
        BlackBody,
        /// <summary>
        /// Cny field.
        /// </summary>
        CnyField,
        /// <summary>
        /// Digit gauge.
        /// </summary>
        DIGIT_GAUGE,
        /// <summary>
        /// Di temperature.
        /// </summary>
        DITemperature,
        /// <summary>
        /// Dmm.
        /// </summary>
        DMM,
        /// <summary>
        /// Ds cat custom.
        /// </summary>
        DSCatCustom,
        /// <summary>
        /// Ds cat loop powered.
        /// </summary>
        DSCatLoopPowered,
        /// <summary>
        /// Ds cat mechanical switch.
        /// </summary>
        DSCatMechanicalSwitch,
        /// <summary>
        /// Ds cat none.
        /// </summary>
        DSCatNone,
        /// <summary>
        /// Ds cat rtd.
        /// </summary>
        DSCatRTD,
        /// <summary>
        /// Ds cat thermistor.
        /// </summary>
        DSCatThermistor,
        /// <summary>
        /// Ds cat thermocouple.
        /// </summary>
        DSCatThermocouple,
        /// <summary>
        /// Ds cat thermometer.
        /// </summary>
        DSCatThermometer,
        /// <summary>
        /// Ds cat thermometer bimetallic.
        /// </summary>
        DSCatThermometerBimetallic,
        /// <summary>
        /// Ds cat thermometer electronic.
        /// </summary>
        DSCatThermometerElectronic,
        /// <summary>
        /// Ds cat thermometer filled system.
        /// </summary>
        DSCatThermometerFilledSystem,
        /// <summary>
        /// Ds cat thermometer liquid in glass.
        /// </summary>
        DSCatThermometerLiquidInGlass,
        /// <summary>
        /// Ds cat thermometer transformer.
        /// </summary>
        DSCatThermometerTransformer,
        /// <summary>
        /// Digit gauge.
        /// </summary>
        DigitGauge,
        /// <summary>
        /// Digital differential pressure gauge.
        /// </summary>
        DigitalDifferentialPressureGauge,
        /// <summary>
        /// Digital display thermometer.
        /// </summary>
        DigitalDisplayThermometer,
        /// <summary>
        /// Digital indication thermometers.
        /// </summary>
        DigitalIndicationThermometers,
        /// <summary>
        /// Digital out.
        /// </summary>
        DigitalOut,
        /// <summary>
        /// Digital pressure gauge.
        /// </summary>
        DigitalPressureGauge,
        /// <summary>
        /// Digital thermometer.
        /// </summary>
        DigitalThermometer,
        /// <summary>
        /// Electron gauge.
        /// </summary>
        ElectronGauge,
        /// <summary>
        /// Electronic thermometer.
        /// </summary>
        ElectronicThermometer,
        /// <summary>
        /// Fan.
        /// </summary>
        Fan,
        /// <summary>
        /// Filled system gauge.
        /// </summary>
        FilledSystemGauge,
        /// <summary>
        /// Filled system thermometer.
        /// </summary>
        FilledSystemThermometer,
        /// <summary>
        /// Footswitch.
        /// </summary>
        Footswitch,
        /// <summary>
        /// Force.
        /// </summary>
        Force,
        /// <summary>
        /// Gauge.
        /// </summary>
        GAUGE,
        /// <summary>
        /// Gauge surface.
        /// </summary>
        GAUGE_SURFACE,
        /// <summary>
        /// Gauge.
        /// </summary>
        Gauge,
        /// <summary>
        /// Gauge s.
        /// </summary>
        GaugeS,
        /// <summary>
        /// Hygrometer.
        /// </summary>
        HYGROMETER,
        /// <summary>
        /// Heater.
        /// </summary>
        Heater,
        /// <summary>
        /// Hold.
        /// </summary>
        Hold,
        /// <summary>
        /// Ir source validation instrument body.
        /// </summary>
        IRSourceValidationInstrumentBody,
        /// <summary>
        /// Ir source validation instrument surface300.
        /// </summary>
        IRSourceValidationInstrumentSurface300,
        /// <summary>
        /// Industrial platinum copper resistance thermometers.
        /// </summary>
        IndustrialPlatinumCopperResistanceThermometers,
        /// <summary>
        /// Industrial thermometer.
        /// </summary>
        IndustrialThermometer,
        /// <summary>
        /// Infrared sur high temp meter10000.
        /// </summary>
        InfraredSurHighTempMeter10000,
        /// <summary>
        /// Linearity.
        /// </summary>
        Linearity,
        /// <summary>
        /// Linearity calibration.
        /// </summary>
        Linearity_Calibration,
        /// <summary>
        /// Linearity ohm.
        /// </summary>
        Linearity_OHM,
        /// <summary>
        /// Linearity volt.
        /// </summary>
        Linearity_VOLT,
        /// <summary>
        /// Liquid in glass thermometers.
        /// </summary>
        LiquidInGlassThermometers,
        /// <summary>
        /// Pressure.
        /// </summary>
        Pressure,
        /// <summary>
        /// Process out.
        /// </summary>
        ProcessOut,
        /// <summary>
        /// Rp.
        /// </summary>
        RP,
        /// <summary>
        /// Rt.
        /// </summary>
        RT,
        /// <summary>
        /// Rtd.
        /// </summary>
        RTD,
        /// <summary>
        /// Reference thermometer under test.
        /// </summary>
        ReferenceThermometer_UnderTest,
        /// <summary>
        /// Repeatability.
        /// </summary>
        Repeatability,
        /// <summary>
        /// Repeatability rdut.
        /// </summary>
        Repeatability_Rdut,
        /// <summary>
        /// Repeatability rref.
        /// </summary>
        Repeatability_Rref,
        /// <summary>
        /// Reproducibility.
        /// </summary>
        Reproducibility,
        /// <summary>
        /// Stability.
        /// </summary>
        Stability,
        /// <summary>
        /// Surface.
        /// </summary>
        Surface,
        /// <summary>
        /// Surface thermometer.
        /// </summary>
        SurfaceThermometer,
        /// <summary>
        /// Surface thermometers.
        /// </summary>
        SurfaceThermometers,
        /// <summary>
        /// Switch.
        /// </summary>
        Switch,
        /// <summary>
        /// Tc.
        /// </summary>
        TC,
        /// <summary>
        /// Tc precious.
        /// </summary>
        TC_Precious,
        /// <summary>
        /// Tg.
        /// </summary>
        TG,
        /// <summary>
        /// Temperature analog gauge.
        /// </summary>
        TemperatureAnalogGauge,
        /// <summary>
        /// Temperature controller.
        /// </summary>
        TemperatureController,
        /// <summary>
        /// Temperature gauge.
        /// </summary>
        TemperatureGauge,
        /// <summary>
        /// Temperature indication controller.
        /// </summary>
        TemperatureIndicationController,
        /// <summary>
        /// Temperature switch.
        /// </summary>
        TemperatureSwitch,
        /// <summary>
        /// Temperature transmitter.
        /// </summary>
        TemperatureTransmitter,
        /// <summary>
        /// Thermal indicator or controller.
        /// </summary>
        ThermalIndicatorOrController,
        /// <summary>
        /// Thermistor.
        /// </summary>
        Thermistor,
        /// <summary>
        /// Thermistors.
        /// </summary>
        Thermistors,
        /// <summary>
        /// Thermo couple.
        /// </summary>
        ThermoCouple,
        /// <summary>
        /// Thermocouple.
        /// </summary>
        Thermocouple,
        /// <summary>
        /// Thermometer with expansion method.
        /// </summary>
        ThermometerWithExpansionMethod,
        /// <summary>
        /// Thermometers for transformer windings.
        /// </summary>
        ThermometersForTransformerWindings,
        /// <summary>
        /// Thermometers of manometric type.
        /// </summary>
        ThermometersOfManometricType,
        /// <summary>
        /// Transformer winding thermometer.
        /// </summary>
        TransformerWindingThermometer,
        /// <summary>
        /// Transmitter.
        /// </summary>
        Transmitter,
        /// <summary>
        /// U.
        /// </summary>
        U,
        /// <summary>
        /// Undefined.
        /// </summary>
        Undefined,
        /// <summary>
        /// Unknow.
        /// </summary>
        Unknow,
        /// <summary>
        /// Voltage.
        /// </summary>
        Voltage,
        /// <summary>
        /// Er.
        /// </summary>
        er,
        /// <summary>
        /// Ev.
        /// </summary>
        ev,
        /// <summary>
        /// Iel.
        /// </summary>
        iel,
        /// <summary>
        /// Ier.
        /// </summary>
        ier,
        /// <summary>
        /// Il.
        /// </summary>
        il,
        /// <summary>
        /// Ir.
        /// </summary>
        ir,
        /// <summary>
        /// It.
        /// </summary>
        it,
        /// <summary>
        /// Vel.
        /// </summary>
        vel,
        /// <summary>
        /// Vl.
        /// </summary>
        vl,
        /// <summary>
        /// Vr.
        /// </summary>
        vr,
        /// <summary>
        /// Φemf.
        /// </summary>
        φEMF
    }
}
