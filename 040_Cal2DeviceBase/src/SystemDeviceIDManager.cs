/*
 * Holds the fixed 32-character hex identifiers for each known device model and answers
 * classification questions about an ID string. Every predicate is static and keeps no state, so
 * there is no shared data and no call order to respect. On each call a predicate builds a fresh
 * list of constants and checks whether the given ID equals one of them, using ordinal,
 * case-sensitive string equality. The lists overlap: for example, an ID can be both a thermostatic
 * bath and a communication-disabled device, so callers that branch on several predicates must pick
 * which check wins. Apart from IsTestSolutionDevice, a null, empty or unknown ID makes every
 * predicate return false.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cal2.Device.Base
{
    /// <summary>
    /// Only static members, so instances carry no data.
    /// </summary>
    public class SystemDeviceIDManager
    {
        /// <summary>
        /// None of the predicate lists below include these IDs, so every Is... method except
        /// IsTestSolutionDevice returns false for them, and detecting them takes a direct
        /// comparison with the constant. Being const, each value is copied into any assembly that
        /// uses it, so changing a value means rebuilding those callers.
        /// </summary>
        public const string DEVICE_ID_OTHER = "2049A7ECD98D4E3D9705EAF3109CCA6A";
        public const string DEVICE_ID_SELVENO31X = "4ECD76FC550A42358DF7D7CBD94D39EB";
        public const string DEVICE_ID_SELVENO32X = "1E6F244B9E374C3D93F384E6D1DCEC36";
        public const string DEVICE_ID_SELVENO32XEX = "9F13E61E58584C68B652C801DB8CBAB9";
        public const string DEVICE_ID_UNKNOW_PRESSURE_GAUGE = "A9D27D1BF2DF4585A41DE11A6DC314AB";

        /// <summary>
        /// No predicate in this class lists the IDs from here through DEVICE_ID_700A, so they are
        /// recognised only by direct comparison.
        /// </summary>
        public const string DEVICE_ID_SELVENO811 = "CDFEA4C0B867400D9E106D8011AB2123";
        public const string DEVICE_ID_SELVENO811A = "9303E02FB3844044B17C567CDA95B2F5";
        public const string DEVICE_ID_SELVENO810 = "35E491CA45774FF0BB4B4D7CA251720E";
        public const string DEVICE_ID_SELVENO810A = "9C1BD5439E1F50D069A2DD8FF0558A4D";
        public const string DEVICE_ID_SELVENO273 = "5A899B6F19864D1493523F093E359EB5";
        public const string DEVICE_ID_SELVENO221 = "9B9AD978346046989F8122D246984255";
        public const string DEVICE_ID_SELVENO228 = "02FC01ED13B5422F98729D196915563F";//SELVENO228
        public const string DEVICE_ID_SELVENO283 = "2B062A0CD20742369A8486A2037E1BD8";
        public const string DEVICE_ID_SELVENO2003 = "68570A0A6571479EB10883B98985FF9C";
        public const string DEVICE_ID_CDP = "58F21A57C1F748F9A6AD133A2FBD8472";
        public const string DEVICE_ID_FLUKEPM = "EDB6E7DC5DAAF3A70387719236855F89";
        public const string DEVICE_ID_SELVENO211A = "367B14B5BBCD459EA2C64ECAE795F423";
        public const string DEVICE_ID_700A = "3EB6BF0686204DE29BA0857F738262FB";
        
        /// <summary>
        /// The four 801 IDs are distinct values and no predicate lists them, so a comparison
        /// against one of them never matches the others.
        /// </summary>
        public const string DEVICE_ID_801_1 = "5DCD7D419E604C62AE3AF1685D73CAF2";
        public const string DEVICE_ID_801_2 = "BFD2819ACB7C40D194E14C50342C3755";
        public const string DEVICE_ID_801_AIREADER = "89F41537551A4E9391A0DF3B1D3E8665";
        public const string DEVICE_ID_801 = "30F3DA8B62E440FCA4CB9BA3F66E7EA8";//新的801通信模式

        /// <summary>
        /// All five reference sensor IDs pass IsTemperatureSensorReference. S and B also pass
        /// IsTCReference, and SPRT and CVD also pass IsRTDReference, while EXTERNAL counts as a
        /// reference but falls into neither sub-group.
        /// </summary>
        public const string DEVICE_ID_TSENSOR_S = "0F15ADB1334C4F56A00144ADF5F5079A";
        public const string DEVICE_ID_TSENSOR_B = "8647FFF6537145499AEDA8238BDF37F5";
        public const string DEVICE_ID_TSENSOR_SPRT = "00475EDF9FB3470C8DC814A30593924B";
        public const string DEVICE_ID_TSENSOR_CVD = "89852FE28CE446F4AF03A4EFFDBD6D82";
        public const string DEVICE_ID_TSENSOR_EXTERNAL = "0DF8DB28DC4A40819770AFD087147092";

        /// <summary>
        /// DEVICE_ID_THERMOMETER is listed only by IsTemperatureCommunicationDisabledDevices. The
        /// 660 and 670 variants below feed IsConST660, IsConST670 and IsPortableTemperatureDevice.
        /// </summary>
        public const string DEVICE_ID_THERMOMETER = "E54AB13556034B54813E23A5A2A095F1";
        public const string DEVICE_ID_SELVENO660 = "685E02B7B37F488797ECFA62E9383CB6";
        public const string DEVICE_ID_SELVENO660S = "5595109736C94757AC0245A0396D6FAC";
        public const string DEVICE_ID_SELVENO6701210 = "CFFCFE550B4B47B68C76F57FE8593A07";
        public const string DEVICE_ID_SELVENO6701210S = "66668231C81D42D299F7D49E363D9B3C";
        public const string DEVICE_ID_SELVENO670 = "3C4B8B7BF1C247C3B25A15A136D1488E";
        public const string DEVICE_ID_SELVENO670S = "6510C8481A4C40FBBA6F306D4DCAE66B";
        /// <summary>
        /// Matched only by IsConST40012, whereas the 4001_3, _4 and _5 IDs also sit in the furnace
        /// or bath lists.
        /// </summary>
        public const string DEVICE_ID_SELVENO4001_2 = "6239A31DBC83493091A4245E9DC7775A";
        public const string DEVICE_ID_SELVENO650 = "0F897936E4604019A1290827CA8E35A9";
        public const string DEVICE_ID_SELVENO650S = "34F5C5E93A844484909A97AC0AA755DC";
        public const string DEVICE_ID_OTHER_THERMOSTATIC_BATH = "FCA20F1E4A1F45E8A569F1B79BCF0933";
        public const string DEVICE_ID_SELVENO4001_5 = "43DD536E73F741A1B6EFDF69FDEDD371";
        public const string DEVICE_ID_SELVENO4001_4 = "DD81152F93954516B77F67889B3473FF";
        public const string DEVICE_ID_SELVENO681 = "23378D4D5FBC42CAB701DE3256916F2E";
        public const string DEVICE_ID_SELVENO682 = "9D2BE3E04327441DB3CB1FFA32B93111";
        /// <summary>
        /// Both P IDs and their _SIMPLE counterparts below classify as thermostatic baths, so the
        /// separate simple IDs change model detection but not the bath or furnace split.
        /// </summary>
        public const string DEVICE_DI_SELVENO681P = "DE7EB4FA6A234481AE8C2B8F67D08463";
        public const string DEVICE_DI_SELVENO682P = "0935EF22821F4AE49AB8369EB6677D0E";

        #region 简易型因温度较高，使用单独的标识来判断温度槽型号
        public const string DEVICE_DI_SELVENO681P_SIMPLE = "30CA4B1521004580B37702FCA4DCCFFB";
        public const string DEVICE_DI_SELVENO682P_SIMPLE = "F1D3B253E56448FEB27C5E3E23AC7C5E";
        #endregion

        /// <summary>
        /// Counts both as a calibration furnace and as communication-disabled, the same pairing
        /// DEVICE_ID_OTHER_THERMOSTATIC_BATH has with the bath list.
        /// </summary>
        public const string DEVICE_ID_OTHER_CALIBRATION_FURNACE = "40E10A0776424E399829F7537E50979D";
        public const string DEVICE_ID_SELVENO4001_3 = "C75E6941B723478DB97F3517E060CE74";
        public const string DEVICE_ID_SELVENO683 = "5D4C7275C47C425788D2C6F69EAD65AA";
        public const string DEVICE_ID_FIXEDPOINTDEVICE = "2B02D2405BEF4070AC3C2452DF90B7EE";
        public const string DEVICE_ID_BELTETIA_3 = "4F7375774D844D0BAF18A9DF16AD14BA";
        public const string DEVICE_ID_BELTETIA_4 = "E5F2D4FA72E94C85BC00F71A24CFADE4";
        public const string DEVICE_ID_BELTETIA_5 = "9E53E17E62E04E6EB810F44FB19F5EA2";
        public const string DEVICE_ID_SELVENO681S = "5A6E90EF66B840EE87F568AFF99F04A2";
        public const string DEVICE_ID_SELVENO682S = "3A24FB2DA2B14C7F8F8D65A38ADA0E87";
        public const string DEVICE_ID_SELVENO683A = "7794597E502E491A899FAE1E3CA25A20";
        /// <summary>
        /// Of these twelve IDs, 6331, 7320, 7321, 7331, 6045 and 6050H classify as baths, and 9103
        /// and 9141 to 9144 as furnaces. FLUKEX is neither, though all twelve pass the
        /// controller-family predicate below.
        /// </summary>
        public const string DEVICE_ID_FLUKE6331 = "D1D954D55C1B4E84B2D3FDD79DE69512";
        public const string DEVICE_ID_FLUKE7320 = "52203F9F04AC4445942C97CF4FD93D53";
        public const string DEVICE_ID_FLUKE7321 = "ACD1C58B008840BDAB363D2CC42D5123";
        public const string DEVICE_ID_FLUKE7331 = "827993035BE64B1EB7EB553C2E59E5C0";
        public const string DEVICE_ID_FLUKE6045 = "910823F65D6B4470ABE8B1BC17F12984";
        public const string DEVICE_ID_FLUKE6050H = "8D7363B6880742B6ADA3B1EE78BA3FF1";
        public const string DEVICE_ID_FLUKE9103 = "AB096173FE124DD09660EEFCC6EB0390";
        public const string DEVICE_ID_FLUKE9141 = "081CB197411A4E14AEDFC17382DA3DB1";
        public const string DEVICE_ID_FLUKE9142 = "F8AAB3CCB957456D8EC57EB77F96ADA4";
        public const string DEVICE_ID_FLUKE9143 = "64AB25D12133434C8C0EDD5A684A7E78";
        public const string DEVICE_ID_FLUKE9144 = "AA51BF3A55194C13BA07A130D5482F95";
        public const string DEVICE_ID_FLUKEX = "423AB7129C814C0DA11018411D883575";
        /// <summary>
        /// All five CF21 and CF41 IDs pass both their controller-family predicate and the bath
        /// list, while DEVICE_ID_CF10 further down is in neither.
        /// </summary>
        public const string DEVICE_ID_CF21_570 = "CB5C7D1DBB314E028079DB12D42A5771";
        public const string DEVICE_ID_CF21_670 = "A5FD30ED9EDF4D45BDFA3BBD13044403";
        public const string DEVICE_ID_CF41_A80 = "70E3B9E30C43426CA81243EA9EF140F8";
        public const string DEVICE_ID_CF41_100 = "7A33126369E7439F8B689278AF258D4A";
        public const string DEVICE_ID_CF41_300 = "96A0ED8E28DF4F0FBFF36C9AED4C4DE3";
        public const string DEVICE_ID_AIKOM = "437BE7B5BF214F5EB989C51DAF7FA4EB";
        public const string DEVICE_ID_KAMBIC = "1D2D831C1DDB46F78C1A98F0E48D41DE";
        public const string DEVICE_ID_TORRANIA = "DCBDDB8D61424C2299ADC9F897C0FA11";
        /// <summary>
        /// Communication-disabled, but neither bath nor furnace, so both of those predicates return
        /// false for it.
        /// </summary>
        public const string DEVICE_ID_OTHER_DRY_WELL = "5B8B6E158A764C44BCB365CA98944766";
        /// <summary>
        /// These three IDs pass only their controller-family predicate, not the bath or furnace
        /// lists.
        /// </summary>
        public const string DEVICE_ID_CYRIVIK_ATC = "59B05EB363024D298C053E63A2C0AFD7";
        public const string DEVICE_ID_CYRIVIK_TELBEZO = "9B45CF6428FB48F2AF62AC8660AC871B";
        public const string DEVICE_ID_CYRIVIK_RTC = "1211F79282794EB9ACEC078D65AB67FF";

        /// <summary>
        /// DEVICE_ID_SELVENO685 is the only ID that passes both IsMultiplexChannelSwitch and
        /// IsSupportTempFieldTest.
        /// </summary>
        public const string DEVICE_ID_SELVENO685 = "F5D6FF4BF0A94E55851B8A8C1499EA30";
        public const string DEVICE_ID_SELVENO685_01 = "FFDAC4C03CE74375B3AFA4D270EFECCC";
        /// <summary>
        /// Both 4001_1 IDs are multiplex switches without field-test support.
        /// </summary>
        public const string DEVICE_ID_SELVENO4001_1_12 = "1CFB5BC805FB4192897BEE2864FDACBA";
        public const string DEVICE_ID_SELVENO4001_1_40 = "70C6CAAE7A23451489605F335057402B";
        public const string DEVICE_ID_CF10 = "632155CB603C41B58E21FE4AC7B59FAF";

        /// <summary>
        /// Neither ID is in the IsMultiplexChannelSwitch list, so both return false there; the
        /// second is listed only as communication-disabled.
        /// </summary>
        public const string DEVICE_ID_DAQ970A = "770D2A8FAFEA492DBE1C74608F1BEC03";
        public const string DEVICE_ID_OTHER_MULTIPLEXCHANNELSWITCH = "A1A99CA82CDA4672957BB2B8DD1B4570";

        /// <summary>
        /// The TC and RTD probe IDs make IsTemperatureProbe true; the humidity ID is checked
        /// separately by IsHumidityProbe.
        /// </summary>
        public const string DEVICE_ID_TCPROBE = "743E8BE3262545B780B17E054A417358";
        public const string DEVICE_ID_RTDPROBE = "E3F65B387F9C4BB18B5846A3870D5193";
        public const string DEVICE_ID_HUMIDITYPROBE = "CD5530E035D6464EB07084CB23A2DEBD";

        /// <summary>
        /// Only UNKNOW_MULTIMETER is listed by a predicate (communication-disabled); CC30 and 621
        /// appear in none.
        /// </summary>
        public const string DEVICE_ID_UNKNOW_MULTIMETER = "1E1C4A76DC084492B6A346BC3177CD37";
        public const string DEVICE_ID_CC30 = "1408E21510EB4A18A52D14987FF0C72E";
        public const string DEVICE_ID_SELVENO621 = "26D1AB1D9C74497790B6F9134B0EAC6F";

        /// <summary>
        /// Returns true for every ID except DEVICE_ID_SELVENO685_01, including null and unknown IDs;
        /// the list is an exclusion list, not a membership list.
        /// </summary>
        public static bool IsTestSolutionDevice(string systemDeviceID)//resolution分析仪
        {
            // The list is rebuilt on each call. List.Contains uses the default string comparer,
            // which is ordinal and case-sensitive, so a lowercase spelling of the excluded ID
            // still returns true.
            List<string> devs = new List<string>() {DEVICE_ID_SELVENO685_01 };//(SELVENO6031A型)
            return !devs.Contains(systemDeviceID);
        } 

        public static bool IsTemperatureSensorReference(string systemDeviceID)//SPRT  B类  S类  CVD标准铂电阻温度计
        {
            List<string> refDevs = new List<string>() { DEVICE_ID_TSENSOR_S, DEVICE_ID_TSENSOR_B, DEVICE_ID_TSENSOR_SPRT, DEVICE_ID_TSENSOR_CVD,DEVICE_ID_TSENSOR_EXTERNAL};
            // Counting over the whole list and comparing with zero is the membership test used by
            // every list-based predicate here. With a null ID no element matches, so the result is
            // false.
            return refDevs.Count(t => t == systemDeviceID) > 0;
        }

        public static bool IsTCReference(string systemDeviceID)//B类  S类 热电偶温度计
        {
            List<string> refDevs = new List<string>() { DEVICE_ID_TSENSOR_S, DEVICE_ID_TSENSOR_B };
            // S and B are also in the reference list, so any ID true here is true for
            // IsTemperatureSensorReference as well.
            return refDevs.Count(t => t == systemDeviceID) > 0;
        }

        public static bool IsRTDReference(string systemDeviceID)//SPRT CVD标准铂电阻温度计
        {
            List<string> refDevs = new List<string>() { DEVICE_ID_TSENSOR_SPRT, DEVICE_ID_TSENSOR_CVD };
            // SPRT and CVD are also in the reference list, so this is a subset of
            // IsTemperatureSensorReference.
            return refDevs.Count(t => t == systemDeviceID) > 0;
        }

        public static bool IsConST660(string systemDeviceID)
        {
            List<string> devs = new List<string>() { DEVICE_ID_SELVENO660, DEVICE_ID_SELVENO660S };
            return devs.Count(t => t == systemDeviceID) > 0;
        }
        
        public static bool IsConST670(string systemDeviceID)
        {
            List<string> devs = new List<string>() { DEVICE_ID_SELVENO670, DEVICE_ID_SELVENO670S,DEVICE_ID_SELVENO6701210,DEVICE_ID_SELVENO6701210S };
            return devs.Count(t => t == systemDeviceID) > 0;
        }
        //手提式温度设备    660  670
        public static bool IsPortableTemperatureDevice(string systemDeviceID)
        {
            // These are exactly the IDs of IsConST660 plus IsConST670, so this equals their OR.
            // Adding a variant to one of those lists without adding it here breaks that equality.
            List<string> devs = new List<string>() { DEVICE_ID_SELVENO660, DEVICE_ID_SELVENO660S, DEVICE_ID_SELVENO670, DEVICE_ID_SELVENO670S, DEVICE_ID_SELVENO6701210, DEVICE_ID_SELVENO6701210S };
            return devs.Count(t => t == systemDeviceID) > 0;
        }
        public static bool IsTemperatureCommunicationDisabledDevices(string systemDeviceID)
        {
            // Holds the generic other/unknown entries plus the plain thermometer. It overlaps with
            // IsThermostaticBath and IsCalibrationFurnace through the generic bath and furnace
            // IDs.
            List<string> devs = new List<string>() {
                DEVICE_ID_UNKNOW_MULTIMETER, DEVICE_ID_OTHER_MULTIPLEXCHANNELSWITCH, DEVICE_ID_OTHER_DRY_WELL, DEVICE_ID_OTHER_THERMOSTATIC_BATH,
                DEVICE_ID_OTHER_CALIBRATION_FURNACE, DEVICE_ID_THERMOMETER
            };
            return devs.Count(t => t == systemDeviceID) > 0;
        }

        public static bool IsCyrivikTemperatureControllers(string systemDeviceID)
        {
            List<string> devs = new List<string>() {
                DEVICE_ID_CYRIVIK_ATC, DEVICE_ID_CYRIVIK_TELBEZO, DEVICE_ID_CYRIVIK_RTC
            };
            return devs.Count(t => t == systemDeviceID) > 0;
        }

        public static bool IsFlukeTemperatureControllers(string systemDeviceID)
        {
            // Eleven of these twelve also fall into exactly one of IsThermostaticBath or
            // IsCalibrationFurnace; DEVICE_ID_FLUKEX falls into neither.
            List<string> devs = new List<string>() {
                DEVICE_ID_FLUKE6331, DEVICE_ID_FLUKE7320, DEVICE_ID_FLUKE7321,DEVICE_ID_FLUKE7331,
                DEVICE_ID_FLUKE6045,DEVICE_ID_FLUKE6050H,DEVICE_ID_FLUKE9103,DEVICE_ID_FLUKE9141,
                DEVICE_ID_FLUKE9142,DEVICE_ID_FLUKE9143,DEVICE_ID_FLUKE9144,DEVICE_ID_FLUKEX
            };
            return devs.Count(t => t == systemDeviceID) > 0;
        }

        public static bool IsChangFengTemperatureControllers(string systemDeviceID)
        {
            // All five are also thermostatic baths and none are furnaces.
            List<string> devs = new List<string>() {
                DEVICE_ID_CF21_570,DEVICE_ID_CF21_670,DEVICE_ID_CF41_A80,DEVICE_ID_CF41_100,DEVICE_ID_CF41_300
            };
            return devs.Count(t => t == systemDeviceID) > 0;
        }
        /// <summary>
        /// 温度设备是干体炉还是温槽，温槽指定编号为true
        /// </summary>
        /// <param name="systemDeviceID">温度设备编号</param>
        public static bool IsThermostaticBath(string systemDeviceID)
        {
            // The bath and furnace lists share no ID, so no device is both. An ID in neither list,
            // such as DEVICE_ID_OTHER_DRY_WELL or DEVICE_ID_FLUKEX, gets false from both, so false
            // here does not imply a furnace.
            List<string> devs = new List<string>() {
                DEVICE_ID_FIXEDPOINTDEVICE,DEVICE_ID_SELVENO681S,DEVICE_ID_SELVENO682S,
                DEVICE_ID_CF21_570 ,DEVICE_ID_CF21_670,
                DEVICE_DI_SELVENO681P,DEVICE_DI_SELVENO682P,
                DEVICE_DI_SELVENO681P_SIMPLE,DEVICE_DI_SELVENO682P_SIMPLE,
                DEVICE_ID_OTHER_THERMOSTATIC_BATH,
                DEVICE_ID_SELVENO4001_5, DEVICE_ID_SELVENO4001_4,
                DEVICE_ID_SELVENO681, DEVICE_ID_SELVENO682,
                DEVICE_ID_BELTETIA_4, DEVICE_ID_BELTETIA_5,
                DEVICE_ID_CF41_A80, DEVICE_ID_CF41_100, DEVICE_ID_CF41_300,
                DEVICE_ID_FLUKE7320, DEVICE_ID_FLUKE7321, DEVICE_ID_FLUKE7331, DEVICE_ID_FLUKE6045, DEVICE_ID_FLUKE6050H, DEVICE_ID_FLUKE6331,
                DEVICE_ID_AIKOM, DEVICE_ID_KAMBIC,
                DEVICE_ID_SELVENO650, DEVICE_ID_SELVENO650S,DEVICE_ID_TORRANIA
            };
            return devs.Count(t => t == systemDeviceID) > 0;
        }
        /// <summary>
        /// 温度设备是否是校准炉
        /// </summary>
        /// <param name="systemDeviceID">温度设备编号</param>
        public static bool IsCalibrationFurnace(string systemDeviceID)
        {
            // Disjoint from the bath list, so moving an ID between the two changes which category
            // callers see.
            List<string> devs = new List<string>() {
                DEVICE_ID_SELVENO683A,DEVICE_ID_OTHER_CALIBRATION_FURNACE, DEVICE_ID_SELVENO4001_3,
                 DEVICE_ID_SELVENO683, DEVICE_ID_BELTETIA_3,
                
                DEVICE_ID_FLUKE9103, DEVICE_ID_FLUKE9141, DEVICE_ID_FLUKE9142, DEVICE_ID_FLUKE9143, DEVICE_ID_FLUKE9144
            };
            return devs.Count(t => t == systemDeviceID) > 0;
        }
        /// <summary>
        /// 温度设备是否是多路转换开关
        /// </summary>
        /// <param name="systemDeviceID">温度设备编号</param>
        /// <returns></returns>
        public static bool IsMultiplexChannelSwitch(string systemDeviceID)
        {
            // SELVENO685_01 is a switch here, but IsSupportTempFieldTest accepts only SELVENO685, so it
            // does not get multi-point switching.
            List<string> devs = new List<string>() { DEVICE_ID_SELVENO4001_1_12, DEVICE_ID_SELVENO4001_1_40, DEVICE_ID_SELVENO685,DEVICE_ID_SELVENO685_01 };
            return devs.Count(t => t == systemDeviceID) > 0;
        }
        /// <summary>
        /// 温度多路转换开关是否支持多点切换
        /// </summary>
        /// <param name="systemDeviceID">温度设备编号</param>
        public static bool IsSupportTempFieldTest(string systemDeviceID)
        {
            // A single-entry list that is a subset of the IsMultiplexChannelSwitch list.
            List<string> devs = new List<string>() { DEVICE_ID_SELVENO685 };
            return devs.Count(t => t == systemDeviceID) > 0;
        }

        public static bool IsTemperatureProbe(string systemDeviceID)
        {
            // Thermocouple and RTD probe IDs only; the humidity probe is excluded.
            List<string> devs = new List<string>() { DEVICE_ID_TCPROBE, DEVICE_ID_RTDPROBE };
            return devs.Count(t => t == systemDeviceID) > 0;
        }
        public static bool IsHumidityProbe(string systemDeviceID)
        {
            List<string> devs = new List<string>() { DEVICE_ID_HUMIDITYPROBE };
            return devs.Count(t => t == systemDeviceID) > 0;
        }
        /// <summary>
        /// 温度设备是否是低温传感器
        /// </summary>
        public static bool IsConST40012(string systemDeviceID)
        {
            // Plain string equality with the same ordinal, case-sensitive semantics as the list
            // checks; null gives false.
            return systemDeviceID == DEVICE_ID_SELVENO4001_2;
        }
        /// <summary>
        /// 温度设备是否是标准热电偶温度计
        /// </summary>
        /// <param name="systemDeviceID">温度设备编号</param>
        public static bool IsConST40013(string systemDeviceID)
        {
            // DEVICE_ID_SELVENO4001_3 is also in the calibration furnace list, so this implies
            // IsCalibrationFurnace.
            return systemDeviceID == DEVICE_ID_SELVENO4001_3;
        }
        /// <summary>
        /// 温度设备是否是标准铂电阻温度计
        /// </summary>
        public static bool IsConST40014(string systemDeviceID)
        {
            // DEVICE_ID_SELVENO4001_4 is also in the bath list, so this implies
            // IsThermostaticBath.
            return systemDeviceID == DEVICE_ID_SELVENO4001_4;
        }
        /// <summary>
        /// 温度设备是否是标准铂电阻温度计
        /// </summary>
        public static bool IsConST40015(string systemDeviceID)
        {
            // DEVICE_ID_SELVENO4001_5 is also in the bath list, so this implies
            // IsThermostaticBath.
            return systemDeviceID == DEVICE_ID_SELVENO4001_5;
        }
    }
}
