using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.UUT.Constants
{
    /// <summary>
    /// The temperature instrument types the batch editor has a feature view model for, under their
    /// type IDs of UUTTypeConstant (the IDs the single-instrument feature view models name).
    /// </summary>
    public enum PredefinedUUTType
    {
        TC_Standard_6in1n = UUTTypeConstant.T_NOBLE_METAL_TC,
        TC_Transmitter_6in1n = UUTTypeConstant.T_CHEAP_METAL_TC,
        RTD_Standard_6in1n = UUTTypeConstant.T_RTD,
        STD_SPCN_Standard = UUTTypeConstant.T_NOBLE_METAL_STDS,
        Thermistor_Thermometer_Standard = UUTTypeConstant.T_THERMISTOR,
        SPRT_FreezingGasLiquidTripe = UUTTypeConstant.T_SPRT,
        GlassLiquidThermometer = UUTTypeConstant.T_GLASS_LIQUID_THERMOMETER,
        PressureFilledThermometer = UUTTypeConstant.T_PRESSURE_FILLED_THERMOMETER,
        BimetalThermometer = UUTTypeConstant.T_BIMETAL_THERMOMETER,
        SurfaceThermometer = UUTTypeConstant.T_SURFACE_THERMOMETER,
        DigitalThermometer = UUTTypeConstant.T_DIGITAL_THERMOMETER,
        ClinicalThermometer = UUTTypeConstant.T_GLASS_BODY_THERMOMETER,
        TransformerWindingThermometer = UUTTypeConstant.T_TRANSFORMER_WINDING_THERMOMETER,
        InfraredThermometer = UUTTypeConstant.T_INFRARED_THERMOMETER,
        MedicalElectronicThermometer = UUTTypeConstant.T_MEDICAL_ELECTRONIC_THERMOMETER,
        TemperatureIndicationController = UUTTypeConstant.T_INDICATOR,
        TemperatureTransmitter = UUTTypeConstant.T_TRANSMITTER,
        TemperatureSwitch = UUTTypeConstant.T_SWITCHES
    }
}
