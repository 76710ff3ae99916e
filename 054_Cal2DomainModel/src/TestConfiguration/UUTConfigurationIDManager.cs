/*
 * Names fixed configuration IDs as string constants and provides static checks that tell which
 * group a given ID belongs to. Each check builds a small list of constants and tests membership
 * with List.Contains, so matching is exact and case-sensitive, and a null or unknown ID gives
 * false. The four JJF1098_2003 checks combine into IsConfigurationBaseOnJJF1098_2003, and
 * IsMeasuringUncertaintyConfiguration is its exact negation. IsMetConfiguration adds a UUT class
 * filter on top of the ID test.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity;
using System.Linq;
using Cal2.Windows.Mvvm;
using Cal2.DomainModel.Common;
using Cal2.Core;

namespace Cal2.DomainModel.TestConfiguration
{
    public class UUTConfigurationIDManager
    {
        /// <summary>
        /// The static checks below match on these exact strings, so an ID stored in another letter
        /// case no longer matches, and neither does one saved under a value later changed here.
        /// </summary>
        public const string ISO_DIAL_PRESSURE_GAUGE = "B6FCF81ED24645239016A5E1A314D9AF";//ISO检定规程
        public const string JJG52_2013 = "FA99E73604174A6496F8B9C0CCCCAA0C";
        public const string JJG_ElectricContact = "C48082ED3C1742C6990FAB500E227320";
        public const string JJG49_2013 = "B36281BF2E8B411E974642D6615BB23D";
        public const string JJG141_2013 = "5554B50797FE4463A0720D2B8DD7E648";
        public const string JJF1637_2017 = "8365C7234A00443A8496B72C5809DF54";
        /// <summary>
        /// GB30429_2013_CHEAP, GB30121_2013 and GB30429_2013_NOBLE form the set that
        /// IsGBConfiguration tests.
        /// </summary>
        public const string GB30429_2013_CHEAP = "C838563C49CA413E94C802405BC87756";//标准GB30429-2013
        public const string GB30121_2013 = "C5E1322A01564C90A67D0D70B96F5227";
        public const string GB30429_2013_NOBLE= "08B488CE67AF4EDF8139C75A93F7EE44";
        public const string JJF1262_2010 = "EED14C8B3E2C42D6998B566F733212EE";//JJF1262-2010 交通工具电子仪表检定规范
        public const string JJF1176_2007 = "722851237ED945D3810AF753B3E9199C";//JJF1176-2007 电动汽车非车载充电机校准规范
        public const string JJF1176_2024 = "5C88FCE586CB4249A4A9EAFD6A777E1E";//JJF1176-2024 电动汽车非车载充电机校准规范
        public const string JJG368_2000 = "D77E89BFBD5F40F08780F5028C5C5C63";//JJG368-2000 醉酒驾驶检测仪检定规程
        public const string JJG875_2005 = "272A736CC1DE4B86BA4735435BE314BC";// JJG875-2005 数字压力计检定规程
        public const string JJG875_2019 = "9D6C2F834ECD44E1819269782368E521";// JJG875-2019 数字压力计检定规程
        public const string JJG882_2004 = "C6E9C88967B840D4880879B64D376046";// JJG882-2004 压力变送器检定规程
        public const string JJG882_2019 = "BAE8C3EB518F4074ADCB4C645D90C3C3";// JJG882-2019 压力变送器检定规程
        /// <summary>
        /// The ten JJF1098_2003 constants from here on feed IsParasiticPotentialConfiguration,
        /// IsChannelCollectDifferenceConfiguration, IsRepeatabilityConfiguration and
        /// IsUncertaintyConfiguration, and through them IsConfigurationBaseOnJJF1098_2003.
        /// </summary>
        public const string NOBLE_METAL_TC_REPEATABILITY_JJF1098_2003 = "6BF780EF119641F99EB3FDFE475DC6E7";// 贵金属热电偶重复性
        public const string NOBLE_METAL_TC_UNCERTAINTY_JJF1098_2003 = "89A8752DF8F648D1B57AECE3D41A94F8";// 贵金属热电偶测量不确定度
        public const string CHEAP_METAL_TC_REPEATABILITY_JJF1098_2003 = "51BE28DAB4C94CBF9971ADBEAEC101AB";// 廉金属热电偶重复性
        public const string CHEAP_METAL_TC_UNCERTAINTY_JJF1098_2003 = "2D784C143B08424CBA1C5BC0F4D6655F";// 廉金属热电偶测量不确定度
        public const string RTD_REPEATABILITY_JJF1098_2003 = "B5D53B81211848A985C1A48EACA1D11D";// 热电阻重复性
        public const string RTD_UNCERTAINTY_JJF1098_2003 = "7DB942F682DB4FCC920D3C0D468AEF3F";// 热电阻测量不确定度
        public const string STDS_REPEATABILITY_JJF1098_2003 = "3FCE087EB458424296BB8FAE6FE739CA";// 标准仪器重复性
        public const string STDS_UNCERTAINTY_JJF1098_2003 = "450BA462AE314260B5590A716A1E34BB";// 标准仪器测量不确定度
        public const string PARASITIC_POTENTIAL_JJF1098_2003 = "16B73314C77A48129938486F321CDAF8";// 寄生电势
        public const string CHANNEL_COLLECT_DIFFERENCE_JJF1098_2003 = "163F09A4DBDD4D5DA60E1DF749DFFCB6";// 巡检间的热电偶与信号发生间和热电阻与标准电阻间通道间的温差
        public const string JJG1164_2019 = "0A48B4DC5BA74A2A93C82F4CF0A65B68"; // 标准压力发生器检定规程 2019
        public const string JJG1162_2019 = "BE48C55374E848DA9D2B0E4CB4E144F1"; // 气压表检定规程2019
        public const string JJF1107_2003 = "6D0F6EB4B7104B5EA320FC5317FD0488"; // 台式、落地式酒精检测仪型式评价大纲
        public const string JJF1184_2007 = "543338C3C43440C5A34B5A47346F1465"; // 汽车排放气体测试仪检定规程 2007
        public const string JJF1184_2024 = "E36EBC284E2D48D6B821968AB224F09C"; // 汽车排放气体测试仪（稀释法）检定规程 2024
        public const string JBT8450_2005 = "D591592EDDD24CDF8DDB12A861FC48E2"; // 吸烟型自动售货机
        public const string JBT8450_2016 = "3A0EB93174C045AD86D7A2CE34A87A99"; // 自动售货机（自动售货机及零售机）2016
        public const string JBT6302_2016 = "A613E339B43643D38331920390454680"; // 消费品信息服务终端（微型计算机终端）2016
        public const string JJG310_2002 = "FDC803CBC30B47FAA1ACCA21277791AD"; // 投币式自动售货机检定规程
        public const string JJF1909_2021 = "312066230C7C4820831ABD7436F4A259"; // 半导体光谱辐射测量系统校准规范
        public const string JJG226_2001 = "63AC559F914C4348905E8A84DCAB1451";// 二等标准铂电阻温度计检定规程JJG226-2001
        public const string JJF1908_2021 = "FA903F126F7B4F1DA97A4548987D5137";// 海水浅层温度传感器校准规范（JJF1908-2021）
        public const string JJF1632_2017 = "6494B16C7013471CAE34A987CD57574B";// 差压式变送器校准规范（JJF1632-2017）
        public const string JJF1991_2022 = "55F2FB22AF624B67A75336ACCAD34E97";// 核酸提取（纯化）仪校准规范2022
        public const string JJG75_1995 = "AD59DD0EFC1F45BE867A7CF424341363";//血压计检定规程
        public const string JJG75_2022 = "6C943AA1C52C436799FD29155A0C9A65";//无创自动测量血压计检定规程
        public const string JJF1030_2023 = "E49A4E6A5EA44A3D95EDEB2540C6605E";//压力表校准规范 2023
        public const string JJF1171_2007_DigitalThermometer = "F037A49FC65547BAB964216B74653652";//JJF1171-2007 自动气象站用热电阻及数字温度计校准规范
        public const string JJF1183_2025 = "9528DE827C8841B1BFB2871FF6353382";//JJF1183-2025 温度变送器校准规范
        public const string PROCESS_JJF1183_2025 = "261A1A8BD4374AFC86E6728217FD4E82";//过程校准JJF1183-2025 温度变送器校准规范
        /// <summary>
        /// These four IDs are the only ones IsMetConfiguration accepts, each only under its own UUT
        /// class value.
        /// </summary>
        public const string JJG001_2015_PressureSensor = "F04663804F88DE8BA463BD49342492F5";
        public const string JJG002_2015_PlatinumRTD = "A61C201764414593B12807AC83035A6B";
        /// <summary>
        /// Also listed by IsAutomaticWeatherStationConfiguration, so this ID passes that check and
        /// also IsMetConfiguration for class 200.
        /// </summary>
        public const string JJG002_2015_DigitalThermometer = "558AF893663D4F2DBABBA45BC3478648";
        public const string JJG003_2011_HumiditySensor = "3DD54D49B15247C2807B789B817E30A0";
       
        #region 静态方法
        /// <summary>
        /// 是否是计量用热电偶温差配置
        /// </summary>
        /// <param name="configID"></param>
        /// <returns></returns>
        public static bool IsMeasuringUncertaintyConfiguration(string configID)
        {
            // Returns true for every ID outside the four JJF1098_2003 groups, including null and
            // IDs defined nowhere in this class. For example, JJG52_2013 gives true, while
            // PARASITIC_POTENTIAL_JJF1098_2003 gives false.
            if (IsParasiticPotentialConfiguration(configID)
                || IsChannelCollectDifferenceConfiguration(configID)
                || IsRepeatabilityConfiguration(configID)
                || IsUncertaintyConfiguration(configID))
                return false;
            return true;
        }
        
        /// <summary>
        /// 是否是JJF1098-2003的配置
        /// </summary>
        /// <param name="configID"></param>
        /// <returns></returns>
        public static bool IsConfigurationBaseOnJJF1098_2003(string configID)
        {
            // True when the ID is in any of the four groups: parasitic potential, channel
            // difference, repeatability or uncertainty. For example, STDS_UNCERTAINTY_JJF1098_2003
            // passes through the last check.
            return IsParasiticPotentialConfiguration(configID)
                || IsChannelCollectDifferenceConfiguration(configID)
                || IsRepeatabilityConfiguration(configID)
                || IsUncertaintyConfiguration(configID);
                
        }
        /// <summary>
        /// 是否是寄生电势的配置
        /// </summary>
        /// <param name="configID"></param>
        /// <returns></returns>
        public static bool IsParasiticPotentialConfiguration(string configID)
        {
            // Uses a one-item list to keep the same membership pattern as the other checks; a new
            // list is built on every call.
            List<string> configs = new List<string>(){ PARASITIC_POTENTIAL_JJF1098_2003 };
            return configs.Contains(configID);
        }
        /// <summary>
        /// 是否是气象（MET）配置
        /// </summary>
        /// <param name="configID"></param>
        /// <returns></returns>
        public static bool IsMetConfiguration(int uutClassId, string configID)
        {
            // The class value picks the allowed list, and the ID must be in that list. (200,
            // JJG002_2015_PlatinumRTD) gives true and (100, JJG002_2015_PlatinumRTD) gives false.
            // Any class other than 100, 200 or 600 gives false whatever the ID.
            if (uutClassId == 100)
            {
                List<string> configs = new List<string>() { JJG001_2015_PressureSensor };
                return configs.Contains(configID);
            }
            else if (uutClassId == 200)
            {
                List<string> configs = new List<string>() { JJG002_2015_PlatinumRTD, JJG002_2015_DigitalThermometer };
                return configs.Contains(configID);
            }
            else if (uutClassId == 600)
            {
                List<string> configs = new List<string>() { JJG003_2011_HumiditySensor };
                return configs.Contains(configID);
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 是否是巡检仪的温差配置
        /// </summary>
        /// <param name="configID"></param>
        /// <returns></returns>
        public static bool IsChannelCollectDifferenceConfiguration(string configID)
        {
            List<string> configs = new List<string>() { CHANNEL_COLLECT_DIFFERENCE_JJF1098_2003 };
            return configs.Contains(configID);
        }
        /// <summary>
        /// 是否是重复性类型
        /// </summary>
        /// <param name="configID"></param>
        /// <returns></returns>
        public static bool IsRepeatabilityConfiguration(string configID)
        {
            // Holds the four repeatability IDs. IsUncertaintyConfiguration holds their uncertainty
            // counterparts, and no ID appears in both lists.
            List<string> configs = new List<string>() {
                NOBLE_METAL_TC_REPEATABILITY_JJF1098_2003,
                CHEAP_METAL_TC_REPEATABILITY_JJF1098_2003,
                RTD_REPEATABILITY_JJF1098_2003,
                STDS_REPEATABILITY_JJF1098_2003
            };
            return configs.Contains(configID);
        }
        /// <summary>
        /// 是否是国标规范
        /// </summary>
        /// <param name="configID"></param>
        /// <returns></returns>
        public static bool IsGBConfiguration(string configID)
        {
            // The CHEAP and NOBLE variants share the GB30429_2013 prefix but are separate IDs, so
            // both have to be listed.
            List<string> configs = new List<string>() { GB30429_2013_CHEAP, GB30121_2013, GB30429_2013_NOBLE };
            return configs.Contains(configID);
        }
        /// <summary>
        /// 是否是测量不确定度类型
        /// </summary>
        /// <param name="configID"></param>
        /// <returns></returns>
        public static bool IsUncertaintyConfiguration(string configID)
        {
            List<string> configs = new List<string>() {
                NOBLE_METAL_TC_UNCERTAINTY_JJF1098_2003,
                CHEAP_METAL_TC_UNCERTAINTY_JJF1098_2003,
                RTD_UNCERTAINTY_JJF1098_2003,
                STDS_UNCERTAINTY_JJF1098_2003
            };
            return configs.Contains(configID);
        }

        /// <summary>
        /// 是否是自动气象站数字温度计
        /// </summary>
        /// <param name="configID"></param>
        /// <returns></returns>
        public static bool IsAutomaticWeatherStationConfiguration(string configID)
        {
            // Matches the two digital thermometer IDs regardless of UUT class, unlike
            // IsMetConfiguration. JJF1171_2007_DigitalThermometer is listed here and in no other
            // check.
            List<string> configs = new List<string>() {
                JJG002_2015_DigitalThermometer,
                JJF1171_2007_DigitalThermometer
            };
            return configs.Contains(configID);
        }

        #endregion
    }
}
