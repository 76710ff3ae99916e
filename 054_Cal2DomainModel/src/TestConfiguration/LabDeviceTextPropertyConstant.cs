/*
 * Holds string constants for lab devices. There are device interface IDs (the "I…" values) and
 * localization keys (the "LANG_…" values) that label technical-indicator and certificate text
 * properties. Because they are const, their values are compiled into every caller, and changing
 * one needs those callers rebuilt.
 */
namespace Cal2.DomainModel.TestConfiguration
{
	public class LabDeviceTextPropertyConstant
	{
		/// <summary>
		/// The certificate keys use the CERTIFICATEINFO prefix. The OtherDevice keys below use
		/// TECHNICALINDICATOR for the same two fields.
		/// </summary>
		public const string Certificate_Measuringrange = "LANG_LABDEVICE_CERTIFICATEINFO_CERTIFICATE_MEASURINGRANGE";
		public const string Certificate_AccuracyClass = "LANG_LABDEVICE_CERTIFICATEINFO_CERTIFICATE_ACCURACYCLASS";

		public const string OtherDevice_InterfaceID = "IOtherDevice";
		public const string OtherDevice_Certificate_Measuringrange = "LANG_LABDEVICE_TECHNICALINDICATOR_CERTIFICATE_MEASURINGRANGE";
		public const string Otherdevice_Certificate_AccuracyClass = "LANG_LABDEVICE_TECHNICALINDICATOR_CERTIFICATE_ACCURACYCLASS";
		public const string OtherDevice_Other = "LANG_LABDEVICE_TECHNICALINDICATOR_OTHER";

		public const string PressureSource_InterfaceID = "IPressureSource";
		public const string PressureSource_Range = "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSURESOURCE_PRESSURERANGE";
		public const string PressureSource_TransmissionMedium = "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSURESOURCE_TRANSMISSIONMEDIUM";
		public const string PressureSource_Other = "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSURESOURCE_OTHER";

		public const string PressureGauge_InterfaceID = "IPressureGauge";
		/// <summary>
		/// This value is the PressureGauge_Accuracy key with "NUMERIC_DATA_" put in front.
		/// </summary>
		public const string PressureGauge_ObjectInterfaceID = "NUMERIC_DATA_LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY";
		public const string PressureGauge_Range = "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_PRESSURERANGE";
		public const string PressureGauge_Accuracy = "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_ACCURACY";
		public const string PressureGauge_Other = "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_OTHER";
		public const string PressureGauge_Uncertainty = "LANG_LABDEVICE_TECHNICALINDICATOR_PRESSUREGAUGE_UNCERTAINTY";

		public const string AneroidBarometerCalBox_InterfaceID = "IAneroidBarometerCalibrationBox";
		/// <summary>
		/// This value is identical to MultiSource_Range. Changing one label key does not change the
		/// other.
		/// </summary>
		public const string AneroidBarometerCalBox_Range = "LANG_LABDEVICE_TECHNICALINDICATOR_RANGE";
		/// <summary>
		/// The barometer box reuses the temperature-controller keys for fluctuation and uniformity.
		/// </summary>
		public const string AneroidBarometerCalBox_Fluctuation = "LANG_LABDEVICE_TECHNICALINDICATOR_TEMPERATURECONTROLLER_FLUCTUATION";
		public const string AneroidBarometerCalBox_Uniformity = "LANG_LABDEVICE_TECHNICALINDICATOR_TEMPERATURECONTROLLER_UNIFORMITY";

		public const string InstrumentRecognizer_InterfaceID = "IInstrumentRecognizer";
		public const string InstrumentRecognizer_Prop1 = "LANG_LABDEVICE_TECHNICALINDICATOR_NO1";
		public const string InstrumentRecognizer_Prop2 = "LANG_LABDEVICE_TECHNICALINDICATOR_NO2";
		public const string InstrumentRecognizer_Prop3 = "LANG_LABDEVICE_TECHNICALINDICATOR_NO3";

		/// <summary>
		/// These interface IDs have no property keys listed alongside them.
		/// </summary>
		public const string PlatinumThermalResistance_InterfaceID = "IPlatinumThermalResistance";
		public const string CVDSensor_InterfaceID = "ICVDSensor";
		public const string SThermocouple_InterfaceID = "ISThermocouple";
		public const string BThermocouple_InterfaceID = "IBThermocouple";
		public const string ITemperatureGauge_InterfaceID = "ITemperatureGauge";
		public const string Multimeter_InterfaceID = "IMultimeter";

		public const string MultiSource_InterfaceID = "IMultiSource";
		/// <summary>
		/// Range and accuracy are the generic TECHNICALINDICATOR keys, not device-specific ones.
		/// </summary>
		public const string MultiSource_Range = "LANG_LABDEVICE_TECHNICALINDICATOR_RANGE";
		public const string MultiSource_Accuracy = "LANG_LABDEVICE_TECHNICALINDICATOR_ACCURACY";

		public const string DewpointMeter_InterfaceID = "IDewpointMeter";

		/// <summary>
		/// These four values repeat the matching _InterfaceID constants above. Both names resolve
		/// to the same string.
		/// </summary>
		public const string IBThermocouple = "IBThermocouple";
		public const string ISThermocouple = "ISThermocouple";
		public const string IPlatinumThermalResistance = "IPlatinumThermalResistance";
		public const string ICVDSensor = "ICVDSensor";
	}
}
