/*
 * Static lookup tables translate numeric task identifiers from ATC data files into domain values.
 * TASK_TYPE_IDS lists the 14 top-level task codes, and TASK_TYPE_DICTIONARY maps the same 14 codes
 * to an InstrumentCategory. That mapping is many-to-one: the AO, AI and PortPower codes (200100,
 * 200000, 200300) all give ProcessOut. Further tables map finer sub-identifiers to RTD,
 * thermocouple, thermistor and switch types, and many RTD codes share one sensor type; for
 * example, ten codes from 20020000 to 20021080 all give Platinum3852. All tables are public static
 * fields, shared by every instance and built once, when the class is first used. A repeated key in
 * any dictionary initializer makes that construction throw, which surfaces as a
 * TypeInitializationException. Readonly fixes only the field reference, so callers can still add
 * or remove entries. Indexing a dictionary with an unlisted code throws KeyNotFoundException,
 * while TryGetValue returns false instead.
 */
using System.Collections.Generic;
using System.Windows;
using Cal2.Core;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Business.Base.DataClass;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.ATC;
using Selbera.Comm.Devices.ATC.Task;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments;
using Selbera.Comm.Devices.ATC.Task.Types;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.ATCTaskImportAssistant
{
    public partial class ATCTaskImportViewModel : TaskImportBaseViewModel
    {
        #region Const Variable
        //ATC数据文件中的任务代号，包括ATC-DIO、ATC-PortPower、ATC-DMM等，分别通过代号标识
        public static readonly List<int> TASK_TYPE_IDS = new List<int>
        {
            200200//DI
            ,200100//AO
            ,200000//AI
            ,200300//PortPower
            ,200400//CnyField
            ,220010//Heater
            ,220020//Fan
            ,210000//RTD
            ,220000//Balancer
            ,210020//Therm
            ,210010//TC
            ,210060//Force
            ,210030//DMM
            ,210040//Voltage
        };

        /// <summary>
        /// Holds the identifiers of the reference-resistance and reference-voltage types as
        /// 32-character hexadecimal strings. Membership tests such as List.Contains use default
        /// string equality, which is ordinal and case-sensitive. A lower-case or hyphenated
        /// spelling of the same identifier therefore would not match an entry here.
        /// </summary>
        public static readonly List<string> REFERENCE_TYPE_IDS = new List<string>
        {
            //ref resistance
            "00475EDF9FB3470C8DC814A30593924B"
            //ref voltage
            , "89852FE28CE446F4AF03A4EFFDBD6D82"
        };

        //Map the ATC SystemTaskID to device category Id
        public static readonly Dictionary<int, InstrumentCategory> TASK_TYPE_DICTIONARY
            = new Dictionary<int, InstrumentCategory>
        {
            {200200,InstrumentCategory.DigitalOut},
            {200100,InstrumentCategory.ProcessOut},
            {200000,InstrumentCategory.ProcessOut},
            {200300,InstrumentCategory.ProcessOut},
            {200400,InstrumentCategory.CnyField},
            {220010,InstrumentCategory.Heater},
            {220020,InstrumentCategory.Fan},
            {210000,InstrumentCategory.RTD},
            {220000,InstrumentCategory.Balancer},
            {210020,InstrumentCategory.Thermistor},
            {210010,InstrumentCategory.TC},
            {210060,InstrumentCategory.Force},
            {210030,InstrumentCategory.DMM},
            {210040,InstrumentCategory.Voltage}
        };
        //Map the ATC-RTD SystemTaskID to device RTD sensor type
        public static readonly Dictionary<int, RTDSensorType> RTD_TYPE_DICTIONARY
            = new Dictionary<int, RTDSensorType>
        {
            {20020000,RTDSensorType.Platinum3852},
            {20021010,RTDSensorType.Platinum3852},
            {20021015,RTDSensorType.Platinum3852},
            {20021020,RTDSensorType.Platinum3852},
            {20021030,RTDSensorType.Platinum3852},
            {20021040,RTDSensorType.Platinum3852},
            {20021050,RTDSensorType.Platinum3852},
            {20021060,RTDSensorType.Platinum3852},
            {20021070,RTDSensorType.Platinum3852},
            {20021080,RTDSensorType.Platinum3852},

            {20020020,RTDSensorType.Platinum3916},
            {20020025,RTDSensorType.Platinum3926},
            {20020030,RTDSensorType.Platinum3902},
            {20020040,RTDSensorType.Platinum3905},

            {20022030,RTDSensorType.Nickel672},
            {20022010,RTDSensorType.Nickel618},
            {20022020,RTDSensorType.Nickel618},
            {20023000,RTDSensorType.Copper10_427},
            {20023010,RTDSensorType.Copper10_427},
            {20023020,RTDSensorType.Copper10_428},
            {20023030,RTDSensorType.Copper10_425},
            {20023040,RTDSensorType.Copper10_427},
               //Heat sensor is Platinum PT100 Din."3852"
            {20029999,RTDSensorType.HeatSensorPlatinum3852}
        };
        //Map the ATC-TC SystemTaskID to device TC type
        public static readonly Dictionary<int, TCType> TC_TYPE_DICTIONARY
            = new Dictionary<int, TCType>
        {
            //SensorType_J
         {20011001,TCType.J},
         //SensorType_K
         {20000003,TCType.K},
         //SensorType_N
         {20011002,TCType.N},
         //SensorType_B
         {20011003,TCType.B},
         //SensorType_R
         {20010003,TCType.R},
         //SensorType_S
         {20011004,TCType.S},
         //SensorType_E
         {20010004,TCType.E},
         //SensorType_T
         {20010001,TCType.T},
         //SensorType_U
         {20011005,TCType.U},
         //SensorType_L
         {20011006,TCType.L},
         //SensorType_C
         {20010002,TCType.C},
         //SensorType_N3
         {20000002,TCType.N3},
         //SensorType_N2
         {20000001,TCType.N2},
         //SensorType_M
         {20010005,TCType.M},
         //SensorType_D
         {20011007,TCType.D}
        };

        /// <summary>
        /// Inverse of TC_TYPE_DICTIONARY: each of the 15 pairs is mirrored, so K maps to 20000003
        /// and 20000003 maps back to K. The two tables must be edited together to keep that round
        /// trip. If two thermocouple types ever shared a code, the forward initializer would throw
        /// on the repeated key. If one type were given two codes here, this initializer would throw
        /// instead.
        /// </summary>
        public static readonly Dictionary<TCType, int> TC_TYPE_ACL_DICTIONARY
          = new Dictionary<TCType, int>
        {
            //SensorType_J
         {TCType.J,20011001},
         //SensorType_K
         {TCType.K,20000003},
         //SensorType_N
         {TCType.N,20011002},
         //SensorType_B
         {TCType.B,20011003},
         //SensorType_R
         {TCType.R,20010003},
         //SensorType_S
         {TCType.S,20011004},
         //SensorType_E
         {TCType.E,20010004},
         //SensorType_T
         {TCType.T,20010001},
         //SensorType_U
         {TCType.U,20011005},
         //SensorType_L
         {TCType.L,20011006},
         //SensorType_C
         {TCType.C,20010002},
         //SensorType_N3
         {TCType.N3,20000002},
         //SensorType_N2
         {TCType.N2,20000001},
         //SensorType_M
         {TCType.M,20010005},
         //SensorType_D
         {TCType.D,20011007}
        };
        //Map the ATC-Thermistor SystemTaskID to device Thermistor type
        public static readonly Dictionary<int, ThermistorType> THERMISTOR_TYPE_DICTIONARY
            = new Dictionary<int, ThermistorType>
        {
            {20040010,ThermistorType.Thermistor30kOhm},
            {20040020,ThermistorType.Thermistor5kOhm}
        };

        //ATC-ContactResistance: X-RES001 Electrical contact resistance
        //Map the ATC-Switch SystemTaskID to device Switch type, used by X-RES001
        public static readonly Dictionary<int, SwitchCategory> SWITCH_CATEGORY_DICTIONARY
            = new Dictionary<int, SwitchCategory>
        {
            {22000010,SwitchCategory.ToUUT},
            {22000020,SwitchCategory.FromUUT},
            {22000030,SwitchCategory.Voltage},
            {22000040,SwitchCategory.Current}
        };
        #endregion
    }
}
