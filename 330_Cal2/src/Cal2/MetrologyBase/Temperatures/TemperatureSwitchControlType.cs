/*
 * Defines the temperature switch control types as value-type constants: Unknow (0), High (10), Low
 * (20) and HighAndLow (30). Each has an ID, an English type name and a localized description read
 * once, when the type is initialized. GetData lists the three selectable types, and Parse searches
 * them, falling back to Unknow for any other ID. Equality compares only IDs, and ToString shows
 * the localized description.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.MetrologyBase.Temperatures
{
    /// <summary>
    /// 温度开关控制类型
    /// </summary>
    [Serializable]
    public struct TemperatureSwitchControlType
    {
        /// <summary>
        /// 未知类型
        /// </summary>
        private static TemperatureSwitchControlType _Unknow = new TemperatureSwitchControlType(0, "Unknown", LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));

        /// <summary>
        /// 高点开启或高点
        /// </summary>
        private static TemperatureSwitchControlType _High = new TemperatureSwitchControlType(10, "High", LanguageHelper.Instance.GetString("LANG_PROFILE_HIGH_CONTACT_POINT"));


        /// <summary>
        /// 低点开启 或低点
        /// </summary>
        private static TemperatureSwitchControlType _Low = new TemperatureSwitchControlType(20, "Low", LanguageHelper.Instance.GetString("LANG_PROFILE_LOW_CONTACT_POINT"));


        /// <summary>
        /// 高低点开启
        /// </summary>
        private static TemperatureSwitchControlType _HighAndLow = new TemperatureSwitchControlType(30, "High And Low", LanguageHelper.Instance.GetString("LANG_PROFILE_HIGHANDLOW_CONTACT_POINT"));

        /// <summary>
        /// Unknow is excluded, so it never appears in selection lists; each call returns a new
        /// list.
        /// </summary>
        public static List<TemperatureSwitchControlType> GetData()
        {
            return new List<TemperatureSwitchControlType>() { High, Low, HighAndLow };
        }

        int _ID;
        string _TypeName;
        string _Desc;

        private TemperatureSwitchControlType(int id, string typeName, string desc)
        {
            _ID = id;
            _TypeName = typeName;
            _Desc = desc;
        }

        /// <summary>
        /// 编号
        /// </summary>
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        /// <summary>
        /// 类型名称
        /// </summary>
        public string TypeName
        {
            get { return _TypeName; }
            set { _TypeName = value; }
        }

        /// <summary>
        /// 类型描述
        /// </summary>
        public string Description
        {
            get
            {
                // A null description, as in default(TemperatureSwitchControlType), falls back to
                // Unknow's description, which is then stored in this instance.
                if (_Desc == null) _Desc = _Unknow.Description;
                return _Desc;
            }
            set { _Desc = value; }
        }

        /// <summary>
        /// 未知类型
        /// </summary>
        public static TemperatureSwitchControlType Unknow
        {
            get { return _Unknow; }
        }

        /// <summary>
        /// 高点开启或高点
        /// </summary>
        public static TemperatureSwitchControlType High
        {
            get { return _High; }
        }

        /// <summary>
        /// 低点开启 或低点
        /// </summary>
        public static TemperatureSwitchControlType Low
        {
            get { return _Low; }
        }

        /// <summary>
        /// 高低点开启
        /// </summary>
        public static TemperatureSwitchControlType HighAndLow
        {
            get { return _HighAndLow; }
        }

        public override string ToString()
        {
            // Shows the localized description, not TypeName.
            return Description;
        }

        public static bool operator ==(TemperatureSwitchControlType p1, TemperatureSwitchControlType p2)
        {
            // Only IDs are compared; names and descriptions are ignored.
            return p1.ID == p2.ID;
        }
        public static bool operator !=(TemperatureSwitchControlType p1, TemperatureSwitchControlType p2)
        {
            return p1.ID != p2.ID;
        }

        /// <summary>
        /// 解析类型
        /// </summary>
        public static TemperatureSwitchControlType Parse(int id)
        {
            // For example Parse(20) returns Low, while Parse(0) or Parse(99) returns Unknow
            // because neither ID is in GetData.
            var data = GetData();
            foreach (var item in data)
            {
                if (item.ID == id)
                    return item;
            }

            return Unknow;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // A null or non-matching argument makes the unboxing cast throw, and the catch reports
            // that as not equal.
            try
            {
                TemperatureSwitchControlType p2 = (TemperatureSwitchControlType)obj;
                return this == p2;
            }
            catch
            {
                return false;
            }
        }
    }
}
