/*
 * Provides a closed set of thermocouple type values, each an ID byte paired with localized display
 * text. The static constructor builds Unknow, BaseMetal and Sheathed once, fetching their names
 * from LanguageHelper the first time the type is touched. GetTypes lists the two selectable values
 * and Parse maps a stored byte back to one of them. Equality, hashing and IsUnknown compare only
 * ID, so a value rebuilt from a byte matches the shared instance whatever its TypeName holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.Temperatures
{
    /// <summary>
    /// 廉金属热电偶类型
    /// </summary>
    [Serializable]
    public struct CheapMetalTCType
    {
        /// <summary>
        /// This byte is the sole identity of a value: ==, !=, Equals and GetHashCode read nothing
        /// else.
        /// </summary>
        private byte _ID;
        /// <summary>
        /// 唯一标志
        /// </summary>
        public byte ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        private string _TypeName;
        /// <summary>
        /// 类型名称
        /// </summary>
        public string TypeName
        {
            get { return _TypeName; }
            set { _TypeName = value; }
        }

        /// <summary>
        /// The type is a struct, so each static getter returns a copy; setting ID or TypeName on
        /// the result leaves the shared value unchanged.
        /// </summary>
        private static CheapMetalTCType _Unknow;
        /// <summary>
        /// 未知
        /// </summary>
        public static CheapMetalTCType Unknow
        {
            get { return _Unknow; }
        }

        private static CheapMetalTCType _BaseMetal;
        /// <summary>
        /// 普通热电偶
        /// </summary>
        public static CheapMetalTCType BaseMetal
        {
            get { return _BaseMetal; }
        }

        
        private static CheapMetalTCType _Sheathed;
        /// <summary>
        /// 铠装
        /// </summary>
        public static CheapMetalTCType Sheathed
        {
            get { return _Sheathed; }
        }
       

        static CheapMetalTCType()
        {
            _Unknow = new CheapMetalTCType(0, LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));
            _BaseMetal = new CheapMetalTCType(10, LanguageHelper.Instance.GetString("LANG_DOMAIN_TCTYPE_BASEMETAL"));
            _Sheathed = new CheapMetalTCType(20, LanguageHelper.Instance.GetString("LANG_DOMAIN_TCTYPE_SHEATHED"));
        }

        private CheapMetalTCType(byte id, string typeName)
        {
            _ID = id;
            _TypeName = typeName;
        }

        /// <summary>
        /// 获取廉金属热电偶类型
        /// </summary>
        public static List<CheapMetalTCType> GetTypes()
        {
            List<CheapMetalTCType> retval = new List<CheapMetalTCType>();
            // Unknow is not added, so the list holds only the real types, in ID order 10 then 20.
            retval.Add(BaseMetal);
            retval.Add(Sheathed);
            return retval;
        }

        /// <summary>
        /// 字符串描述
        /// </summary>
        public override string ToString()
        {
            return TypeName;
        }
        /// <summary>
        /// 相等运算符
        /// </summary>
        public static bool operator ==(CheapMetalTCType p1, CheapMetalTCType p2)
        {
            return (p1.ID == p2.ID);
        }
        /// <summary>
        /// 不等运算符
        /// </summary>
        public static bool operator !=(CheapMetalTCType p1, CheapMetalTCType p2)
        {
            return !(p1.ID == p2.ID);
        }
        /// <summary>
        /// 根据标志解析类型；
        /// 如果无法解析，则返回默认值
        /// </summary>
        /// <param name="id">待解析的标志</param>
        public static CheapMetalTCType Parse(byte id)
        {
            List<CheapMetalTCType> types = GetTypes();
            // An unmatched byte yields default(CheapMetalTCType), which has ID 0 and a null
            // TypeName. It therefore equals Unknow and IsUnknown returns true, but ToString
            // returns null. Parse(0) takes the same path because Unknow is not in the list.
            return types.FirstOrDefault(t => t.ID == id);
        }

        public override bool Equals(object obj)
        {
            try
            {
                // Unboxing a null or another type throws into the catch, so those inputs compare
                // false instead of raising an exception.
                CheapMetalTCType temp = (CheapMetalTCType)obj;
                return (this.ID == temp.ID);
            }
            catch
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            // Returning the ID keeps hashing consistent with the ID-only equality; the distinct
            // IDs 0, 10 and 20 never collide.
            return this.ID;
        }

        /// <summary>
        /// 判断是否是未知类型
        /// </summary>
        public bool IsUnknown()
        {
            return this == CheapMetalTCType.Unknow;
        }
    }
}
