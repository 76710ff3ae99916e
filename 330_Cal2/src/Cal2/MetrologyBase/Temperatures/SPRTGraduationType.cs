/*
 * Defines the standard platinum resistance thermometer graduation types as value-type constants
 * identified by an integer ID: Unknow (0), Pt25 (10) and Pt100 (20). Equality, hashing and
 * IsUnknown compare only the ID, so TypeName never affects comparisons. Parse looks an ID up among
 * the selectable types, and any ID outside them comes back as the default struct, which counts as
 * unknown because its ID is 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.MetrologyBase.Temperatures
{
    /// <summary>
    /// 标准铂电阻编号分度类型（目前支持2，3芯传感器）
    /// </summary>
    [Serializable]
    public struct SPRTGraduationType
    {
        /// <summary>
        /// 编号
        /// </summary>
        int _ID;
        /// <summary>
        /// 标准铂电阻温度计各编号类型
        /// </summary>
        string _TypeName;


        /// <summary>
        /// 编号
        /// </summary>
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        /// <summary>
        /// 标准铂电阻温度计各编号类型
        /// </summary>
        public string TypeName
        {
            get { return _TypeName; }
            set { _TypeName = value; }
        }

        /// <summary>
        /// 未知铂电阻编号
        /// </summary>
        private static SPRTGraduationType _Unknow = new SPRTGraduationType(0, LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));

        /// <summary>
        /// Pt25
        /// </summary>
        private static SPRTGraduationType _Pt25 = new SPRTGraduationType(10, "Pt25");

        /// <summary>
        /// Pt100
        /// </summary>
        private static SPRTGraduationType _Pt100 = new SPRTGraduationType(20, "Pt100");


        /// <summary>
        /// 未知铂电阻编号
        /// </summary>
        public static SPRTGraduationType Unknow
        {
            get { return _Unknow; }
        }


        /// <summary>
        /// Pt25
        /// </summary>
        public static SPRTGraduationType Pt25
        {
            get { return _Pt25; }
        }

        /// <summary>
        /// Pt100
        /// </summary>
        public static SPRTGraduationType Pt100
        {
            get { return _Pt100; }
        }

        static SPRTGraduationType()
        {
        }

        private SPRTGraduationType(int id, string typeame)
        {
            _ID = id;
            _TypeName = typeame;
        }

        /// <summary>
        /// 获取所有的标准铂电阻编号分度类型
        /// </summary>
        public static List<SPRTGraduationType> GetResistanceGraduationTypes()
        {
            // Unknow is left out, so lists built from this offer only Pt25 and Pt100; each call
            // returns a new list.
            return new List<SPRTGraduationType>() { Pt25, Pt100 };
        }

        public override string ToString()
        {
            return TypeName;
        }

        public static bool operator ==(SPRTGraduationType p1, SPRTGraduationType p2)
        {
            // Only IDs are compared, so a copy whose TypeName was changed through the setter still
            // equals the original.
            return p1.ID == p2.ID;
        }
        public static bool operator !=(SPRTGraduationType p1, SPRTGraduationType p2)
        {
            return p1.ID != p2.ID;
        }

        public override bool Equals(object obj)
        {
            // A null or non-SPRTGraduationType argument makes the unboxing cast throw, and the
            // catch reports that as not equal.
            try
            {
                // the main case we care about
                SPRTGraduationType comparand = (SPRTGraduationType)obj;

                return (this.ID == comparand.ID);
            }
            catch
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            // The ID serves as the hash code, which agrees with Equals and == comparing only IDs.
            return ID;
        }

        public static SPRTGraduationType Parse(int id)
        {
            var types = GetResistanceGraduationTypes();

            // FirstOrDefault yields default(SPRTGraduationType) when nothing matches; for example
            // Parse(30) gives ID 0 and a null TypeName, so IsUnknown is true and ToString returns
            // null.
            return types.FirstOrDefault(t => t.ID == id);
        }

        public bool IsUnknown()
        {
            // Because == compares IDs, this is true for Unknow and for any value with ID 0,
            // including a failed Parse result.
            return this == Unknow;
        }

    }

}
