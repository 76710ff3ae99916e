/*
 * Fills each unit-under-test configuration's calibration item list based on its industry standard,
 * its device type and, for several types, one fixed configuration ID. Init walks the collection
 * and replaces each matching configuration's CalibrationItemList with a list built by a getter.
 * Configurations that fall through every branch keep whatever list they already had. The getters
 * shown here build one set of items for each service condition that
 * ServiceConditionType.GetServiceConditionType returns. Each item carries a code, a display name,
 * a resource key, an icon name and the statuses a user may pick, and the getter then sets default
 * SelectedStatus values. The string constants are the item codes those getters write into Code and
 * that the default-status filters match on.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Common;
using Cal2.LabelComponent;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;

namespace Cal2.DataAccess.Config
{
    /// <summary>
    /// 加载测试项目配置
    /// </summary>
    public partial class CalibrationItemHelper
    {
        #region 在此文件中已经存在实现的校准项，不可再次定义

        /// <summary>
        /// These values are written into CalibrationItem.Code, and the filters in
        /// GetProCircuitDetectorCalibrationItems compare Code by exact string equality. The filters
        /// therefore match on the text of a value, not on the constant's name, and changing a value
        /// changes which items the filters reach. Some getters use literal codes such as
        /// "StaticPressureRange" instead of a constant, so not every code an item can carry is
        /// listed here.
        /// </summary>
        public const string CONCLUSION = "Conclusion";
        public const string READINGERROR_CHECK = "ReadingError";
        public const string APPEARANCE_CHECK = "AppearanceCheck";
        public const string STABILITY_CHECK = "Stability";
        public const string INSULATION_RESISTANCE = "InsulationResistance";
        /// <summary>
        /// This is a separate code from INSULATION_RESISTANCE. The in-service filter in
        /// GetProCircuitDetectorCalibrationItems matches only the exact INSULATION_RESISTANCE text,
        /// so an item carrying this code would not be switched to NeverCalibration by it.
        /// </summary>
        public const string INSULATION_RESISTANCE_HIGH = "InsulationResistance_High";
        public const string INSULATION_STRENGTH = "InsulationStrength";
        public const string ELECTRODE_DIAMETER = "ElectrodeDiameter";
        public const string STABILITY_ERROR = "StabilityError";
        public const string KEEP_WORKING = "KeepWorking";
        public const string SET_POINT_DEVIATION = "SetPointDeviation";
        public const string DIFFERENTIAL_GAP = "DifferentialGap";
        public const string INDICATOR_SMOTHNESS = "IndicatorSmothness";
        public const string ZERO_ERROR = "ZeroError";
        public const string TAPPED_CHANGES = "TappedChanges";
        public const string HYSTERESIS_ERROR = "HysteresisError";
        public const string NON_LINEAR = "NonLinear";
        public const string STATIC_PRESSURE_ZERO = "StaticPressureZero";
        public const string TIGHTNESS = "Tightness";
        public const string PRESSURE_CONTROL_RANGE = "PressureControlRange";
        public const string REPEATABILITY_ERROR = "RepeatabilityError";
        public const string LINEARITY = "Linearity";
        public const string ZERO_SHIFT = "ZeroShift";
        public const string STATIC_PRESSURE = "StaticPressure";
        public const string CURVE_CONFORMITY = "CurveConformity";

        /// <summary>
        /// These codes join the same flat set as those above. Nothing in the code shown groups them
        /// by device type, so one code may be shared by items of several device types.
        /// </summary>
        public const string CONTROL_STABILITY = "ControlStability";
        public const string STABLE_DURATION_TIME = "StableDurationTime";
        public const string CONTROL_RESPONSE_TIME = "ControlResponseTime";
        public const string SENSITIVITY = "Sensitivity";
        public const string SAFETY_VALVE = "SafetyValve";
        public const string ADDITIONAL_FUNCTION = "AdditionalFunction";
        public const string TUBECONNECTIVITY = "TubeConnectivity";
        public const string VIBRATION_DURABILITY = "VibrationDurability";
        public const string AIR_PRESSURE_CHANGE = "Airpressurechange";
        public const string OTHER_DEMANDS = "OtherDemands";
        public const string TEMPERATURE_COEFFICIENT = "TemperatureCoefficient";
        public const string BAROMETER_SUPPLEMENTARY_CORRECTED_VALUE = "BarometerSupplementaryCorrectedValue";
        public const string FUNCTION_CHECK = "FunctionCheck";

        public const string SELFHEATING_EFFECT = "SelfHeatingEffect";
        public const string ANNEALING = "Annealing";
        public const string SWITCH_REPEATABILITY_ERROR = "SwitchRepeatabilityError";

        public const string SCALE_AND_MARK = "ScaleAndMark";
        public const string GLASS_ROD = "GlassRod";
        public const string INTERNALSCALE_AND_CASING = "InternalScaleAndCasing";
        public const string TOPOFCLINICAL_THERMOMETER = "TopOfClinicalThermometer";
        public const string BULB = "Bulb";
        public const string TEMPERATURE_FLUID = "TemperatureFluid";
        public const string THERMAL_SIMULATION = "ThermalSimulation";
        public const string TIME_CONSTANT = "TimeConstant";
        public const string TELETRANSMISSION_SIGNAL = "TeletransmissionSignal";
        public const string OTHER_CHECK = "OtherCheck";
        public const string ELECTIC_CONTACT_READING_ERROR = "ElectricContactReadingError";

        public const string OVER_UNDER_SHOOT = "OverUnderShoot";
        #endregion 在此文件中已经存在实现的校准项，不可再次定义

        /// <summary>
        /// The process pressure indicator and process pressure transmitter types: the product
        /// (UUTTypeConstant, Configs/UUTType.xml) has no type ID for them, so no configuration is
        /// of them and their branches below are never taken.
        /// </summary>
        private static readonly int? PRO_PRESSURE_INDICATOR = null;
        private static readonly int? PRO_PRESSURE_TRANSMITTER = null;

        /// <summary>
        /// Works in place and returns nothing: the caller's configurations are mutated, and an
        /// empty collection leaves nothing to do. A null collection throws when foreach starts, and
        /// a null element throws when its StandardType is read. Running Init twice on the same
        /// configurations replaces each matched list with a newly built one, which discards any
        /// SelectedStatus changes made in between.
        /// </summary>
        public static void Init(ObservableCollection<UUTConfiguration> uutConfigList)
        {
            // Each configuration is handled on its own, and no state carries from one iteration to
            // the next. The order of the collection therefore does not affect any result.
            foreach (var uutConfig in uutConfigList)
            {
                // Only JJG and ISO17025 are handled. A configuration with any other StandardType
                // passes through untouched and keeps its existing list.
                if (uutConfig.StandardType == IndustryStandardType.JJG)
                {
                    // This check runs before any type test. A configuration that it flags is
                    // skipped in full and keeps its prior list, even when its UUTTypeID would
                    // match one of the branches below. The skip applies only inside the JJG
                    // branch; ISO17025 configurations are never checked this way.
                    if (UUTConfigurationIDManager.IsConfigurationBaseOnJJF1098_2003(uutConfig.ID))
                    {
                        continue;
                    }
                    //压力类计量器具
                    if (uutConfig.UUTTypeID == UUTTypeConstant.P_DIAL_PRESSURE_GAUGE)
                        uutConfig.CalibrationItemList = GetDialPressureGaugeCalibrationItems();
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE)
                        uutConfig.CalibrationItemList = GetElectricDialPressureGaugeCalibrationItems();
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.P_PRECISE_DIAL_PRESSURE_GAUGE)
                        uutConfig.CalibrationItemList = GetPreciseDialPressureGaugeCalibrationItems();
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE)
                    {
                        // IsConfigurationOf is tested against one fixed configuration ID. A match
                        // gets the 2019 item list, and every other digital pressure gauge
                        // configuration falls through to the 2005 list. A new digital-gauge
                        // configuration therefore defaults to the 2005 list unless another ID test
                        // is added here.
                        if (uutConfig.IsConfigurationOf("9D6C2F834ECD44E1819269782368E521"))
                            uutConfig.CalibrationItemList = GetJJG875_2019DigitalPressureGaugeCalibrationItems();
                        else
                            uutConfig.CalibrationItemList = GetJJG875_2005DigitalPressureGaugeCalibrationItems();
                    }
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.P_TRANSMITTER)
                    {
                        // This follows the same two-way pattern as the digital gauge. One
                        // configuration ID selects the 2019 transmitter list, and every other
                        // transmitter configuration gets the 2004 list.
                        if (uutConfig.IsConfigurationOf("BAE8C3EB518F4074ADCB4C645D90C3C3"))
                            uutConfig.CalibrationItemList = GetJJG882_2019PressureTransmitterCalibrationItems();
                        else
                            uutConfig.CalibrationItemList = GetJJG882_2004PressureTransmitterCalibrationItems();
                    }
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.P_SWITCHES)
                        uutConfig.CalibrationItemList = GetPressureSwitchCalibrationItems();
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.P_SENSOR)
                        uutConfig.CalibrationItemList = GetPressureSensorCalibrationItems();
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.P_CONTROLLER)
                        uutConfig.CalibrationItemList = GetPressureControllerCalibrationItems();
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.P_SPHYGMOMANOMETER)
                        uutConfig.CalibrationItemList = GetSphygmomanometerCalibrationItems();
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATOR)
                        uutConfig.CalibrationItemList = GetPressureRegulatorCalibrationItems();
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATORS_WITH_FLOWMETER)
                        uutConfig.CalibrationItemList = GetPressureRegulatorWithFlowmeterCalibrationItems();
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.P_LOCOMOTIVEPRESSUREGAUGE)
                        uutConfig.CalibrationItemList = GetLocomotivePressureGaugeCalibrationItems();
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.P_IPCONVERTERS)
                        uutConfig.CalibrationItemList = GetIPConvertersCalibrationItems();
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.P_ANEROID_BAROMETER)
                        uutConfig.CalibrationItemList = GetAneroidBarometerCalibrationItems();
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.P_DIGITAL_BAROMETER)
                        uutConfig.CalibrationItemList = GetDigitalBarometerCalibrationItems();
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.P_ATMOSPHERIC_PRESSURE_SENSOR)
                        uutConfig.CalibrationItemList = GetAtmosphericPressureSensorCalibrationItems();
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.P_PRESSURE_SCANNER)
                        uutConfig.CalibrationItemList = GetPressureScannerCalibrationItems();
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.P_BLOOD_PRESSURE_SIMULATOR)
                        uutConfig.CalibrationItemList = GetBloodPressureSimulatorCalibrationItems();

                    //温度类计量器具
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.T_NOBLE_METAL_TC)
                    {
                        // One configuration ID sends this noble-metal thermocouple type to
                        // GetCheapMetalTCCalibrationItemsGB. That is the same getter one of the
                        // cheap-metal IDs below selects, so both configurations receive lists
                        // built by the same method. Every other noble-metal configuration gets
                        // GetNobleMetalTCCalibrationItems.
                        if (uutConfig.IsConfigurationOf("08B488CE67AF4EDF8139C75A93F7EE44"))
                            uutConfig.CalibrationItemList = GetCheapMetalTCCalibrationItemsGB();
                        else
                            uutConfig.CalibrationItemList = GetNobleMetalTCCalibrationItems();
                    }

                    else if (uutConfig.UUTTypeID == UUTTypeConstant.T_CHEAP_METAL_TC)
                    {
                        // The IDs are tested in sequence and the first match wins. Two different
                        // IDs, this one and the last one tested, both lead to
                        // GetSheathedTCCalibrationItems. A cheap-metal configuration that matches
                        // none of the seven IDs gets the default GetCheapMetalTCCalibrationItems
                        // list.
                        if (uutConfig.IsConfigurationOf("EED14C8B3E2C42D6998B566F733212EE"))
                            uutConfig.CalibrationItemList = GetSheathedTCCalibrationItems();
                        else if (uutConfig.IsConfigurationOf("D77E89BFBD5F40F08780F5028C5C5C63"))
                            uutConfig.CalibrationItemList = GetTTCCalibrationItems();
                        else if (uutConfig.IsConfigurationOf("8365C7234A00443A8496B72C5809DF54"))
                            uutConfig.CalibrationItemList = GetCheapMetalTCCalibrationItems2017();
                        else if (uutConfig.IsConfigurationOf("C838563C49CA413E94C802405BC87756"))
                            uutConfig.CalibrationItemList = GetCheapMetalTCCalibrationItemsGB();
                        else if (uutConfig.IsConfigurationOf("55F2FB22AF624B67A75336ACCAD34E97"))
                            uutConfig.CalibrationItemList = GetCheapMetalTCCalibrationItems2022();
                        else if (uutConfig.IsConfigurationOf("722851237ED945D3810AF753B3E9199C"))
                            uutConfig.CalibrationItemList = GetCheapMetalTCCalibrationItems_JJF1176_2007();
                        else if (uutConfig.IsConfigurationOf("5C88FCE586CB4249A4A9EAFD6A777E1E"))
                            uutConfig.CalibrationItemList = GetSheathedTCCalibrationItems();
                        else
                            uutConfig.CalibrationItemList = GetCheapMetalTCCalibrationItems();
                    }

                    else if (uutConfig.UUTTypeID == UUTTypeConstant.T_RTD)
                    {
                        // The second ID here selects GetMETRTDCalibrationItems, which is also
                        // chosen for one digital-thermometer configuration further down. Editing
                        // that getter changes both configurations at once. Unmatched RTD
                        // configurations get GetRTDCalibrationItems.
                        if (uutConfig.IsConfigurationOf("C5E1322A01564C90A67D0D70B96F5227"))
                            uutConfig.CalibrationItemList = GetRTDCalibrationItemsGB();
                        else if (uutConfig.IsConfigurationOf("A61C201764414593B12807AC83035A6B"))
                            uutConfig.CalibrationItemList = GetMETRTDCalibrationItems();
                        else
                            uutConfig.CalibrationItemList = GetRTDCalibrationItems();
                    }
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.T_SPRT)
                        uutConfig.CalibrationItemList = GetSPRTCalibrationItems();
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.T_NOBLE_METAL_STDS)
                    {
                        // This if/else-if has no final else. A standard-thermocouple configuration
                        // whose ID matches neither value keeps the list it had before Init ran.
                        if (uutConfig.IsConfigurationOf("AD59DD0EFC1F45BE867A7CF424341363"))
                            uutConfig.CalibrationItemList = GetSTDSTCCalibrationItems();
                        else if (uutConfig.IsConfigurationOf("6C943AA1C52C436799FD29155A0C9A65"))
                            uutConfig.CalibrationItemList = GetSTDS2022TCCalibrationItems();
                    }
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.T_THERMISTOR)
                        uutConfig.CalibrationItemList = GetThermistorCalibrationItems();

                    else if (uutConfig.UUTTypeID == UUTTypeConstant.T_INDICATOR)
                        uutConfig.CalibrationItemList = GetIndicationControllerCalibrationItems();
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.T_TRANSMITTER)
                    {
                        // A single ID selects the 2025 transmitter list. All other temperature
                        // transmitter configurations get
                        // GetTemperatureTransmitterCalibrationItems.
                        if (uutConfig.IsConfigurationOf("9528DE827C8841B1BFB2871FF6353382"))
                            uutConfig.CalibrationItemList = GetTemperatureTransmitterCalibrationItems_2025();
                        else
                            uutConfig.CalibrationItemList = GetTemperatureTransmitterCalibrationItems();
                    }
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.T_SWITCHES)
                    {
                        // A single ID selects the 2017 switch list. All other temperature switch
                        // configurations get GetTemperatureSwitchCalibrationItems, which is also
                        // the list Get_ProTemperatureSwitch_CalibrationItems returns.
                        if (uutConfig.IsConfigurationOf("6494B16C7013471CAE34A987CD57574B"))
                            uutConfig.CalibrationItemList = GetTemperatureSwitch2017CalibrationItems();
                        else
                            uutConfig.CalibrationItemList = GetTemperatureSwitchCalibrationItems();
                    }
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.T_GLASS_LIQUID_THERMOMETER)
                        uutConfig.CalibrationItemList = GetGlassLiquidThermometerCalibrationItems();
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.T_PRESSURE_FILLED_THERMOMETER)
                    {
                        // Both outcomes are tied to a specific ID, and there is no fallback. A
                        // pressure-filled thermometer configuration with any other ID keeps its
                        // existing list.
                        if (uutConfig.IsConfigurationOf("FDC803CBC30B47FAA1ACCA21277791AD"))
                            uutConfig.CalibrationItemList = GetPressureFilledThermometerCalibrationItems();
                        else if (uutConfig.IsConfigurationOf("312066230C7C4820831ABD7436F4A259"))
                            uutConfig.CalibrationItemList = GetPressureFilledThermometer2021CalibrationItems();
                    }
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.T_BIMETAL_THERMOMETER)
                    {
                        // Both outcomes are tied to a specific ID, and there is no fallback.
                        // Bimetal thermometer configurations with other IDs are left unchanged.
                        if (uutConfig.IsConfigurationOf("63AC559F914C4348905E8A84DCAB1451"))
                            uutConfig.CalibrationItemList = GetBimetalThermometerCalibrationItems();
                        else if (uutConfig.IsConfigurationOf("FA903F126F7B4F1DA97A4548987D5137"))
                            uutConfig.CalibrationItemList = GetBimetalThermometer2021CalibrationItems();
                    }
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.T_SURFACE_THERMOMETER)
                        uutConfig.CalibrationItemList = GetSurfaceThermometerCalibrationItems();
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.T_GLASS_BODY_THERMOMETER)
                        uutConfig.CalibrationItemList = GetClinicalThermometerCalibrationItems();
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.T_TRANSFORMER_WINDING_THERMOMETER)
                    {
                        // The three IDs choose among the 2016 winding list, the original winding
                        // list and the oil-thermometer list, even though all three share this one
                        // type ID. Any other ID under this type leaves the list untouched.
                        if(uutConfig.IsConfigurationOf("D591592EDDD24CDF8DDB12A861FC48E2"))
                            uutConfig.CalibrationItemList = GetTransformerWindingThermometerCalibrationItems();
                        else if(uutConfig.IsConfigurationOf("3A0EB93174C045AD86D7A2CE34A87A99"))
                            uutConfig.CalibrationItemList = GetTransformerWindingThermometer2016CalibrationItems();
                        else if(uutConfig.IsConfigurationOf("A613E339B43643D38331920390454680"))
                            uutConfig.CalibrationItemList = GetTransformerOilThermometerCalibrationItems();
                    }
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.T_INFRARED_THERMOMETER)
                    {
                        // Each of the two IDs selects either the ear or the body infrared list.
                        // There is no else, so other infrared configurations keep their prior
                        // list.
                        if(uutConfig.IsConfigurationOf("0A48B4DC5BA74A2A93C82F4CF0A65B68"))
                            uutConfig.CalibrationItemList = GetInfraredEarThermometerCalibrationItems();
                        else if(uutConfig.IsConfigurationOf("6D0F6EB4B7104B5EA320FC5317FD0488"))
                            uutConfig.CalibrationItemList = GetInfraredBodyThermometerCalibrationItems();
                    }
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.T_MEDICAL_ELECTRONIC_THERMOMETER)
                        uutConfig.CalibrationItemList = GetMedicalElectronicThermometerCalibrationItems();
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.T_DIGITAL_THERMOMETER)
                    {
                        // The first ID reuses GetMETRTDCalibrationItems, the same getter one RTD
                        // ID selects above. The second ID selects the JJF1171 list, and anything
                        // else gets GetDigitalThermometerCalibrationItems.
                        if (uutConfig.IsConfigurationOf("558AF893663D4F2DBABBA45BC3478648"))
                            uutConfig.CalibrationItemList = GetMETRTDCalibrationItems();
                        else if (uutConfig.IsConfigurationOf("F037A49FC65547BAB964216B74653652"))
                            uutConfig.CalibrationItemList = GetJJF1171DigitalThermometerCalibrationItems();
                        else
                            uutConfig.CalibrationItemList = GetDigitalThermometerCalibrationItems();
                    }

                    else if (uutConfig.UUTTypeID == UUTTypeConstant.PRO_RTD_INDICATOR)
                        uutConfig.CalibrationItemList = Get_ProRTDIndicator_CalibrationItems();
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.PRO_TC_INDICATOR)
                        uutConfig.CalibrationItemList = Get_ProTCIndicator_CalibrationItems();
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.PRO_TRANSMITTER)
                    {
                        // One ID selects the JJF1183_2025 list, and all other PRO_TRANSMITTER
                        // configurations get GetProTransmitterCalibrationItems.
                        if (uutConfig.IsConfigurationOf("261A1A8BD4374AFC86E6728217FD4E82"))
                            uutConfig.CalibrationItemList = GetJJF1183_2025ProTransmitterCalibrationItems();
                        else
                            uutConfig.CalibrationItemList = GetProTransmitterCalibrationItems();
                    }
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.PRO_DIGITAL_INDICATOR)
                        uutConfig.CalibrationItemList = Get_ProDigitalIndicator_CalibrationItems();
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.PRO_TEMPERATURE_SWITCH)
                        uutConfig.CalibrationItemList = Get_ProTemperatureSwitch_CalibrationItems();
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.PRO_TEMPERATURECIRCUITDETECTOR) // [回路检测器]
                        uutConfig.CalibrationItemList = GetProCircuitDetectorCalibrationItems();
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.PRO_MEASUREMENTRECORDER) // [测量巡检记录仪]
                        uutConfig.CalibrationItemList = GetProMeasurementRecorderCalibrationItems();
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.PRO_TEMPERATURE_DISPLAY)  // [温度显示表]
                        uutConfig.CalibrationItemList = GetProTemperatureDisplayCalibrationItems();
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.PRO_MOVINGCOIL_INDIATOR)  // [动圈表]
                        uutConfig.CalibrationItemList = GetProMovingCoilIndicatorCalibrationItems();
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.PRO_ANALOGUE_INDICATOR)  // [模拟量显示报警仪器]
                        uutConfig.CalibrationItemList = Get_ProAnalogueIndicator_CalibrationItems();
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.PRO_TEMPERATURE_CONTROLLER)  // [温度控制表]
                        uutConfig.CalibrationItemList = Get_ProTemperatureController_CalibrationItems();
                    else if (uutConfig.UUTTypeID == PRO_PRESSURE_INDICATOR)  // [压力显示表]
                        uutConfig.CalibrationItemList = new ObservableCollection<CalibrationItem>();
                    else if (uutConfig.UUTTypeID == PRO_PRESSURE_TRANSMITTER)  // [压力变送器]
                        uutConfig.CalibrationItemList = new ObservableCollection<CalibrationItem>();

                    //温湿度类计量器具
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.TH_DIGITAL)
                        uutConfig.CalibrationItemList = GetDigitalThermohygrometerCalibrationItems();
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.TH_MECHANICAL)
                        uutConfig.CalibrationItemList = GetMechanicalThermohygrometerCalibrationItems();
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.TH_TRANSMITTER)
                        uutConfig.CalibrationItemList = GetTemperatureHumidityTransmitterCalibrationItems();
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.TH_SENSOR)
                        uutConfig.CalibrationItemList = GetHumiditySensorCalibrationItems();
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.TH_DEWPOINTMETER)
                        uutConfig.CalibrationItemList = GetDewPointHygrometerCalibrationItems();
                }
                else if (uutConfig.StandardType == IndustryStandardType.ISO17025)
                {
                    //压力类计量器具
                    if (uutConfig.UUTTypeID == UUTTypeConstant.P_DIAL_PRESSURE_GAUGE)
                    {
                        // The ISO17025 side covers nine device types with no configuration-ID
                        // tests. A configuration of any other type under ISO17025 keeps its
                        // existing list.
                        uutConfig.CalibrationItemList = Get17025DialPressureGaugeCalibrationItems();
                    }
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE)
                    {
                        uutConfig.CalibrationItemList = Get17025ElectricDialPressureGaugeCalibrationItems();
                    }
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE)
                    {
                        uutConfig.CalibrationItemList = Get17025DigitalPressureGaugeCalibrationItems();
                    }
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.P_TRANSMITTER)
                    {
                        uutConfig.CalibrationItemList = Get17025PressureTransmitterCalibrationItems();
                    }
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.P_DIGITAL_BAROMETER)
                    {
                        uutConfig.CalibrationItemList = Get17025DigitalBarometerCalibrationItems();
                    }
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.P_SENSOR)
                    {
                        // Pressure sensor configurations under ISO17025 are given the same getter
                        // as the digital barometer just above. Both types receive lists built by
                        // Get17025DigitalBarometerCalibrationItems.
                        uutConfig.CalibrationItemList = Get17025DigitalBarometerCalibrationItems();
                    }
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.P_IPCONVERTERS)
                    {
                        uutConfig.CalibrationItemList = Get17025IPConvertersCalibrationItems();
                    }
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.P_ATMOSPHERIC_PRESSURE_SENSOR)
                    {
                        uutConfig.CalibrationItemList = Get17025AtmosphericPressureSensorCalibrationItems();
                    }
                    else if (uutConfig.UUTTypeID == UUTTypeConstant.P_PRESSURE_SCANNER)
                    {
                        uutConfig.CalibrationItemList = Get17025PressureScannerCalibrationItems();
                    }
                }
            }
        }

        /// <summary>
        /// 血压模拟器校准项
        /// </summary>
        /// <returns></returns>
        private static ObservableCollection<CalibrationItem> GetBloodPressureSimulatorCalibrationItems()
        {
            // A new collection is created on every call, and each item is built fresh. Each
            // configuration that Init assigns from this getter therefore owns its own list, so
            // changing one configuration's SelectedStatus does not affect another's.
            ObservableCollection<CalibrationItem> temp = new ObservableCollection<CalibrationItem>();
            // This one variable is reused for every item. A new CalibrationItem is assigned to it
            // before each Add, so the list never holds the same object twice.
            CalibrationItem item;
            // The outer loop runs once per service condition, so the list is grouped by condition.
            // All seven items for the first condition come first, then all seven for the next, and
            // so on. If three conditions were returned, the list would hold 21 items, with indices
            // 0 to 6 belonging to the first. An empty condition list gives an empty collection.
            foreach (ServiceConditionType p in ServiceConditionType.GetServiceConditionType())
            {
                //外观及工作正常性
                item = new CalibrationItem()
                {
                    Code = APPEARANCE_CHECK,
                    Name = "外观及工作正常性",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_APPEARANCEANDNORMALOPERATION",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                {
                    CalibrationItemConfig.NeverCalibration,
                    CalibrationItemConfig.AlwaysPass,
                    CalibrationItemConfig.JoinCalibration,
                },
                    ServiceCondition = p

                };
                // Appearance and the static pressure range offer all three choices, including
                // AlwaysPass. The later items leave AlwaysPass out and offer at most
                // NeverCalibration and JoinCalibration.
                temp.Add(item);

                //静态压力范围
                item = new CalibrationItem()
                {
                    Code = "StaticPressureRange",
                    Name = "静态压力范围",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_STATICPRESSURERANGE_NIBP",
                    ResourceName = "appbar_code_xml",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                {
                    CalibrationItemConfig.NeverCalibration,
                    CalibrationItemConfig.AlwaysPass,
                    CalibrationItemConfig.JoinCalibration,
                },
                    ServiceCondition = p
                };
                temp.Add(item);

                //静压示值误差
                item = new CalibrationItem()
                {
                    Code = "StaticPressureIndicationError",
                    Name = "静压示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_STATICPRESSUREINDICATIONERROR_NIBP",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                {
                    CalibrationItemConfig.JoinCalibration
                },
                    ServiceCondition = p
                };
                // The static pressure indication error offers JoinCalibration as its only status.
                // The user cannot deselect it, and the default assigned below is the only value it
                // can hold.
                temp.Add(item);

                //模拟血压范围
                item = new CalibrationItem()
                {
                    Code = "SimulateBloodPressureRange",
                    Name = "模拟血压范围",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_SIMULATEDBLOODPRESSURERANGE_NIBP",
                    ResourceName = "appbar_code_xml",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                {
                    CalibrationItemConfig.NeverCalibration,
                    CalibrationItemConfig.JoinCalibration,
                },
                    ServiceCondition = p
                };
                // The simulated range, repeatability, pulse rate and tightness items all offer
                // NeverCalibration and JoinCalibration but not AlwaysPass. The user can exclude
                // them but cannot mark them as passed without measuring.
                temp.Add(item);

                //血压示值重复性
                item = new CalibrationItem()
                {
                    Code = "BloodPressureReadingsRepeatability",
                    Name = "血压示值重复性",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_BLOODPRESSUREREADINGSREPEATABILITY_NIBP",
                    ResourceName = "appbar_transform_flip_horizontal",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                {
                    CalibrationItemConfig.NeverCalibration,
                    CalibrationItemConfig.JoinCalibration
                },
                    ServiceCondition = p
                };
                temp.Add(item);

                //脉率误差
                item = new CalibrationItem()
                {
                    Code = "PulseRateError",
                    Name = "脉率误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_PULSE_RATE_ERROR_NIBP",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                {
                    CalibrationItemConfig.NeverCalibration,
                    CalibrationItemConfig.JoinCalibration,
                },
                    ServiceCondition = p
                };
                temp.Add(item);

                //气密性
                item = new CalibrationItem()
                {
                    Code = "GasTightness",
                    Name = "气密性",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_AIRTIGHTNESS",
                    ResourceName = "appbar_crop",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                {
                    CalibrationItemConfig.NeverCalibration,
                    CalibrationItemConfig.JoinCalibration,
                },
                    ServiceCondition = p
                };
                temp.Add(item);
            }

            // All is used here only for its side effect. It stops at the first element for which
            // the lambda returns false, and this lambda always returns true, so every item is
            // visited. Every Status list built above contains JoinCalibration, so this default is
            // always one of the item's offered options.
            temp.All(p =>
            {
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                return true;
            });

            // Every item in the returned list has SelectedStatus set to JoinCalibration. This
            // getter applies no per-condition overrides.
            return temp;
        }

        /// <summary>
        /// 回路检测器计量器具校准项
        /// </summary>
        public static ObservableCollection<CalibrationItem> GetProCircuitDetectorCalibrationItems()
        {
            // The list is built the same way as above, but with six items per condition. With two
            // conditions, for example, it would hold 12 items in condition order.
            ObservableCollection<CalibrationItem> temp = new ObservableCollection<CalibrationItem>();
            CalibrationItem item;

            foreach (ServiceConditionType p in ServiceConditionType.GetServiceConditionType())
            {
                // 外观检查
                item = new CalibrationItem()
                {
                    Code = APPEARANCE_CHECK,
                    Name = "外观检查",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_APPEARANCE",
                    ResourceName = "appbar_box",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                    {
                        CalibrationItemConfig.NeverCalibration,
                        CalibrationItemConfig.AlwaysPass,
                        CalibrationItemConfig.JoinCalibration,
                    },
                    ServiceCondition = p
                };
                temp.Add(item);

                // 显示功能
                item = new CalibrationItem()
                {
                    Code = "DisplayFunction",
                    Name = "显示功能",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_DISPLAYFUNCTION",
                    ResourceName = "appbar_gauge_0",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                    {
                        CalibrationItemConfig.NeverCalibration,
                        CalibrationItemConfig.AlwaysPass,
                        CalibrationItemConfig.JoinCalibration,
                    },
                    ServiceCondition = p
                };
                temp.Add(item);

                // 巡检周期
                item = new CalibrationItem()
                {
                    Code = "ItinerantCycle",
                    Name = "巡检周期",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_ITINERANTCYCLE",
                    ResourceName = "appbar_social_twitter_retweet",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                    {
                        CalibrationItemConfig.NeverCalibration,
                        CalibrationItemConfig.AlwaysPass,
                        CalibrationItemConfig.JoinCalibration,
                    },
                    ServiceCondition = p
                };
                // ItinerantCycle is given as a literal rather than a constant. The filters below
                // do not test it, so it always keeps the JoinCalibration default.
                temp.Add(item);

                // 绝缘电阻
                item = new CalibrationItem()
                {
                    Code = INSULATION_RESISTANCE,
                    Name = "绝缘电阻",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONRESISTANCE",
                    ResourceName = "appbar_code_xml",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                    {
                        CalibrationItemConfig.NeverCalibration,
                        CalibrationItemConfig.AlwaysPass,
                        CalibrationItemConfig.JoinCalibration,
                    },
                    ServiceCondition = p
                };
                // The two insulation items each list NeverCalibration in their Status. This is
                // needed so that the NeverCalibration overrides set below stay within the options
                // the item itself offers.
                temp.Add(item);

                // 绝缘强度
                item = new CalibrationItem()
                {
                    Code = INSULATION_STRENGTH,
                    Name = "绝缘强度",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INSULATIONSTRENGTH",
                    ResourceName = "appbar_crop",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                    {
                        CalibrationItemConfig.NeverCalibration,
                        CalibrationItemConfig.AlwaysPass,
                        CalibrationItemConfig.JoinCalibration,
                    },
                    ServiceCondition = p
                };
                temp.Add(item);

                // 示值误差
                item = new CalibrationItem()
                {
                    Code = READINGERROR_CHECK,
                    Name = "示值误差",
                    ResxName = "LANG_MODULE_DATACENTER_TESTITEM_INDICATORERROR",
                    ResourceName = "appbar_scale",
                    Status = new ObservableCollection<CalibrationItemConfig>()
                    {
                        CalibrationItemConfig.JoinCalibration,
                    },
                    ServiceCondition = p
                };
                // The reading error offers only JoinCalibration, and neither filter below touches
                // READINGERROR_CHECK. It therefore ends as JoinCalibration under every condition.
                temp.Add(item);
            }

            //所有项目默认为加入校准/检验
            temp.All(p =>
            {
                // This blanket default must run before the two overrides below. If it ran after
                // them, it would reset the insulation items to JoinCalibration and undo their
                // NeverCalibration values.
                p.SelectedStatus = CalibrationItemConfig.JoinCalibration;
                return true;
            });

            //在用设备的绝缘项目默认为不检
            temp.Where(t => t.ServiceCondition == ServiceConditionType.InServiceCalibration && (t.Code == INSULATION_STRENGTH || t.Code == INSULATION_RESISTANCE)).All(p =>
            {
                // Where is lazy, and the filter is only evaluated when All enumerates it, using
                // the same always-true trick as above. Traced per condition: under
                // InServiceCalibration, both insulation resistance and insulation strength become
                // NeverCalibration.
                p.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                return true;
            });

            //周检但不是在用设备的绝缘强度不检
            temp.Where(t => t.ServiceCondition == ServiceConditionType.FollowUpCalibration && t.Code == INSULATION_STRENGTH).All(p =>
            {
                // This filter matches only the strength item. Traced under FollowUpCalibration,
                // insulation strength becomes NeverCalibration while insulation resistance stays
                // JoinCalibration. Under any condition other than these two, both insulation items
                // keep JoinCalibration.
                p.SelectedStatus = CalibrationItemConfig.NeverCalibration;
                return true;
            });

            // The list returned keeps the per-condition grouping. Its defaults are JoinCalibration
            // except for the insulation items changed by the two filters.
            return temp;
        }

        #region 新规则性需要的计量项目

        /// <summary>
        /// 温度开关
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<CalibrationItem> Get_ProTemperatureSwitch_CalibrationItems()
        {
            // This delegates straight to the temperature-switch getter, so PRO_TEMPERATURE_SWITCH
            // configurations get the same items and defaults as T_SWITCHES configurations that
            // match no 2017 ID. Changes to that getter affect both device types.
            return CalibrationItemHelper.GetTemperatureSwitchCalibrationItems();
        }

        #endregion 新规则性需要的计量项目

    }
}
