/*
 * Represents the kind of resistance element in an RTD as a small fixed catalogue: Unknow (0),
 * WireWound (10) and Membrane (20). Each carries localized text that the static constructor looks
 * up once. GetComponentTypes supplies the selectable pair and Parse turns a stored ID byte back
 * into one of them. All comparisons, hashing and IsUnknown use the ID alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.Temperatures
{
    /// <summary>
    /// 热电阻元件类型
    /// </summary>
    [Serializable]
    public struct RTDComponentType
    {
        /// <summary>
        /// Only this byte decides equality and the hash code; TypeName is display text.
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

        private static RTDComponentType _Unknow;
        /// <summary>
        /// 未知
        /// </summary>
        public static RTDComponentType Unknow
        {
            get { return _Unknow; }
        }

        private static RTDComponentType _WireWound;
        /// <summary>
        /// 绕线式
        /// </summary>
        public static RTDComponentType WireWound
        {
            get { return _WireWound; }
        }


        private static RTDComponentType _Membrane;
        /// <summary>
        /// 膜电阻
        /// </summary>
        public static RTDComponentType Membrane
        {
            get { return _Membrane; }
        }

        /// <summary>
        /// Runs once before any static member is read, so each TypeName keeps whatever GetString
        /// returned at that first use. The private static fields are assigned only here.
        /// </summary>
        static RTDComponentType()
        {
            _Unknow = new RTDComponentType(0, LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));
            _WireWound = new RTDComponentType(10, LanguageHelper.Instance.GetString("LANG_DOMAIN_RTDCOMPONENTTYPE_WIREWOUND"));
            _Membrane = new RTDComponentType(20, LanguageHelper.Instance.GetString("LANG_DOMAIN_RTDCOMPONENTTYPE_MEMBRANE"));
        }

        private RTDComponentType(byte id, string typeName)
        {
            _ID = id;
            _TypeName = typeName;
        }

        /// <summary>
        /// 获取热电阻元件类型
        /// </summary>
        public static List<RTDComponentType> GetComponentTypes()
        {
            List<RTDComponentType> retval = new List<RTDComponentType>();
            // Unknow is not included, so the list contains only the two real element types.
            retval.Add(WireWound);
            retval.Add(Membrane);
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
        public static bool operator ==(RTDComponentType p1, RTDComponentType p2)
        {
            return (p1.ID == p2.ID);
        }
        /// <summary>
        /// 不等运算符
        /// </summary>
        public static bool operator !=(RTDComponentType p1, RTDComponentType p2)
        {
            return !(p1.ID == p2.ID);
        }
        /// <summary>
        /// 根据标志解析类型；
        /// 如果无法解析，则返回默认值
        /// </summary>
        /// <param name="id">待解析的标志</param>
        public static RTDComponentType Parse(byte id)
        {
            List<RTDComponentType> types = GetComponentTypes();
            // For an ID other than 10 or 20, FirstOrDefault gives default(RTDComponentType), which
            // has ID 0 and a null TypeName. That compares equal to Unknow, so callers can test the
            // result with IsUnknown.
            return types.FirstOrDefault(t => t.ID == id);
        }

        public override bool Equals(object obj)
        {
            try
            {
                // A null or non-RTDComponentType argument makes the unboxing cast throw; the catch
                // turns that into false.
                RTDComponentType temp = (RTDComponentType)obj;
                return (this.ID == temp.ID);
            }
            catch
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            return this.ID;
        }

        /// <summary>
        /// 判断是否是未知类型
        /// </summary>
        public bool IsUnknown()
        {
            // Uses the == operator, so any value with ID 0, including a Parse miss or a default
            // struct, counts as unknown.
            return this == RTDComponentType.Unknow;
        }
    }
}
