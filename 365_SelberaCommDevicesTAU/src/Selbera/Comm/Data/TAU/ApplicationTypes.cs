using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.DMM.Data;

namespace Selbera.Comm.Data.TAU
{
    /// <summary>
    /// The application a record file belongs to.
    /// </summary>
    public enum ApplicationTypes
    {
        /// <summary>
        /// Brace stability.
        /// </summary>
        BRACEStability,
        /// <summary>
        /// Bench link.
        /// </summary>
        BenchLink,
        /// <summary>
        /// Epm calibration.
        /// </summary>
        EPMCalibration,
        /// <summary>
        /// Epm sensor calibration.
        /// </summary>
        EPMSensorCalibration,
        /// <summary>
        /// Energy group.
        /// </summary>
        EnergyGroup,
        /// <summary>
        /// Environmental test equipment.
        /// </summary>
        EnvironmentalTestEquipment,
        /// <summary>
        /// Humidity calibrator.
        /// </summary>
        HumidityCalibrator,
        /// <summary>
        /// Industrial metal thermal resistance.
        /// </summary>
        IndustrialMetalThermalResistance,
        /// <summary>
        /// Intrinsic temperature sensor.
        /// </summary>
        IntrinsicTemperatureSensor,
        /// <summary>
        /// Mw pwr pm.
        /// </summary>
        MWPwrPM,
        /// <summary>
        /// N1055 bc.
        /// </summary>
        N1055BC,
        /// <summary>
        /// N1055 ea.
        /// </summary>
        N1055EA,
        /// <summary>
        /// N11667rtf.
        /// </summary>
        N11667rtf,
        /// <summary>
        /// N11714 e 10 m hz 18 g hz.
        /// </summary>
        N11714E_10MHz_18GHz,
        /// <summary>
        /// N1913 a1.
        /// </summary>
        N1913A1,
        /// <summary>
        /// N1914 a.
        /// </summary>
        N1914A,
        /// <summary>
        /// Pm sensor calibration.
        /// </summary>
        PMSensorCalibration,
        /// <summary>
        /// Power track compensation.
        /// </summary>
        PowerTrackCompensation,
        /// <summary>
        /// Power track compensation certificate.
        /// </summary>
        PowerTrackCompensationCertificate,
        /// <summary>
        /// Rtd sensor station.
        /// </summary>
        RTDSensor_Station,
        /// <summary>
        /// Rtd sensor sword.
        /// </summary>
        RTDSensor_Sword,
        /// <summary>
        /// Space temperature field.
        /// </summary>
        SpaceTemperatureField,
        /// <summary>
        /// Standard platinum resistance temperature detector.
        /// </summary>
        StandardPlatinumResistanceTemperatureDetector,
        /// <summary>
        /// Standard pt thermocouple.
        /// </summary>
        StandardPtThermocouple,
        /// <summary>
        /// Temp calibrator.
        /// </summary>
        TempCalibrator,
        /// <summary>
        /// Temperature performance test.
        /// </summary>
        TemperaturePerformanceTest,
        /// <summary>
        /// Temperature transmitter.
        /// </summary>
        TemperatureTransmitter,
        /// <summary>
        /// Temperature transmitting tester.
        /// </summary>
        TemperatureTransmittingTester,
        /// <summary>
        /// Thermister thermometer login3 h.
        /// </summary>
        ThermisterThermometer_Login3H,
        /// <summary>
        /// Thermistors.
        /// </summary>
        Thermistors,
        /// <summary>
        /// Thermocouple sensor.
        /// </summary>
        ThermocoupleSensor,
        /// <summary>
        /// Thermocouples energizing calibration.
        /// </summary>
        ThermocouplesEnergizingCalibration,
        /// <summary>
        /// Tuning temperature controller.
        /// </summary>
        TuningTemperatureController,
        /// <summary>
        /// U2000 a315.
        /// </summary>
        U2000A315
    }
}
