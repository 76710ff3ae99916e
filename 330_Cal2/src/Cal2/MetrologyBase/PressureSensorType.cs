/*
 * Lists the kinds of pressure a sensor can measure as a closed set: gauge, absolute, differential
 * and compound, plus Unknow. A static constructor builds each kind with an int ID, a short code
 * and a description read once through LanguageHelper, and the static properties hand out those
 * values. Parse turns a stored code, description or ID back into one of them. Equality compares
 * IDs only, so a default value equals Unknow.
 */
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Text;

namespace Cal2.MetrologyBase
{
    [Serializable]
    public struct PressureSensorType
    {
        /// <summary>
        /// IDs are Unknow 0, G 10, A 20, D 30 and CP 40; Parse(int) matches these numbers.
        /// </summary>
        int _TypeID;
        /// <summary>
        /// 类型编号
        /// </summary>
        public int TypeID
        {
           get{return _TypeID;}
           set{ _TypeID=value;} 
        }

        string _Type;
        /// <summary>
        /// 类型值
        /// </summary>
        public string Value
        {
            // A default value carries no code, so Unknow's code is filled in on the first read.
            get { if (_Type == null) _Type = Unknow.Value; return _Type; }
            set { _Type = value; }
        }

        string _Desc;
        /// <summary>
        /// 描述
        /// </summary>
        public string Description
        {
            // Same fallback for the description.
            get { if (_Desc == null) _Desc = Unknow.Description; return _Desc; }
            set { _Desc = value; }
        }

        private static readonly PressureSensorType _Unknow;
        private static PressureSensorType _G;
        private static PressureSensorType _A;
        private static PressureSensorType _D;
        private static PressureSensorType _CP;

        static PressureSensorType()
        {
            // Unknow must be built first because the fallback getters read it.
            _Unknow = new PressureSensorType(0, "Unknow", LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));
            _G = new PressureSensorType(10, "G", LanguageHelper.Instance.GetString("LANG_DOMAIN_PRESSURESENSORTYPE_GAUGE"));
            _A = new PressureSensorType(20, "A", LanguageHelper.Instance.GetString("LANG_DOMAIN_PRESSURESENSORTYPE_ABSOLUTE"));
            _D = new PressureSensorType(30, "D", LanguageHelper.Instance.GetString("LANG_DOMAIN_PRESSURESENSORTYPE_DIFFERENTIAL"));
            _CP = new PressureSensorType(40, "CP", LanguageHelper.Instance.GetString("LANG_DOMAIN_PRESSURESENSORTYPE_COMPOUND"));
        }

        private PressureSensorType(int typeID, string type,string desc)
        {
            _TypeID = typeID;
            _Type = type;
            _Desc = desc;
        }


        #region 是否未知

        /// <summary>
        /// 检查是否为未知类型
        /// </summary>
        public bool IsUnknown()
        {
            return Equals(Unknow);
        }
        #endregion

        /// <summary>
        /// 获取所有压力类型
        /// </summary>
        /// <returns></returns>
        public static List<PressureSensorType> GetAllSensorTypes()
        {
            // Returns G, A and D in a new list. CP and Unknow are left out, although Parse can
            // still return CP.
            List<PressureSensorType> items=new List<PressureSensorType>();

            items.Add(G);
            items.Add(A);
            items.Add(D);

            return items;
        }

        #region 不变量
        /// <summary>
        /// 未知
        /// </summary>
        public static PressureSensorType Unknow
        {
            get { return _Unknow; }
        }

        /// <summary>
        /// 获取表压
        /// </summary>
        public static PressureSensorType G
        {
            get { return _G; }
        }


        /// <summary>
        /// 获取绝压
        /// </summary>
        public static PressureSensorType A
        {
            get { return _A; }
        }


        /// <summary>
        /// 获取差压
        /// </summary>
        public static PressureSensorType D
        {
            get { return _D; }
        }

        /// <summary>
        /// 获取复合压力
        /// </summary>
        public static PressureSensorType CP
        {
            get { return _CP; }
        }
        #endregion


        public override string ToString()
        {
            return Description;
        }

        /// <summary>
        /// Matches on ID alone; the code and description are ignored.
        /// </summary>
        public static bool operator ==(PressureSensorType r1, PressureSensorType r2)
        {
            if (r1 != null && r2 != null)
            {
                return r1.TypeID == r2.TypeID;
            }
            else if (r1 == null && r2 == null)
                return true;
            else
                return false;
        }

        public static bool operator !=(PressureSensorType r1, PressureSensorType r2)
        {
            if (r1 != null && r2 != null)
                return r1.TypeID != r2.TypeID;
            else if (r1 == null && r2 == null)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Only another boxed PressureSensorType can be equal; any other object gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is PressureSensorType)
            {
                PressureSensorType o = (PressureSensorType)obj;
                return o == this;
            }
            else
                return false;
        }
        /// <summary>
        /// Ignores case on both sides, so "g" and "G" both match G. value must not be null.
        /// </summary>
        public bool IsEquals(string value)
        {
            var str = value.ToUpper();
            return str == Value.ToUpper() || str == Description.ToUpper();
        }

        public bool IsEquals(int value)
        {
            return value == TypeID;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Checks G, A, D and CP in that order against the code or description. For example, "cp"
        /// gives CP, while null, empty or unknown text gives Unknow.
        /// </summary>
        public static PressureSensorType Parse(string value)
        {
            if (string.IsNullOrEmpty(value))
                return Unknow;
            else if (G.IsEquals(value.ToUpper()))
                return G;
            else if (A.IsEquals(value.ToUpper()))
                return A;
            else if (D.IsEquals(value.ToUpper()))
                return D;
            else if (CP.IsEquals(value.ToUpper()))
                return CP;
            else
                return Unknow;
        }

        /// <summary>
        /// ID 0 and unmatched IDs give Unknow; for example, 30 gives D.
        /// </summary>
        public static PressureSensorType Parse(int value)
        {
            if (G.IsEquals(value))
                return G;
            else if (A.IsEquals(value))
                return A;
            else if (D.IsEquals(value))
                return D;
            else if (CP.IsEquals(value))
                return CP;
            else
                return Unknow;
        }
    }
}
