using System.ComponentModel;

namespace Cal2.Dongles.Client.Interfaces
{
	/// <summary>
	/// Backed by a byte, so every value must stay within 0 to 255; the highest used is Func_None at
	/// 254. The explicit numbers leave gaps (for example 19 to 28, 50, 54 to 58), so adding a
	/// member without a number takes the next value after its predecessor and can collide with a
	/// later explicit value.
	/// </summary>
	public enum LicenseModuleType : byte
	{
		/// <summary>
		/// Each device entry's Description holds the decimal value of the Func_* member for its
		/// area, here 231 for Func_Pressure_Calibration_Enable. It must be kept in step if those
		/// values change.
		/// </summary>
		[Description("231")]
		DUT_PRESSURE_DialPressureGauge,
		[Description("231")]
		DUT_PRESSURE_ElectricDialPressureGauge,
		[Description("231")]
		DUT_PRESSURE_PreciseDialPressureGauge,
		[Description("231")]
		DUT_PRESSURE_DigitalPressureGauge,
		[Description("231")]
		DUT_PRESSURE_PressureTransmitter,
		[Description("231")]
		DUT_PRESSURE_PressureSwitch,
		[Description("231")]
		DUT_PRESSURE_PressureSensor,
		[Description("231")]
		DUT_PRESSURE_PressureController,
		[Description("231")]
		DUT_PRESSURE_Sphygmomanometer,
		[Description("231")]
		DUT_PRESSURE_LocomotivePressureGauge,
		[Description("231")]
		DUT_PRESSURE_PressureRegulator,
		[Description("231")]
		DUT_PRESSURE_IPCONVERTERS,
		[Description("231")]
		DUT_PRESSURE_AneroidBarometer,
		[Description("231")]
		DUT_PRESSURE_DigitalBarometer,
		[Description("231")]
		DUT_PRESSURE_RECOGNIZER,
		[Description("231")]
		DUT_PRESSURE_AtmosphericPressureSensor,
		[Description("231")]
		DUT_PRESSURE_SCANNER,
		[Description("231")]
		DUT_PRESSURE_BloodPressureSimulator,
		[Description("231")]
		DUT_PRESSURE_PressureRegulatorWithFlowmeter,
		/// <summary>
		/// Explicit, so the pressure entries above run from 0 to 18, and 19 to 28 stay unused.
		/// </summary>
		[Description("231")]
		ACAL_P_IND_MET = 29,
		/// <summary>
		/// Implicitly 30. The temperature entries run from 30 to 49 until the explicit 51.
		/// </summary>
		[Description("233")]
		DUT_TEMPERATURE_PerformanceTest,
		[Description("233")]
		DUT_TEMPERATURE_WorkingNobleMetalTC,
		[Description("233")]
		DUT_TEMPERATURE_WorkingBaseMetalTC,
		[Description("233")]
		DUT_TEMPERATURE_RTD,
		[Description("233")]
		DUT_TEMPERATURE_STDS,
		[Description("233")]
		DUT_TEMPERATURE_ThermistorThermometer,
		[Description("233")]
		DUT_TEMPERATURE_Indicator,
		[Description("233")]
		DUT_TEMPERATURE_Transmitter,
		[Description("233")]
		DUT_TEMPERATURE_Switch,
		[Description("233")]
		DUT_TEMPERATURE_GlassLiquidThermometer,
		[Description("233")]
		DUT_TEMPERATURE_PressureFilledThermometer,
		[Description("233")]
		DUT_TEMPERATURE_BimetalFilledThermometer,
		[Description("233")]
		DUT_TEMPERATURE_SurfaceThermometer,
		[Description("233")]
		DUT_TEMPERATURE_DigitalThermometer,
		[Description("233")]
		DUT_TEMPERATURE_ClinicalThermometer,
		[Description("233")]
		DUT_TEMPERATURE_TransformerWindingThermometer,
		[Description("233")]
		DUT_TEMPERATURE_ThermostatBath,
		[Description("233")]
		DUT_TEMPERATURE_CalibrationFurnace,
		[Description("233")]
		DUT_TEMPERATURE_MultiChannelSwitch,
		[Description("233")]
		DUT_TEMPERATURE_SPRT,
		[Description("233")]
		DUT_TEMPERATURE_InfraredThermometer = 51,
		[Description("233")]
		DUT_TEMPERATURE_MedicalElectronicThermometer,
		[Description("233")]
		DUT_TEMPERATURE_RECOGNIZER,
		[Description("233")]
		ACAL_T_IND_MET = 59,
		[Description("235")]
		DUT_PROCESS_Temperature_Switch = 62,
		[Description("235")]
		DUT_PROCESS_Flow_DeltaPressureFlowmeters,
		[Description("235")]
		DUT_PROCESS_Flow_InstantaneousFlowmeters,
		[Description("235")]
		DUT_PROCESS_Flow_FlowVolumeTotalizers,
		[Description("235")]
		DUT_PROCESS_Flow_TachometersVortexMeters,
		[Description("235")]
		DUT_PROCESS_Loop_LoopIndicators = 67,
		[Description("235")]
		DUT_PROCESS_Loop_SignalIsolatorConverters,
		[Description("235")]
		DUT_PROCESS_Loop_SensorsTransmitters,
		[Description("235")]
		DUT_PROCESS_Loop_LimitSwitchesAlarms,
		[Description("235")]
		DUT_PROCESS_New_Digital_Temperature_Indicator,
		[Description("235")]
		DUT_PROCESS_New_Temperature_MovingCoil_Indicators,
		[Description("235")]
		DUT_PROCESS_New_Temperature_Transmitter,
		[Description("235")]
		DUT_PROCESS_New_Industrial_Process_Measurement_Records,
		[Description("235")]
		DUT_PROCESS_New_Temperature_ItinerantDetector,
		[Description("235")]
		DUT_PROCESS_New_Temperature_AnalogueIndicator,
		[Description("235")]
		DUT_PROCESS_New_Temperature_Indicator,
		[Description("235")]
		DUT_PROCESS_RECOGNIZER,
		[Description("236")]
		DUT_TEMPERATURE_FIELD_EnvironmentalTestEquipment = 90,
		[Description("236")]
		DUT_TEMPERATURE_FIELD_HeatTreatmentFurnace,
		[Description("237")]
		DUT_THERMOHYGROMETER_MECHANICAL = 106,
		[Description("237")]
		DUT_THERMOHYGROMETER_DIGITAL,
		[Description("237")]
		DUT_THERMOHYGROMETER_TRANSMITTER,
		[Description("237")]
		DUT_THERMOHYGROMETER_SENSOR,
		[Description("237")]
		DUT_THERMOHYGROMETER_DEVPOINTHYGROMETER,
		[Description("237")]
		DUT_THERMOHYGROMETER_RECOGNIZER,
		[Description("237")]
		ACAL_TH_IND_MET = 119,
		[Description("238")]
		DUT_ELECTRICAL_DIGITAL_MULTIMETER_HANDHOLD = 121,
		[Description("238")]
		DUT_ELECTRICAL_RECOGNIZER,
		[Description("238")]
		DUT_ELECTRICAL_DIGITAL_MULTIMETER_BENCHTOP,
		[SubSystemLicense((byte)0, "LANG_UUTCLASS_NAME_PRESSUREINSTRUMENTS")]
		Func_Pressure_Calibration_Enable = 231,
		[SubSystemLicense((byte)1, "LANG_UUTCLASS_NAME_TEMPERATUREINSTRUMENTS")]
		Func_Temperature_Calibration_Enable = 233,
		/// <summary>
		/// Takes 234 implicitly and carries no SubSystemLicense, unlike the other Func_*_Enable
		/// members.
		/// </summary>
		Func_31XProcess_Calibration_Enable,
		[SubSystemLicense((byte)2, "LANG_UUTCLASS_NAME_PROCESS")]
		Func_Process_Calibration_Enable = 235,
		[SubSystemLicense((byte)3, "LANG_UUTCLASS_NAME_TEMPFIELD_INSTRUMENTS")]
		Func_TemperatureField_Test_Enable = 236,
		[SubSystemLicense((byte)4, "LANG_UUTCLASS_NAME_THERMO_HYGROMETER")]
		Func_Thermohygrometer_Test_Enable = 237,
		[SubSystemLicense((byte)5, "LANG_UUTCLASS_NAME_ELECTRICAL")]
		Func_Electrical_Test_Enable = 238,
		/// <summary>
		/// Sits outside every range used above.
		/// </summary>
		Func_None = 254
	}

	public enum LicenseType : ushort
	{
		Unknown = 0,
		Dongle = 1,
		/// <summary>
		/// Implicitly 2.
		/// </summary>
		License
	}

	public enum SysTrialDataType
	{
		/// <summary>
		/// Implicitly 0, with License as 1.
		/// </summary>
		Professional,
		License
	}
}
