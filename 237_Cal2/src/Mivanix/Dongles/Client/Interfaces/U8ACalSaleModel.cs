/*
 * Maps sales model strings to software editions (WelteNixwareVersion) and to licensed module types
 * (LicenseModuleType) for the pressure, temperature, process, thermohygrometer and electrical
 * product lines. Depending on the line, there are tables for combo or kit packages, for the basic
 * software model and for single module models, plus prefix constants that tell the lines apart.
 * Lookups use the default comparer, so keys must match exactly and with the same case. The indexer
 * throws KeyNotFoundException on a missing key, while TryGetValue returns false. The tables are
 * static readonly, which fixes the references but not the contents, so all callers share one
 * mutable set of entries.
 */
using System.Collections.Generic;

namespace Cal2.Dongles.Client.Interfaces
{
    public class U8ACalSaleModel
    {
   
        public const string MODEL_ACAL_NET_900 = "ACAL-NET-900";

        /// <summary>
        /// A StartsWith test on this prefix matches every pressure model here, whether combo, kit,
        /// basic or module, such as ACAL-P-PRO-ATM or ACAL-P-101.
        /// </summary>
        public const string PREFIX_PRESSURE_SOFT = "ACAL-P";
        /// <summary>
        /// Display names kept as literal strings. None of them is a key in any table below.
        /// </summary>
        public const string PRESSURE_SOFT_NAME = "ACal压力检定/校准系统软件";
        public const string PROCESS_SOFT_NAME = "ACal过程检定/校准系统软件";
        public const string PRESSURE_ATM_SOFT_NAME = "ACal气象仪表检定系统软件";

        /// <summary>
        /// This model begins with the basic key ACAL-P-PRO, so a prefix match in place of an exact
        /// key lookup would read this combo as the professional basic software.
        /// </summary>
        public const string MODEL_COMBO_PRESSURE_ATM = "ACAL-P-PRO-ATM";
        public const string MODEL_MET_PRESSURE_KIT = "ACAL-P-MET-KIT";
        public const string MODEL_CTL_PRESSURE_KIT = "ACAL-P-CTL-KIT";
        public const string MODEL_SCN_PRESSURE_KIT = "ACAL-P-SCN-KIT";
        public const string MODEL_BPS_PRESSURE_KIT = "ACAL-P-BPS-KIT";
        public const string MODEL_TDI_PROCESS_KIT = "ACAL-E-TDI-KIT";
        public const string MODEL_EDU_PRESSURE_KIT = "ACAL-P-EDU-KIT";
        public const string MODEL_ACAL_P_101 = "ACAL-P-101";
        public const string MODEL_ACAL_P_103 = "ACAL-P-103";
        /// <summary>
        /// ACAL-T is also the start of ACAL-TH, so a prefix check for temperature models matches
        /// thermohygrometer models as well. Test ACAL-TH first.
        /// </summary>
        public const string PREFIX_TEMPERATURE_SOFT = "ACAL-T";
        /// <summary>
        /// ACAL-E begins the process modules (101 to 117), the electrical modules (201 to 203) and
        /// ACAL-E-TDI-KIT, so the prefix alone does not say which table holds a model.
        /// </summary>
        public const string PREFIX_PROCESS_SOFT = "ACAL-E";
        public const string PREFIX_THERMOHYGROMETER_SOFT = "ACAL-TH";
        /// <summary>
        /// Each combo pressure package maps to one edition, and the three keys differ only in the
        /// STD, PRO or NET segment.
        /// </summary>
        public static readonly Dictionary<string, WelteNixwareVersion> StandardPressureModelVersionDictionary = new Dictionary<string, WelteNixwareVersion>(){
            ["ACAL-P-STD-COMBO"] = WelteNixwareVersion.ACalStandard,
            ["ACAL-P-PRO-COMBO"] = WelteNixwareVersion.ACalProfessional,
            ["ACAL-P-NET-COMBO"] = WelteNixwareVersion.ACalNetwork,
        };
        /// <summary>
        /// Accepts older version labels written in Chinese for the same three editions, so they
        /// resolve to the same values as the combo table.
        /// </summary>
        public static readonly Dictionary<string, WelteNixwareVersion> CompatibilityPressureModelVersionDictionary = new Dictionary<string, WelteNixwareVersion>()
        {
            ["V1.0网络版"] = WelteNixwareVersion.ACalNetwork,
            ["V1.0标准版"] = WelteNixwareVersion.ACalStandard,
            ["V1.0专业版"] = WelteNixwareVersion.ACalProfessional
        };
        /// <summary>
        /// An empty model string looks up as ACalStandard here, while the temperature, process and
        /// thermohygrometer basic tables map it to Unknown. There is no ACAL-P-STD key, so that
        /// string is not found.
        /// </summary>
        public static readonly Dictionary<string, WelteNixwareVersion> PressureBasicSoftwareModelVersionDictionary = new Dictionary<string, WelteNixwareVersion>()
        {
            ["ACAL-P-PRO"] = WelteNixwareVersion.ACalProfessional,
            ["ACAL-P-NET"] = WelteNixwareVersion.ACalNetwork,
            [""] = WelteNixwareVersion.ACalStandard

        };

        /// <summary>
        /// Twenty pressure module keys: ACAL-P-101 through ACAL-P-119 plus ACAL-P-IND-MET.
        /// MODEL_ACAL_P_101 and MODEL_ACAL_P_103 above equal two of these keys.
        /// </summary>
        public static readonly Dictionary<string, LicenseModuleType> PressureModuleModelVersionDictionary = new Dictionary<string, LicenseModuleType>()
        {
            ["ACAL-P-101"] = LicenseModuleType.Pressure_UqcOrUds,
            ["ACAL-P-102"] = LicenseModuleType.Pressure_UqpOrUdpOrUdd,
            ["ACAL-P-103"] = LicenseModuleType.Pressure_UdsOrUcsOrUds,
            ["ACAL-P-104"] = LicenseModuleType.Pressure_UdpOrUdd,
            ["ACAL-P-105"] = LicenseModuleType.Pressure_UcpOrMcpOrMpp,
            ["ACAL-P-106"] = LicenseModuleType.Pressure_MpmOrMpm200,
            ["ACAL-P-107"] = LicenseModuleType.Pressure_UqdOrUdd,
            ["ACAL-P-108"] = LicenseModuleType.Pressure_M101,
            ["ACAL-P-109"] = LicenseModuleType.Pressure_LpgOrLpdOrLps,
            ["ACAL-P-110"] = LicenseModuleType.Pressure_ExtHp,
            ["ACAL-P-111"] = LicenseModuleType.Pressure_MpgOrMpdOrMps,
            ["ACAL-P-112"] = LicenseModuleType.Pressure_HpmOrHpm200,
            ["ACAL-P-113"] = LicenseModuleType.Pressure_Hps,
            ["ACAL-P-114"] = LicenseModuleType.Pressure_RpmOrRpmlOrHpm110,
            ["ACAL-P-115"] = LicenseModuleType.Pressure_Hpg,
            ["ACAL-P-116"] = LicenseModuleType.Pressure_RpgOrRpstS,
            ["ACAL-P-117"] = LicenseModuleType.Pressure_Dpg,
            ["ACAL-P-118"] = LicenseModuleType.Pressure_Lsp,
            ["ACAL-P-119"] = LicenseModuleType.Pressure_Abs,
            ["ACAL-P-IND-MET"] = LicenseModuleType.Pressure_Ind
        };

        /// <summary>
        /// Combo temperature packages map STD, PRO and NET to the matching edition. The kit table
        /// below uses -KIT keys, so the two tables never share a key.
        /// </summary>
        public static readonly Dictionary<string, WelteNixwareVersion> ComboTemperatureModelVersionDictionary =
            new Dictionary<string, WelteNixwareVersion>()
            {
                ["ACAL-T-STD-COMBO"] = WelteNixwareVersion.ACalStandard,
                ["ACAL-T-PRO-COMBO"] = WelteNixwareVersion.ACalProfessional,
                ["ACAL-T-NET-COMBO"] = WelteNixwareVersion.ACalNetwork,
            };

        public static readonly Dictionary<string, WelteNixwareVersion> KitTemperatureModelVersionDictionary =
            new Dictionary<string, WelteNixwareVersion>()
            {
                ["ACAL-T-STD-KIT"] = WelteNixwareVersion.ACalStandard,
                ["ACAL-T-PRO-KIT"] = WelteNixwareVersion.ACalProfessional,
                ["ACAL-T-NET-KIT"] = WelteNixwareVersion.ACalNetwork,
            };

        /// <summary>
        /// The MET kit has its own one-key table, which gives ACalProfessional.
        /// </summary>
        public static readonly Dictionary<string, WelteNixwareVersion> KitTemperatureMetDictionary = new Dictionary<string, WelteNixwareVersion>()
        {
            ["ACAL-T-MET-KIT"] = WelteNixwareVersion.ACalProfessional
        };
        /// <summary>
        /// Unlike the process and thermohygrometer basic tables, this one has an explicit STD key
        /// for the standard edition. An empty string gives Unknown, not a default edition.
        /// </summary>
        public static readonly Dictionary<string, WelteNixwareVersion> TemperatureBasicSoftwareModelVersionDictionary = new Dictionary<string, WelteNixwareVersion>()
        {
            ["ACAL-T-PRO"] = WelteNixwareVersion.ACalProfessional,
            ["ACAL-T-NET"] = WelteNixwareVersion.ACalNetwork,
            ["ACAL-T-STD"] = WelteNixwareVersion.ACalStandard,
            [""]           = WelteNixwareVersion.Unknown
        };


        /// <summary>
        /// Twenty-two temperature module keys, ACAL-T-101 to ACAL-T-121 plus ACAL-T-IND-MET, each
        /// mapped to one module type.
        /// </summary>
        public static readonly Dictionary<string, LicenseModuleType> TemperatureModuleModelVersionDictionary = new Dictionary<string, LicenseModuleType>()
        {
            ["ACAL-T-101"] = LicenseModuleType.Temperature_Standard,
            ["ACAL-T-102"] = LicenseModuleType.Temperature_Fluidized_bath,
            ["ACAL-T-103"] = LicenseModuleType.Temperature_Standard_thermometer,
            ["ACAL-T-104"] = LicenseModuleType.Temperature_Turning_fork_thermometer,
            ["ACAL-T-105"] = LicenseModuleType.Temperature_Alcohol_thermometer,
            ["ACAL-T-106"] = LicenseModuleType.Temperature_Clinical_thermometer,
            ["ACAL-T-107"] = LicenseModuleType.Temperature_Transportation_thermometer,
            ["ACAL-T-108"] = LicenseModuleType.Temperature_Bourdon_bimetallic_thermometer,
            ["ACAL-T-109"] = LicenseModuleType.Temperature_PtRes,
            ["ACAL-T-110"] = LicenseModuleType.Temperature_Thermocouple,
            ["ACAL-T-111"] = LicenseModuleType.Temperature_Temperature_indicator,
            ["ACAL-T-112"] = LicenseModuleType.Temperature_Temperature_transmitter,
            ["ACAL-T-113"] = LicenseModuleType.Temperature_Temperature_checker,
            ["ACAL-T-114"] = LicenseModuleType.Temperature_Thermal_resistors,
            ["ACAL-T-115"] = LicenseModuleType.Temperature_Humidity,
            ["ACAL-T-116"] = LicenseModuleType.Temperature_Temperature_controller,
            ["ACAL-T-117"] = LicenseModuleType.Temperature_Tchs,
            ["ACAL-T-118"] = LicenseModuleType.Temperature_Temperature_sensors,
            ["ACAL-T-119"] = LicenseModuleType.Temperature_Thermometer_resistance,
            ["ACAL-T-120"] = LicenseModuleType.Temperature_Hart_temperature,
            ["ACAL-T-121"] = LicenseModuleType.Temperature_dpg,
            ["ACAL-T-IND-MET"] = LicenseModuleType.Temperature_ind
            
        };
        /// <summary>
        /// Process kits exist only in PRO and NET form. Neither this table nor the process basic
        /// table contains ACalStandard.
        /// </summary>
        public static readonly Dictionary<string, WelteNixwareVersion> KitProcessModelVersionDictionary =
            new Dictionary<string, WelteNixwareVersion>()
            {
                ["ACAL-E-PRO-KIT"] = WelteNixwareVersion.ACalProfessional,
                ["ACAL-E-NET-KIT"] = WelteNixwareVersion.ACalNetwork
            };

        /// <summary>
        /// ACAL-E-PRO is also the start of ACAL-E-PRO-KIT, so keys must be matched whole. An empty
        /// model maps to Unknown.
        /// </summary>
        public static readonly Dictionary<string, WelteNixwareVersion> ProcessBasicSoftwareModelVersionDictionary = new Dictionary<string, WelteNixwareVersion>()
        {
            ["ACAL-E-PRO"] = WelteNixwareVersion.ACalProfessional,
            ["ACAL-E-NET"] = WelteNixwareVersion.ACalNetwork,
            [""] = WelteNixwareVersion.Unknown
        };

        /// <summary>
        /// The process module keys (101 to 117) and the electrical ones (201 to 203) don't overlap,
        /// so a module model is found in at most one of the two tables.
        /// </summary>
        public static readonly Dictionary<string, LicenseModuleType> ProcessModuleModelVersionDictionary = new Dictionary<string, LicenseModuleType>()
        {
            ["ACAL-E-101"] = LicenseModuleType.Process_PowerTransducers,
            ["ACAL-E-102"] = LicenseModuleType.Process_CoriolisFlowMeter,
            ["ACAL-E-103"] = LicenseModuleType.Process_Ampere,
            ["ACAL-E-104"] = LicenseModuleType.Process_InductiveFlowMeter,
            ["ACAL-E-105"] = LicenseModuleType.Process_Energy,
            ["ACAL-E-106"] = LicenseModuleType.Process_HartProcessMeasurement,
            ["ACAL-E-107"] = LicenseModuleType.Process_FlowProver,
            ["ACAL-E-108"] = LicenseModuleType.Process_FieldConfigure,
            ["ACAL-E-109"] = LicenseModuleType.Process_Thermal,
            ["ACAL-E-110"] = LicenseModuleType.Process_Conductivity,
            ["ACAL-E-111"] = LicenseModuleType.Process_Ultrasonic,
            ["ACAL-E-112"] = LicenseModuleType.Process_Voltage,
            ["ACAL-E-113"] = LicenseModuleType.Process_Turbine,
            ["ACAL-E-114"] = LicenseModuleType.Process_Analytical,
            ["ACAL-E-115"] = LicenseModuleType.Process_Resistance,
            ["ACAL-E-116"] = LicenseModuleType.Process_Pulse,
            ["ACAL-E-117"] = LicenseModuleType.Process_Frequency
        };

        /// <summary>
        /// Thermohygrometer kits, like process kits, map only to the professional or network
        /// edition.
        /// </summary>
        public static readonly Dictionary<string, WelteNixwareVersion> KitThermohygrometerModelVersionDictionary =
           new Dictionary<string, WelteNixwareVersion>()
           {
               ["ACAL-TH-PRO-KIT"] = WelteNixwareVersion.ACalProfessional,
               ["ACAL-TH-NET-KIT"] = WelteNixwareVersion.ACalNetwork
           };
        /// <summary>
        /// The MET and DEW kits each have a one-key table, apart from the PRO/NET kit table, and
        /// both give ACalProfessional.
        /// </summary>
        public static readonly Dictionary<string, WelteNixwareVersion> KitThermoMetDictionary = new Dictionary<string, WelteNixwareVersion>()
        {
            ["ACAL-TH-MET-KIT"] = WelteNixwareVersion.ACalProfessional
        };

        public static readonly Dictionary<string, WelteNixwareVersion> KitThermoDewpointDictionary = new Dictionary<string, WelteNixwareVersion>()
        {
            ["ACAL-TH-DEW-KIT"] = WelteNixwareVersion.ACalProfessional
        };

        /// <summary>
        /// Only PRO and NET keys exist, and an empty model gives Unknown.
        /// </summary>
        public static readonly Dictionary<string, WelteNixwareVersion> ThermohygrometerBasicSoftwareModelVersionDictionary = new Dictionary<string, WelteNixwareVersion>()
        {
            ["ACAL-TH-PRO"] = WelteNixwareVersion.ACalProfessional,
            ["ACAL-TH-NET"] = WelteNixwareVersion.ACalNetwork,
            [""] = WelteNixwareVersion.Unknown
        };

        /// <summary>
        /// Seven thermohygrometer module keys: ACAL-TH-101 to ACAL-TH-106 plus ACAL-TH-IND-MET.
        /// </summary>
        public static readonly Dictionary<string, LicenseModuleType> ThermohygrometerModuleModelVersionDictionary = new Dictionary<string, LicenseModuleType>()
        {
            ["ACAL-TH-101"] = LicenseModuleType.Thermohygrometer_HumidityThermometer,
            ["ACAL-TH-102"] = LicenseModuleType.Thermohygrometer_StandardHumidityMeter,
            ["ACAL-TH-103"] = LicenseModuleType.Thermohygrometer_DownstreamMirrorDewPointHygrometer,
            ["ACAL-TH-104"] = LicenseModuleType.Thermohygrometer_EnvironmentMonitor,
            ["ACAL-TH-105"] = LicenseModuleType.Thermohygrometer_SoilMoistureThermometer,
            ["ACAL-TH-106"] = LicenseModuleType.Thermohygrometer_EnvironmentHumidityMeter,
            ["ACAL-TH-IND-MET"] = LicenseModuleType.Thermohygrometer_Ind
        };

        /// <summary>
        /// Electrical modules share the ACAL-E prefix with process models but use three keys, 201
        /// to 203.
        /// </summary>
        public static readonly Dictionary<string, LicenseModuleType> ElectricalModuleModelVersionDictionary = new Dictionary<string, LicenseModuleType>()
        {
            ["ACAL-E-201"] = LicenseModuleType.ElectricalInstruments_Power,
            ["ACAL-E-202"] = LicenseModuleType.ElectricalInstruments_Ampere,
            ["ACAL-E-203"] = LicenseModuleType.ElectricalInstruments_Voltage
        };
    }
}
