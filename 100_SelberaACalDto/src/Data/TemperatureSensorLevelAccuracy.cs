/*
 * Describes a temperature sensor accuracy by level rather than by formulas. LevelID holds one of
 * the level constants below, Name holds a display name, and SetLevel stores a short grade label
 * for the ID in the inherited Value. Each constructor sets Type to TemperatureSensorLevel first.
 * The list overload instead puts ToleranceFormula objects into Value and leaves LevelID and Name
 * null. Several IDs share one label, such as the two level Ⅱ noble-metal IDs, so the label alone
 * does not identify the sensor kind.
 */
using System;
using System.Collections.Generic;
using Selbera.ACal.Dto.Attributes;

namespace Selbera.ACal.Dto.Data
{
    /// <summary>
    /// 温度传感器级别精度要求
    /// </summary>
    [AccuracyTypeLocator(AccuracyType.TemperatureSensorLevel)]
    public class TemperatureSensorLevelAccuracy : Accuracy
    {
        #region 温度传感器级别
        /// <summary>
        /// 未知
        /// </summary>
        public const string Unknown = "396A099449D24A819B86E287F265EB24";
        /// <summary>
        /// 标准贵金属温度计1级
        /// </summary>
        public const string SR_NobleTC_Ⅰ = "FB294B0288874AB7ACCA167AAEF5D0A9";
        /// <summary>
        /// 标准贵金属温度计2级
        /// </summary>
        public const string SR_NobleTC_Ⅱ = "6C2768431CDC4F80AD0BEAB649FBB15D";
        /// <summary>
        /// 贵金属温度计2级
        /// </summary>
        public const string B_NobleTC_Ⅱ = "026DF971855C4D5AB80E091B1A273E0F";
        /// <summary>
        /// 贵金属温度计3级
        /// </summary>
        public const string B_NobleTC_Ⅲ = "21773CC916BD4AC5B766A599A0E4962B";
        /// <summary>
        /// 廉金属温度计1级
        /// </summary>
        public const string KN_BaseTC_1 = "BCDBFEC952A3436395ED9EE5AE9E9D3D";
        /// <summary>
        /// 廉金属温度计2级
        /// </summary>
        public const string KN_BaseTC_2 = "393DB6ECA83B4DE3B7E320A253B61592";
        /// <summary>
        /// 廉金属温度计3级
        /// </summary>
        public const string KN_BaseTC_3 = "2A2FEE0E056D46AE883B86F89B102893";
        /// <summary>
        /// 镍铬铬-镍硅热电偶1级
        /// </summary>
        public const string E_BaseTC_1 = "543A648D7FED425E96447817ED337C11";
        /// <summary>
        /// 镍铬铬-镍硅热电偶2级
        /// </summary>
        public const string E_BaseTC_2 = "06B6769BA582416FACE0F2BB1444E1E3";
        /// <summary>
        /// 铁-铜镍热电偶1级
        /// </summary>
        public const string J_BaseTC_1 = "F52DC1D11C0E41F8B4A3648E0A6829A1";
        /// <summary>
        /// 铁-铜镍热电偶2级
        /// </summary>
        public const string J_BaseTC_2 = "DFFDFA3EFE4E4F69BB87F3B2E24AFC78";
        /// <summary>
        /// 铜 - 铜镍(铜热电偶)1级
        /// </summary>
        public const string T_BaseTC_1 = "D357EE259C6C4CFC82A499B1277E0E69";
        /// <summary>
        /// 铜 - 铜镍(铜热电偶)2级
        /// </summary>
        public const string T_BaseTC_2 = "9EBAC352FE884535A8337A1E4B9328DD";
        /// <summary>
        /// 铜 - 铜镍(铜热电偶)3级
        /// </summary>
        public const string T_BaseTC_3 = "36A8D8CF1E664565BBEBA3127669B620";
        /// <summary>
        /// 铂热电阻（R0=100Ω）AA级
        /// </summary>
        public const string RTD_AA = "B87D7985C8C34A5AAEA6CA334B4D53F9";
        /// <summary>
        /// 铂热电阻（R0=100Ω）A级
        /// </summary>
        public const string RTD_A = "513EB53C79C643B38A3FC317EA90EF94";
        /// <summary>
        /// 铂热电阻（R0=100Ω）B级
        /// </summary>
        public const string RTD_B = "079FDF40850B49F2B73704E0E862835F";
        /// <summary>
        /// 铂热电阻（R0=100Ω）C级
        /// </summary>
        public const string RTD_C = "A880722ADDC34C24BE00F26E22EB9A0A";
        /// <summary>
        /// 铜热电阻（R0=50Ω）A级
        /// </summary>
        public const string RTD_Cu = "9846EB4EC6F241B28677BD4429AF0FB6";
        /// <summary>
        /// 供热/制冷系统计量仪表及温度传感器-工作用
        /// </summary>
        public const string WorkingStandard = "7090BE2359A24E0A90EE668685F80A9B";
        /// <summary>
        /// 供热/制冷系统计量仪表及温度传感器-Ⅰ级
        /// </summary>
        public const string ClassOne = "861CC7C265DC410A92AB04127A132BC5";
        /// <summary>
        /// 供热/制冷系统计量仪表及温度传感器-Ⅱ级
        /// </summary>
        public const string ClassTwo = "26D03BA965724712BD912A7DA6D62D45";
        #endregion

        /// <summary>
        /// 使用温度传感器级别，非转换精度要求，整个产品或者每个通道级还价要求为一个精度对象，在测试条件中进行换算
        /// </summary>
        public string LevelID { get; set; }
        /// <summary>
        /// 级别名称，用于报告输出
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 温度传感器级别精度构造
        /// </summary>
        public TemperatureSensorLevelAccuracy()
        {
            // Leaves LevelID and Name null; SetLevel can fill them later.
            Type = AccuracyType.TemperatureSensorLevel;
        }

        /// <summary>
        /// 温度传感器级别精度构造
        /// </summary>
        /// <param name="levelID">温度传感器级别ID</param>
        public TemperatureSensorLevelAccuracy(string levelID)
        {
            Type = AccuracyType.TemperatureSensorLevel;
            // Name stays null with this overload.
            SetLevel(levelID);
        }

        /// <summary>
        /// 温度传感器级别精度构造
        /// </summary>
        /// <param name="levelID">温度传感器级别ID</param>
        /// <param name="levelName">级别名称</param>
        public TemperatureSensorLevelAccuracy(string levelID, string levelName)
        {
            Type = AccuracyType.TemperatureSensorLevel;
            // Sets Name and then the level, through the two-argument SetLevel.
            SetLevel(levelID, levelName);
        }

        /// <summary>
        /// 温度传感器级别精度构造
        /// </summary>
        /// <param name="formulaList">计算公式列表</param>
        public TemperatureSensorLevelAccuracy(List<ToleranceFormula> formulaList)
        {
            Type = AccuracyType.TemperatureSensorLevel;
            // Value receives the formula list itself, where the other constructors put a label
            // string.
            Value = formulaList;
        }

        /// <summary>
        /// 设置温度传感器级别
        /// </summary>
        /// <param name="levelID">温度传感器级别ID</param>
        /// <param name="levelName">级别名称</param>
        public void SetLevel(string levelID, string levelName)
        {
            // Name is assigned only here. The one-argument SetLevel changes LevelID and Value but
            // not Name, so a later call with just an ID keeps the old Name.
            Name = levelName;
            SetLevel(levelID);
        }

        /// <summary>
        /// 设置温度传感器级别
        /// </summary>
        /// <param name="levelID">温度传感器级别ID</param>
        public void SetLevel(string levelID)
        {
            // LevelID is stored even when it matches no constant.
            LevelID = levelID;
            // Uses ordinal, case-sensitive string equality. An ID that matches no branch, Unknown
            // included, leaves Value as it was, so switching to an unrecognised ID keeps any older
            // label. Noble-metal grades are Roman numeral characters, while base-metal grades are
            // ASCII digits; for example, KN_BaseTC_1 and T_BaseTC_1 both give "1".
            if (levelID == SR_NobleTC_Ⅰ) Value = "Ⅰ";
            else if (levelID == SR_NobleTC_Ⅱ || levelID == B_NobleTC_Ⅱ) Value = "Ⅱ";
            else if (levelID == B_NobleTC_Ⅲ) Value = "Ⅲ";
            else if (levelID == KN_BaseTC_1 || levelID == E_BaseTC_1 || levelID == J_BaseTC_1 || levelID == T_BaseTC_1)
                Value = "1";
            else if (levelID == KN_BaseTC_2 || levelID == E_BaseTC_2 || levelID == J_BaseTC_2 || levelID == T_BaseTC_2)
                Value = "2";
            else if (levelID == KN_BaseTC_3 || levelID == T_BaseTC_3) Value = "3";
            else if (levelID == RTD_AA) Value = "AA";
            else if (levelID == RTD_A) Value = "A";
            else if (levelID == RTD_B) Value = "B";
            else if (levelID == RTD_C) Value = "C";
            else if (levelID == RTD_Cu) Value = "Cu";
            else if (levelID == WorkingStandard) Value = "WorkingStandard";
            else if (levelID == ClassOne) Value = "ClassOne";
            else if (levelID == ClassTwo) Value = "ClassTwo";
        }



    }
}
