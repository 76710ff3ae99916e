/*
 * Defines switch calibration signal types as struct values: Unknow with TypeID 0, E with 10 and T
 * with 20. Each has a short code and a localized description read from LanguageHelper when the
 * type is first used. GetAllSwitchCalType offers E and T only, and equality and inequality compare
 * TypeID alone.
 */
namespace Cal2.MetrologyBase
{
    using System;
    using System.Collections.Generic;
    using Cal2.Wpf.ModuleBase.Localization;

    /// <summary>
    /// 标准信号类型
    /// </summary>
    [Serializable]
    public struct Pro_SwitchCalType
    {
        /// <summary>
        /// 未知的
        /// </summary>
        private static readonly Pro_SwitchCalType _Unknow = new Pro_SwitchCalType(0, "Unknow", LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));
        /// <summary>
        /// 电量信号－电压信号或电流信号。
        /// </summary>
        private static Pro_SwitchCalType _E = new Pro_SwitchCalType(10, "E", LanguageHelper.Instance.GetString("LANG_DOMAIN_SIGNALTYPE_ELECTRICSIGNAL_VALUE"));
        /// <summary>
        /// 热电偶冷端补偿温度信号。
        /// </summary>
        private static Pro_SwitchCalType _T = new Pro_SwitchCalType(20, "T", LanguageHelper.Instance.GetString("LANG_DOMAIN_SIGNALTYPE_TEMPERATURE_VALUE"));
        
        /// <summary>
        /// The default struct value has TypeID 0 and null text, so it compares equal to Unknow.
        /// </summary>
        private int _TypeID;
        private string _Value;
        private string _Desc;
        
        public int TypeID
        {
            get { return _TypeID; }
            set { _TypeID = value; }
        }

        public string Value
        {
            get { return _Value; }
            set { _Value = value; }
        }

        public string Desc
        {
            get { return _Desc; }
            set { _Desc = value; }
        }

        /// <summary>
        /// The constructor is private, so outside code gets values only from the three static
        /// properties or default, though the public setters can still change a copy.
        /// </summary>
        private Pro_SwitchCalType(int typeid, string value, string desc)
        {
            this._TypeID = typeid;
            this._Value = value;
            this._Desc = desc;
        }

        public static Pro_SwitchCalType Unknow
        {
            get { return _Unknow; }
        }

        public static Pro_SwitchCalType E
        {
            get { return _E; }
        }

        public static Pro_SwitchCalType T
        {
            get { return _T; }
        }

        public static List<Pro_SwitchCalType> GetAllSwitchCalType()
        {
            // Builds a new list on each call and leaves Unknow out.
            List<Pro_SwitchCalType> lst = new List<Pro_SwitchCalType>() { E, T };
            return lst;
        }

        /// <summary>
        /// Value and Desc play no part: a copy with TypeID 10 and a changed Desc still equals E.
        /// </summary>
        public static bool operator ==(Pro_SwitchCalType r1, Pro_SwitchCalType r2)
        {
            if ((object)r1 != null && (object)r2 != null)
            {
                return r1.TypeID == r2.TypeID;
            }
            else if ((object)r1 == null && (object)r2 == null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool operator !=(Pro_SwitchCalType r1, Pro_SwitchCalType r2)
        {
            if ((object)r1 != null && (object)r2 != null)
            {
                return !(r1.TypeID == r2.TypeID);
            }
            else if ((object)r1 == null && (object)r2 == null)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public override bool Equals(object obj)
        {
            // Null or any other type fails the is check and yields false; a boxed
            // Pro_SwitchCalType is unboxed and compared by TypeID.
            if (obj is Pro_SwitchCalType)
            {
                Pro_SwitchCalType r = (Pro_SwitchCalType)obj;
                return r == this;
            }
            else
                return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
