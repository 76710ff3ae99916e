using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.UUT.Constants
{
    /// <summary>
    /// Instrument kinds the instrument editors and the instrument import tell apart, under the type
    /// IDs of UUTTypeConstant. The kinds that no type of UUTTypeConstant stands for (the zero and
    /// extended variants, the numbered thermocouples, the standard point meter) keep numbers below
    /// zero, which no instrument type has, so no instrument is taken for them.
    /// </summary>
    public enum UUTTypeEnum
    {
        Gauge_Normal = UUTTypeConstant.P_DIAL_PRESSURE_GAUGE,
        DigitalIndicator = UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE,
        TempMeasurementInstrment = UUTTypeConstant.T_INDICATOR,
        TempTransducerInstrment = UUTTypeConstant.T_TRANSMITTER,
        TempSwitchInstrment = UUTTypeConstant.T_SWITCHES,

        Process_DigitalIndicator = UUTTypeConstant.PRO_DIGITAL_INDICATOR,
        Process_TemperatureTransmitter = UUTTypeConstant.PRO_TRANSMITTER,
        Process_TemperatureSwitch = UUTTypeConstant.PRO_TEMPERATURE_SWITCH,
        Process_CircuitDetector = UUTTypeConstant.PRO_TEMPERATURECIRCUITDETECTOR,
        Process_MeasurementRecorder = UUTTypeConstant.PRO_MEASUREMENTRECORDER,
        Process_Display = UUTTypeConstant.PRO_TEMPERATURE_DISPLAY,
        Process_MovingCoil = UUTTypeConstant.PRO_MOVINGCOIL_INDIATOR,
        Process_AnalogIndicator = UUTTypeConstant.PRO_ANALOGUE_INDICATOR,

        AnalogIndicator = -1,
        MovingCoilInstrument = -2,
        DigitalIndicator_zero = -3,
        DigitalIndicator_zero_extend = -4,
        StandardTempPointMeter = -5,
        TempCouple0 = -6,
        TempCouple2 = -7,
        TempCouple3 = -8,
        ConductorRes2 = -9,
        TempMeasurementInstrment_Zero = -10,
        TempMeasurementInstrment_Zero_extend = -11,
        TempTransducerInstrment_Zero = -12,
        TempTransducerInstrment_Zero_extend = -13,
        TempSwitchInstrment_zero = -14,
        TempSwitchInstrment_zero_extend = -15,
        /// <summary>
        /// Types the test solutions (095) name, for which the code base knows no ID (UUTTypeConstant
        /// and UUTType.xml have none): values no configured type has.
        /// </summary>
        RecognitionTemperatureCalibrator = int.MinValue + 60,
        HumidityGenerator = int.MinValue + 61,
        DewPointTransmitterVerificationDevice = int.MinValue + 62,
        /// <summary>
        /// The temperature input sub-type the process transmitter program (154) gives a scanned HART
        /// transmitter; no file gives its ID, so no configured sub-type has this value.
        /// </summary>
        Temperature_IndicatorOrSwitch = int.MinValue + 101
    }
}
