/*
 * Defines integer IDs for sub-types of units under test, grouped by name prefix into pressure,
 * temperature, process, flow, loop, environmental and electrical instrument families. It also
 * offers two checks that ask the configured temperature types whether an ID belongs to their
 * thermocouple or resistance sub-type lists. The checks call UUTTypeHelper on each call and do not
 * use the constants defined here.
 */
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Linq;

namespace Cal2.Wpf.ModuleBase
{
    /// <summary>
    /// Every member is a const, so its value is copied into each caller at compile time; changing a
    /// value means rebuilding the assemblies that use it.
    /// </summary>
    public class SubUUTTypeConstant
    {
        /// <summary>
        /// 指针式精确压力表
        /// </summary>
        public const int P_PRECISE_DIAL_PRESSURE_GAUGE_GENERAL = 10011001;

        /// <summary>
        /// 指针式精确压力表300
        /// </summary>
        public const int P_PRECISE_DIAL_PRESSURE_GAUGE_300 = 10011002;

        /// <summary>
        /// 压力变送器General
        /// </summary>
        public const int P_TRANSMITTER_GENERAL = 10030010;
        /// <summary>
        /// 压力变送器HART
        /// </summary>
        public const int P_TRANSMITTER_HART = 10030020;
        /// <summary>
        /// 压力变送器PROFIBUS
        /// </summary>
        public const int P_TRANSMITTER_PROFIBUS = 10030030;
        /// <summary>
        /// 压力变送器FF
        /// </summary>
        public const int P_TRANSMITTER_FF = 10030040;
        /// <summary>
        /// 压力变送器: read locally, with a 4-20 mA output (the next free ID in the steps of 10)
        /// </summary>
        public const int P_TRANSMITTER_LOCALREAD_4_20MA = 10030050;
        /// <summary>
        /// 压力变送器: raising pressure standard (the next free ID in the steps of 10)
        /// </summary>
        public const int P_TRANSMITTER_RAISING_PRESSURE_STANDARD = 10030060;
        /// <summary>
        /// Mechanical, NPN and PNP switch IDs step by 10 from 10040010.
        /// </summary>
        public const int P_SWITCH_MECH = 10040010;
        public const int P_SWITCH_NPN = 10040020;
        public const int P_SWITCH_PNP = 10040030;
        /// <summary>
        /// Sensor IDs step by 10 from 10060010.
        /// </summary>
        public const int P_SENSOR_GENERAL = 10060010;
        public const int P_SENSOR_LOWIMPEDANCEPIEZO = 10060020;
        /// <summary>
        /// The two sphygmomanometer IDs differ by 1, not by 10 as in the switch and sensor groups.
        /// </summary>
        public const int P_SPHYGMOMANOMETER_METER = 10080001;
        public const int P_SPHYGMOMANOMETER_GAUGE = 10080002;
        public const int P_LOCOMOTIVEPRESSUREGAUGE_GENERAL = 100100010;
        public const int P_LOCOMOTIVEPRESSUREGAUGE_DOUBLEPIPE = 100100020;
        /// <summary>
        /// Aneroid IDs step by 5, from 100120000 up to 100120020.
        /// </summary>
        public const int P_ANEROID_BAROMETER_GENERAL = 100120000;
        public const int P_ANEROID_BAROMETER_PRECISE = 100120005;
        public const int P_ANEROID_BAROMETER_HIGHLAND = 100120010;
        public const int P_ANEROID_BAROGRAPH_DIARY = 100120015;
        public const int P_ANEROID_BAROGRAPH_WEEKLY = 100120020;
        //温度 
        public const int T_All = 20000000;//热电偶的总称
        /// <summary>
        /// The three noble-metal thermocouple IDs follow T_All directly, at 20000001 to 20000003.
        /// </summary>
        public const int T_NOBLE_METAL_TC_S = 20000001;
        public const int T_NOBLE_METAL_TC_R = 20000002;
        public const int T_NOBLE_METAL_TC_B = 20000003;
        /// <summary>
        /// Cheap-metal thermocouples form two runs, 20010001 to 20010005 and 20011001 to 20011007,
        /// each stepping by 1.
        /// </summary>
        public const int T_CHEAP_METAL_TC_K = 20010001;
        public const int T_CHEAP_METAL_TC_N = 20010002;
        public const int T_CHEAP_METAL_TC_E = 20010003;
        public const int T_CHEAP_METAL_TC_J = 20010004;
        public const int T_CHEAP_METAL_TC_T = 20010005;
        public const int T_CHEAP_METAL_TC_A = 20011001;
        public const int T_CHEAP_METAL_TC_C = 20011002;
        public const int T_CHEAP_METAL_TC_D = 20011003;
        public const int T_CHEAP_METAL_TC_G = 20011004;
        public const int T_CHEAP_METAL_TC_L = 20011005;
        public const int T_CHEAP_METAL_TC_LR = 20011006;
        public const int T_CHEAP_METAL_TC_U = 20011007;

        /// <summary>
        /// Platinum RTD IDs mostly step by 10, with a few at 5 between two entries, such as
        /// 20020025 between 20020020 and 20020030, or 20021015 between 20021010 and 20021020.
        /// </summary>
        public const int T_RTD_PT100_385 = 20020000;
        public const int T_RTD_PT100_390 = 20020010;
        public const int T_RTD_PT100_3910 = 20020020;
        public const int T_RTD_PT100_3911 = 20020025;
        public const int T_RTD_PT100_3916 = 20020030;
        public const int T_RTD_PT100_3926 = 20020040;
        public const int T_RTD_PT10 = 20021010;
        public const int T_RTD_PT25 = 20021015;
        public const int T_RTD_PT50 = 20021020;
        public const int T_RTD_PT200 = 20021030;
        public const int T_RTD_PT200_3770 = 20021035;
        public const int T_RTD_PT300 = 20021040;
        public const int T_RTD_PT400 = 20021050;
        public const int T_RTD_PT500 = 20021060;
        public const int T_RTD_PT1000 = 20021070;
        public const int T_RTD_PT1000_3750 = 20021075;
        public const int T_RTD_PT2000 = 20021080;
        /// <summary>
        /// Copper IDs run from 20022000 to 20022030 and nickel IDs from 20023000 to 20023040, both
        /// in steps of 10.
        /// </summary>
        public const int T_RTD_CU50_426 = 20022000;
        public const int T_RTD_CU50_428 = 20022010;
        public const int T_RTD_CU100 = 20022020;
        public const int T_RTD_CU10 = 20022030;
        public const int T_RTD_NI90 = 20023000;
        public const int T_RTD_NI100_617 = 20023010;
        public const int T_RTD_NI100_618 = 20023020;
        public const int T_RTD_NI120_672 = 20023030;
        public const int T_RTD_NI1000 = 20023040;
        /// <summary>
        /// T_RTD_CVD is the largest of the RTD constants at 20029999, well apart from the material
        /// runs above it.
        /// </summary>
        public const int T_RTD_CVD = 20029999;

        /// <summary>
        /// Thermistor IDs 20040010 and 20040020 step by 10.
        /// </summary>
        public const int T_THERMISTOR_PTC = 20040010;
        public const int T_THERMISTOR_NTC = 20040020;


        /// <summary>
        /// 指示仪表
        /// </summary>
        public const int T_INDICATORS_DIAL_INDICATOR = 22000001;//指针式指示仪表
        /// <summary>
        /// Indicator IDs use odd endings 1 to 11; T_SWITCH_DRY (22000010) falls inside that span,
        /// so the two groups cannot be told apart by a numeric range.
        /// </summary>
        public const int T_INDICATORS_DIAL_INDICATOR_CONTROLLER = 22000003;
        public const int T_INDICATORS_DIAL_CONTROLLER = 22000005;
        public const int T_INDICATORS_DIGITAL_INDICATOR = 22000007;//数字式指示仪表
        public const int T_INDICATORS_DIGITAL_INDICATOR_CONTROLLER = 22000009;
        public const int T_INDICATORS_DIGITAL_CONTROLLER = 22000011;
        //General温度变送器
        public const int T_TRANSMITTER_GENERAL = 22001010;
        /// <summary>
        /// 温度变送器HART
        /// </summary>
        public const int T_TRANSMITTER_HART = 22001020;
        /// <summary>
        /// 温度变送器PROFIBUS
        /// </summary>
        public const int T_TRANSMITTER_PROFIBUS = 22001030;
        /// <summary>
        /// 温度变送器FF
        /// </summary>
        public const int T_TRANSMITTER_FF = 22001040;
        /// <summary>
        /// 玻璃液体温度计类——通用玻璃液体温度计
        /// </summary>
        public const int T_GLASSLIQUIDTHERMOMETER_GENERAL = 21000010;
        /// <summary>
        ///  玻璃液体温度计类——油平面温度计
        /// </summary>
        public const int T_GLASSLIQUIDTHERMOMETER_OIL = 21000020;
        /// <summary>
        /// 玻璃液体温度计类——焦化塔温度计
        /// </summary>
        public const int T_GLASSLIQUIDTHERMOMETER_COKING = 21000030;
        /// <summary>
        /// 压力式温度计类——蒸汽压式温度计
        /// </summary>
        public const int T_PRESSUREFILLEDTHERMOMETER_VAPOR = 21001010;
        /// <summary>
        /// 压力式温度计类——气体压力式温度计
        /// </summary>
        public const int T_PRESSUREFILLEDTHERMOMETER_GAS = 21001020;
        /// <summary>
        /// 压力式温度计类——全补偿式温度计
        /// </summary>
        public const int T_PRESSUREFILLEDTHERMOMETER_FULLCOMPENSATION = 21001030;
        /// <summary>
        /// 医用温度计类——成人体温计
        /// </summary>
        public const int T_CLINICALTHERMOMETER_ADULT = 21005010;
        /// <summary>
        /// 医用温度计类——婴儿体温计
        /// </summary>
        public const int T_CLINICALTHERMOMETER_INFANT = 21005020;
        /// <summary>
        /// 医用温度计类——兽用温度计
        /// </summary>
        public const int T_CLINICALTHERMOMETER_VETERINARY = 21005030;

        /// <summary>
        /// 温度开关
        /// </summary>
        public const int T_SWITCH_DRY = 22000010;
        /// <summary>
        /// The switch IDs 22000010 to 22000040 are reused by the PROCESS_TEMPERATURE_SWITCH
        /// constants below.
        /// </summary>
        public const int T_SWITCH_NPN = 22000020;
        public const int T_SWITCH_PNP = 22000030;
        public const int T_SWITCH_WET = 22000040;

        //热电阻输入隔离式温度变送器
        public const int PROCESS_RTD_TRANSMITTER_GENERAL = 30002010;
        /// <summary>
        /// Like the other transmitter groups, the HART, PROFIBUS and FF variants follow the general
        /// one in steps of 10, ending 10, 20, 30 and 40.
        /// </summary>
        public const int PROCESS_RTD_TRANSMITTER_HART = 30002020;
        public const int PROCESS_RTD_TRANSMITTER_PROFIBUS = 30002030;
        public const int PROCESS_RTD_TRANSMITTER_FF = 30002040;

        //课程设计：热电偶输入隔离式温度变送器
        public const int PROCESS_TC_TRANSMITTER_GENERAL = 31002010;
        /// <summary>
        /// Same four-step pattern as the RTD group, starting from 31002010.
        /// </summary>
        public const int PROCESS_TC_TRANSMITTER_HART = 31002020;
        public const int PROCESS_TC_TRANSMITTER_PROFIBUS = 31002030;
        public const int PROCESS_TC_TRANSMITTER_FF = 31002040;

        /// <summary>
        /// Flow transmitter IDs 40010010 to 40010040 follow the same pattern.
        /// </summary>
        public const int FLOW_TRANSMITTER_GENERAL = 40010010;
        public const int FLOW_TRANSMITTER_HART = 40010020;
        public const int FLOW_TRANSMITTER_PROFIBUS = 40010030;
        public const int FLOW_TRANSMITTER_FF = 40010040;

        /// <summary>
        /// 课程设计：通用型环路输入隔离式信号变送器
        /// </summary>
        public const int LOOP_TRANSMITTER_GENERAL = 42003010;
        /// <summary>
        /// 课程设计：HART型环路输入隔离式信号变送器
        /// </summary>
        public const int LOOP_TRANSMITTER_HART = 42003020;
        /// <summary>
        /// 课程设计：Probus型环路输入隔离式信号变送器
        /// </summary>
        public const int LOOP_TRANSMITTER_PROFIBUS = 42003030;
        /// <summary>
        /// 课程设计：FF型环路输入隔离式信号变送器
        /// </summary>
        public const int LOOP_TRANSMITTER_FF = 42003040;

        /// <summary>
        /// Process transmitter IDs run from 40002010 to 40002040; the loop group above uses the
        /// same endings from 42003010.
        /// </summary>
        public const int PROCESS_TRANSMITTER_GENERAL = 40002010;
        public const int PROCESS_TRANSMITTER_HART = 40002020;
        public const int PROCESS_TRANSMITTER_PROFIBUS = 40002030;
        public const int PROCESS_TRANSMITTER_FF = 40002040;

        /// <summary>
        /// The digital indicator sits at 40001010, just below the process transmitter group.
        /// </summary>
        public const int PROCESS_DIGITALINDICATOR_GENERAL = 40001010;
        /// <summary>
        /// Each of these four has the same value as the matching T_SWITCH constant, so any code
        /// comparing IDs treats the two names as one sub-type.
        /// </summary>
        public const int PROCESS_TEMPERATURE_SWITCH_DRY = 22000010;
        public const int PROCESS_TEMPERATURE_SWITCH_NPN = 22000020;
        public const int PROCESS_TEMPERATURE_SWITCH_PNP = 22000030;
        public const int PROCESS_TEMPERATURE_SWITCH_WET = 22000040;

        /// <summary>
        /// Digital and analog recorders sit at 40005010 and 40005020.
        /// </summary>
        public const int PROCESS_MEASUREMENTRECORDER_DIGITAL = 40005010;
        public const int PROCESS_MEASUREMENTRECORDER_ANALOG = 40005020;

        /// <summary>
        /// Display IDs are 40006010 and 40006020; the PRO_ groups below continue at 40007010 and
        /// 40008010.
        /// </summary>
        public const int PROCESS_TMPERATURE_DISPLAY_DIGITAL = 40006010;
        public const int PROCESS_TMPERATURE_DISPLAY_SIMULATION = 40006020;

        public const int PRO_MOVINGCOIL_INDIATOR_DIRECT = 40007010;
        public const int PRO_MOVINGCOIL_INDIATOR_ENLARGE = 40007020;

        public const int PRO_ANALOGINDICATOR_FULLRANGE = 40008010;
        public const int PRO_ANALOGINDICATOR_DEVIATION = 40008020;

        //恒温槽、热处理炉类型
        public const int T_ENVIRONMENTALTESTEQUIPMENT_TEMPERATURE = 50001001;//恒温箱
        /// <summary>
        /// Environmental chamber IDs step by 1 from 50001001, as do the furnace IDs from 50002001.
        /// </summary>
        public const int T_ENVIRONMENTALTESTEQUIPMENT_DAMPHEAT = 50001002;//湿热
        public const int T_ENVIRONMENTALTESTEQUIPMENT_ALTERNATING = 50001003;//冷热冲击

        public const int T_THERMALTREATMENTFURNACE_CYCLE = 50002001;//循环式高温热处理炉
        public const int T_THERMALTREATMENTFURNACE_CONTINUITY = 50002002;//连续式高温热处理炉

        /// <summary>
        /// Analog and digital sensor IDs are 60004001 and 60004002.
        /// </summary>
        public const int TH_SENSOR_ANALOG = 60004001;
        public const int TH_SENSOR_DIGITAL = 60004002;


        /// <summary>
        /// 自动数字万用表
        /// </summary>
        public const int E_DIGITAL_MULTIMETER_AUTO = 70001010;

        /// <summary>
        /// 手动数字万用表
        /// </summary>
        public const int E_DIGITAL_MULTIMETER_MANUAL = 70001020;

        /// <summary>
        /// 全自动数字万用表
        /// </summary>
        public const int E_DIGITAL_MULTIMETER_FULLAUTO = 70001030;

        /// <summary>
        /// HART sub-type of the pressure type the P15EX task download (326) names; no file gives its
        /// ID, so no configured sub-type has this value.
        /// </summary>
        public const int 压力_HART = int.MinValue + 166;
        

        /// <summary>
        /// 是否是热电偶
        /// </summary>
        public static bool IsTc(int uuttypeId)
        {
            // Returns true when the ID appears among the sub-type IDs of temperature type 200000
            // or, failing that, of 200100. An ID defined in this class but absent from both
            // configured lists gives false; for example, IsTc(T_CHEAP_METAL_TC_K) is true only if
            // 20010001 is in one of them.
            if (Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetTemperatureUUTType(200000).SubUUTTypeList.Select(t=>t.UUTTypeID).Contains(uuttypeId))
            {
                return true;
            }
            if (Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetTemperatureUUTType(200100).SubUUTTypeList.Select(t=>t.UUTTypeID).Contains(uuttypeId))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 是否是热电阻
        /// </summary>
        public static bool IsRTD(int uuttypeId)
        {
            // Same membership test, against the single sub-type list of temperature type 200200;
            // the list is scanned linearly on each call.
            if (Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetTemperatureUUTType(200200).SubUUTTypeList.Select(t => t.UUTTypeID).Contains(uuttypeId))
            {
                return true;
            }
            return false;
        }
    }
}
