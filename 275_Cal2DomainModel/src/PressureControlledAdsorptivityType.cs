/*
 * Enum-like value type for pressure adsorption grades. Each grade carries an ID, a localized
 * description and the λ and Kp parameters. There are five static instances (Unknow, A, B, C, D),
 * but the list method, and therefore Parse, covers only A, B and C. Any other ID, including those
 * of Unknow and D, parses to Unknow. Equality and hashing use the ID only, so two grades with the
 * same parameters but different IDs stay distinct.
 */
using System;
using System.Collections.Generic;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel
{
    /// <summary>
    /// 受压吸附等级
    /// </summary>
    [Serializable]
    public struct PressureControlledAdsorptivityType
    {
        /// <summary>
        /// 序号ID
        /// </summary>
        private int _ID;

        /// <summary>
        /// 类型名称
        /// </summary>
        private string _TypeName;

        /// <summary>
        /// 描述
        /// </summary>
        private string _Desc;

        /// <summary>
        /// dp计算误差公式中的参数λ
        /// </summary>
        private double _Param_Lambda;

        /// <summary>
        /// dp计算误差公式中的参数Kp
        /// </summary>
        private double _Param_Kp;

        /// <summary>
        /// Unknow carries NaN for both parameters, so any arithmetic done with them produces NaN
        /// rather than a plausible number.
        /// </summary>
        private static PressureControlledAdsorptivityType _Unknow = new PressureControlledAdsorptivityType(0, "Unknown", LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"), double.NaN, double.NaN);
        /// <summary>
        /// IDs step by 100 (A = 100, B = 200, C = 300); Parse and the equality operators match on
        /// these IDs, not on the letters.
        /// </summary>
        private static PressureControlledAdsorptivityType _A = new PressureControlledAdsorptivityType(100, "A", LanguageHelper.Instance.GetString("LANG_DOMAIN_PRESSURECONTROLLEDADSORPTIVITYTYPE_HIGH"), 0.0025, 0.951234);
        private static PressureControlledAdsorptivityType _B = new PressureControlledAdsorptivityType(200, "B", LanguageHelper.Instance.GetString("LANG_DOMAIN_PRESSURECONTROLLEDADSORPTIVITYTYPE_MIDDLE"), 0.010000, 0.904875);
        private static PressureControlledAdsorptivityType _C = new PressureControlledAdsorptivityType(300, "C", LanguageHelper.Instance.GetString("LANG_DOMAIN_PRESSURECONTROLLEDADSORPTIVITYTYPE_LOW"), 0.025000, 0.853893);
        /// <summary>
        /// D reuses C's λ and Kp but has ID 400, so D != C. Because D is absent from the item list,
        /// Parse(400) yields Unknow, not D.
        /// </summary>
        private static PressureControlledAdsorptivityType _D = new PressureControlledAdsorptivityType(400, "D", LanguageHelper.Instance.GetString(""), 0.025000, 0.853893);

        /// <summary>
        /// 获取压力受控吸附等级值集
        /// </summary>
        public static List<PressureControlledAdsorptivityType> GetPressureControlledAdsorptivityTypetems()
        {
            // Returns a fresh list on each call holding copies of A, B and C; changing an element
            // leaves the static values untouched.
            List<PressureControlledAdsorptivityType> _items = new List<PressureControlledAdsorptivityType>();
            _items.Add(A);
            _items.Add(B);
            _items.Add(C);
            return _items;
        }

        /// <summary>
        /// Private, so outside code gets instances through the statics, Parse or default. A default
        /// value has ID 0 and parameters of 0, not NaN, yet it compares equal to Unknow because
        /// only IDs are compared.
        /// </summary>
        private PressureControlledAdsorptivityType(int id, string typeName, string desc, double param_Lambda, double param_Kp)
        {
            this._ID = id;
            this._TypeName = typeName;
            this._Desc = desc;
            this._Param_Lambda = param_Lambda;
            this._Param_Kp = param_Kp;
        }

        /// <summary>
        /// 序号ID
        /// </summary>
        public int ID
        {
            get { return _ID; }
            // ID can be set on a copy. Doing so changes which grade that copy equals and its hash,
            // so it must not change while the value is used as a key.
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
        /// 描述
        /// </summary>
        public string Description
        {
            // A default instance has a null _Desc and takes Unknow's localized description on its
            // first read.
            get { if (_Desc == null) _Desc = _Unknow.Description; return _Desc; }
            set { _Desc = value; }
        }

        /// <summary>
        /// dp计算误差公式中的参数λ
        /// </summary>
        public double Param_Lambda
        {
            get { return _Param_Lambda; }
            set { _Param_Lambda = value; }
        }

        /// <summary>
        /// dp计算误差公式中的参数Kp
        /// </summary>
        public double Param_Kp
        {
            get { return _Param_Kp; }
            set { _Param_Kp = value; }
        }

        /// <summary>
        /// 未定义
        /// </summary>
        public static PressureControlledAdsorptivityType Unknow
        {
            get { return _Unknow; }
        }

        /// <summary>
        /// 等级1，λ:0.0025,Kp:0.951234
        /// </summary>
        public static PressureControlledAdsorptivityType A
        {
            get { return _A; }
        }

        /// <summary>
        /// 等级2，λ:0.01,Kp:0.904875
        /// </summary>
        public static PressureControlledAdsorptivityType B
        {
            get { return _B; }
        }

        /// <summary>
        /// 等级3，λ:0.025,Kp:0.853893
        /// </summary>
        public static PressureControlledAdsorptivityType C
        {
            get { return _C; }
        }

        /// <summary>
        /// 等级4，λ:0.025,Kp:0.853893
        /// </summary>
        public static PressureControlledAdsorptivityType D
        {
            get { return _D; }
        }

        public override string ToString()
        {
            return this.Description;
        }

        /// <summary>
        /// 比较两个等级值是否相等
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Delegates to the == operator, so equality means an equal ID.
            return (obj is PressureControlledAdsorptivityType ? this == (PressureControlledAdsorptivityType)obj : false);
        }

        public override int GetHashCode()
        {
            // Hashes the ID, which matches the ID-based equality.
            return ID.GetHashCode();
        }

        public static bool operator ==(PressureControlledAdsorptivityType p1, PressureControlledAdsorptivityType p2)
        {
            if ((object)p1 != null && (object)p2 != null)
            {
                // For two struct values this branch decides the result by ID; for example A == B
                // is false because 100 differs from 200.
                return (p1.ID == p2.ID);
            }
            else if ((object)p1 == null && (object)p2 == null)
            {
                return true;
            }
            return false;
        }

        public static bool operator !=(PressureControlledAdsorptivityType p1, PressureControlledAdsorptivityType p2)
        {
            if ((object)p1 != null && (object)p2 != null)
            {
                return (p1.ID != p2.ID);
            }
            else if ((object)p1 == null && (object)p2 == null)
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// 根据ID类型生成对应检定值实例
        /// </summary>
        public static PressureControlledAdsorptivityType Parse(int id)
        {
            // Searches only A, B and C: Parse(200) returns B, while Parse(0) and Parse(400) both
            // return Unknow.
            List<PressureControlledAdsorptivityType> _items = PressureControlledAdsorptivityType.GetPressureControlledAdsorptivityTypetems();
            foreach (var item in _items)
            {
                if (item.ID == id) return item;
            }

            return PressureControlledAdsorptivityType.Unknow;
        }

    }
}
