/*
 * Lists the five aneroid barometer and barograph subtypes as fixed shared instances of
 * SubDUTTypeBase, with IDs from 100120000 to 100120020 in steps of 5. The static constructor reads
 * their localized descriptions once. The private constructor keeps the set closed.
 * CreateFromSubUUTType maps a UUTType to one of these values by matching its UUTTypeID against ID,
 * and ConvertToSubUUTType goes the other way by searching a parent UUTType's SubUUTTypeList, so
 * the two directions agree only while both sides use the same IDs. All comparisons use the
 * ID-based == from the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.SubDUTType
{
    [Serializable]
    public class AneroidBarometerType : SubDUTTypeBase
    {
        #region Properties, Fields, Constructors
        //------------------------------------------
        // Properties
        //
        /// <summary>
        /// 普通型 宽量程
        /// </summary>
        public static AneroidBarometerType GeneralAneroidBarometer { get; private set; }
        /// <summary>
        /// 高精度 窄量程
        /// </summary>
        public static AneroidBarometerType PreciseAneroidBarometer { get; private set; }
        /// <summary>
        /// 高原型
        /// </summary>
        public static AneroidBarometerType HighlandAneroidBarometer { get; private set; }
        /// <summary>
        /// 日记型记录指针
        /// </summary>
        public static AneroidBarometerType DiaryAneroidBarograph { get; private set; }
        /// <summary>
        /// 周记型记录指针
        /// </summary>
        public static AneroidBarometerType WeeklyAneroidBarograph { get; private set; }

        //------------------------------------------
        // Constructors
        //
        static AneroidBarometerType()
        {
            // Each ID must equal the UUTTypeID of the matching UUT subtype, because both
            // conversion methods match on ID and nothing else.
            AneroidBarometerType.GeneralAneroidBarometer = new AneroidBarometerType(
                100120000,
                "GeneralAneroidBarometer",
                LanguageHelper.Instance.GetString("LANG_DOMAIN_ANEROID_BAROMETER_GENERAL"));
            AneroidBarometerType.PreciseAneroidBarometer = new AneroidBarometerType(
              100120005,
              "PreciseAneroidBarometer",
              LanguageHelper.Instance.GetString("LANG_DOMAIN_ANEROID_BAROMETER_PRECISE"));
            AneroidBarometerType.HighlandAneroidBarometer = new AneroidBarometerType(
              100120010,
              "HighlandAneroidBarometer",
              LanguageHelper.Instance.GetString("LANG_DOMAIN_ANEROID_BAROMETER_HIGHLAND"));
            AneroidBarometerType.DiaryAneroidBarograph = new AneroidBarometerType(
                100120015,
                "DiaryAneroidBarograph",
                LanguageHelper.Instance.GetString("LANG_DOMAIN_ANEROID_BAROGRAPH_DIARY"));
            AneroidBarometerType.WeeklyAneroidBarograph = new AneroidBarometerType(
               100120020,
               "WeeklyAneroidBarograph",
               LanguageHelper.Instance.GetString("LANG_DOMAIN_ANEROID_BAROGRAPH_WEEKLY"));
        }

        #endregion
        /// <summary>
        /// 构造器;
        /// 切断无参构造;
        /// </summary>
        private AneroidBarometerType(
            int id,
            string typeName,
            string description)
            : base(
            id,
            typeName,
            description)
        {
        }

        /// <summary>
        /// 获得所有的气压计类型;
        /// </summary>
        /// <returns>气压计类型List</returns>
        public static List<AneroidBarometerType> GetAneroidBarometerTypeItems()
        {
            // A new list is built on every call, so callers may change it without touching the
            // shared instances. The order is general, precise, highland, and then the two
            // barographs.
            return new List<AneroidBarometerType>
            {
                AneroidBarometerType.GeneralAneroidBarometer,
                AneroidBarometerType.PreciseAneroidBarometer,
                AneroidBarometerType.HighlandAneroidBarometer,
                AneroidBarometerType.DiaryAneroidBarograph,
                AneroidBarometerType.WeeklyAneroidBarograph
            };
        }

        /// <summary>
        /// 从UUT子类型中转换为气压计类型;
        /// </summary>
        /// <param name="subUUTType">UUT子类型</param>
        /// <returns>气压计类型</returns>
        public static AneroidBarometerType CreateFromSubUUTType(UUTType subUUTType)
        {
            // Returns null when no ID matches, for example for a UUTTypeID of 0. A null subUUTType
            // throws as soon as the lambda reads its UUTTypeID.
            AneroidBarometerType type = AneroidBarometerType.GetAneroidBarometerTypeItems().FirstOrDefault(t => t.ID == subUUTType.UUTTypeID);
            return type;
        }

        /// <summary>
        /// 判断是否为气压记录仪;
        /// </summary>
        public bool IsAneroidBarograph
        {
            get
            {
                // True only for the two barograph entries, IDs 100120015 and 100120020. The base
                // == compares IDs, so any other instance with one of those IDs also counts.
                return (this == AneroidBarometerType.DiaryAneroidBarograph || this == AneroidBarometerType.WeeklyAneroidBarograph);
            }
        }

        /// <summary>
        /// 将气压计类型转换为UUT子类型
        /// </summary>
        /// <param name="currentUUTType"></param>
        /// <returns>UUT子类型</returns>
        public UUTType ConvertToSubUUTType(UUTType currentUUTType)
        {
            // Returns null when currentUUTType has no subtype with this ID. A null currentUUTType
            // or SubUUTTypeList throws here.
            UUTType subType = currentUUTType.SubUUTTypeList.FirstOrDefault(t => t.UUTTypeID == this.ID);
            return subType;
        }
    }
}
