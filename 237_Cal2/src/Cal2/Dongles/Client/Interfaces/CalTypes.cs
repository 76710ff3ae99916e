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
		Func_None = 254,
		/// <summary>Same as <see cref="Func_Pressure_Calibration_Enable"/>.</summary>
		PressureCalibrationSubsystem = Func_Pressure_Calibration_Enable,
		/// <summary>Same as <see cref="Func_Temperature_Calibration_Enable"/>.</summary>
		TemperatureCalibrationSubsystem = Func_Temperature_Calibration_Enable,
		/// <summary>Same as <see cref="Func_Thermohygrometer_Test_Enable"/>.</summary>
		HumidityCalibrationSubsystem = Func_Thermohygrometer_Test_Enable,
		/// <summary>Same as <see cref="Func_Electrical_Test_Enable"/>.</summary>
		ElectronicCalibrationSubsystem = Func_Electrical_Test_Enable,
		/// <summary>Same as <see cref="ACAL_P_IND_MET"/>.</summary>
		Pressure_Ind = ACAL_P_IND_MET,
		/// <summary>Same as <see cref="ACAL_T_IND_MET"/>.</summary>
		Temperature_ind = ACAL_T_IND_MET,
		/// <summary>Same as <see cref="ACAL_TH_IND_MET"/>.</summary>
		Thermohygrometer_Ind = ACAL_TH_IND_MET,
		// The modules below are named by their callers; each takes the next free value (the numbers
		// are bit indices in the licence, which no file here gives).
		ThermaCouple = 19,
		DUT_TEMPERATURE_SimulationOfResistance = 20,
		DUT_TEMPERATURE_SimulationTemp = 21,
		Func_Thermohygrometer_Humidity_Enable = 22,
		Func_Electrical_ElecCurrav_powersupplymeter_Enable = 23,
		Func_Electrical_ElecCurrav_powermeter_Enable = 24,
		Func_Integral_Enable = 25,
		Func_Field_Meteorological_Enable = 26,
		Func_Field_Meteorological_Field_Electrical_Enable = 27,
		Func_Field_Meteorological_Field_Pressure_Enable = 28,
		Func_Field_Meteorological_Field_Temperature_and_Humidity_Enable = 50,
		ElectricalInstruments_Ampere = 54,
		ElectricalInstruments_Power = 55,
		ElectricalInstruments_Voltage = 56,
		Pressure_UqcOrUds = 57,
		Pressure_UqpOrUdpOrUdd = 58,
		Pressure_UdsOrUcsOrUds = 60,
		Pressure_UdpOrUdd = 61,
		Pressure_UcpOrMcpOrMpp = 79,
		Pressure_MpmOrMpm200 = 80,
		Pressure_UqdOrUdd = 81,
		Pressure_M101 = 82,
		Pressure_LpgOrLpdOrLps = 83,
		Pressure_ExtHp = 84,
		Pressure_MpgOrMpdOrMps = 85,
		Pressure_HpmOrHpm200 = 86,
		Pressure_Hps = 87,
		Pressure_RpmOrRpmlOrHpm110 = 88,
		Pressure_Hpg = 89,
		Pressure_RpgOrRpstS = 92,
		Pressure_Dpg = 93,
		Pressure_Lsp = 94,
		Pressure_Abs = 95,
		Process_Ampere = 96,
		Process_Analytical = 97,
		Process_Conductivity = 98,
		Process_CoriolisFlowMeter = 99,
		Process_Energy = 100,
		Process_FieldConfigure = 101,
		Process_FlowProver = 102,
		Process_Frequency = 103,
		Process_HartProcessMeasurement = 104,
		Process_InductiveFlowMeter = 105,
		Process_PowerTransducers = 112,
		Process_Pulse = 113,
		Process_Resistance = 114,
		Process_Thermal = 115,
		Process_Turbine = 116,
		Process_Ultrasonic = 117,
		Process_Voltage = 118,
		Temperature_Alcohol_thermometer = 120,
		Temperature_Bourdon_bimetallic_thermometer = 124,
		Temperature_Clinical_thermometer = 125,
		Temperature_Fluidized_bath = 126,
		Temperature_Hart_temperature = 127,
		Temperature_Humidity = 128,
		Temperature_PtRes = 129,
		Temperature_Standard = 130,
		Temperature_Standard_thermometer = 131,
		Temperature_Tchs = 132,
		Temperature_Temperature_checker = 133,
		Temperature_Temperature_controller = 134,
		Temperature_Temperature_indicator = 135,
		Temperature_Temperature_sensors = 136,
		Temperature_Temperature_transmitter = 137,
		Temperature_Thermal_resistors = 138,
		Temperature_Thermocouple = 139,
		Temperature_Thermometer_resistance = 140,
		Temperature_Transportation_thermometer = 141,
		Temperature_Turning_fork_thermometer = 142,
		Temperature_dpg = 143,
		Thermohygrometer_DownstreamMirrorDewPointHygrometer = 144,
		Thermohygrometer_EnvironmentHumidityMeter = 145,
		Thermohygrometer_EnvironmentMonitor = 146,
		Thermohygrometer_HumidityThermometer = 147,
		Thermohygrometer_SoilMoistureThermometer = 148,
		Thermohygrometer_StandardHumidityMeter = 149,
		ALARM_TRIGGER = 150,
		RunCheck = 151,
		TemperatureCheck = 152,
		PFModule = 153,
		ACal500Family_CT2_Series = 154,
		ProModuleBase = 155,
		ACALAutoOutputSourceControl = 156,
		ElectricalPressureCalibration = 157,
		PressureGaugeWithIntelligentSensor = 158,
		PressureSwitchWithIntelligentSensor = 159,
		PressureTransmitterIntelligentSensor = 160,
		/// <summary>The temperature system module (the portable temperature system's licence, 095).</summary>
		温度系统 = 161,
		/// <summary>The thermo-hygrometer module, which offers humidity generators in test solutions (095).</summary>
		温湿度仪 = 162,
		/// <summary>The module under which test-solution slots hide the filtered device interfaces (095).</summary>
		L08461D22 = 163,
		/// <summary>The intelligent recognizer row of the calibration settings (169); the next free value.</summary>
		CalibrationSettings_IntelligentRecognizer = 164,
		/// <summary>The pressure meter recognition module the login (177) names; a free value (215 on).</summary>
		PressureMeterRecognition = 165,
		/// <summary>A recognition module the login (177) names; a free value (215 on).</summary>
		DemoRecognition = 166,
		/// <summary>The electrical recognition module the login (177) names; a free value (215 on).</summary>
		ElectricRecognition = 167,
		/// <summary>A recognition module the login (177) names; a free value (215 on).</summary>
		RecognitionDemo = 168,
		/// <summary>A recognition module the login (177) names; a free value (215 on).</summary>
		RecognitionDemoEnhanced = 169,
		/// <summary>A MET module the login (177) names; a free value (215 on).</summary>
		MET = 170,
		/// <summary>A MET module the login (177) names; a free value (215 on).</summary>
		METDemo = 171,
		/// <summary>A MET module the login (177) names; a free value (215 on).</summary>
		MetEdition = 172,
		/// <summary>The multi-impact test system module 3 the login (177) names; a free value (215 on).</summary>
		多冲测试系统模块3 = 173,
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
		License,
		/// <summary>A name the callers use; next free value.</summary>
		CAL = 2,
		/// <summary>A name the callers use; next free value.</summary>
		Device = 3,
		/// <summary>A name the callers use; next free value.</summary>
		Standard = 4,
		/// <summary>A name the callers use; next free value.</summary>
		Processes = 5,
		/// <summary>A name the callers use; next free value.</summary>
		AutoTest = 6,
	}
}
