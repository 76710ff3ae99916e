/*
 * Defines a fixed, serializable set of calibration-point division methods: one-way (ID 10), round
 * trip (ID 20) and symmetric (ID 30). The static constructor builds the three instances once, and
 * the static properties hand out copies of them. Equality compares only ID, so the default value
 * (ID 0) matches none of the three. GetData lists all three and GetDataNew leaves out RoundTrip.
 * Both Parse overloads search GetData and fall back to OneWay when nothing matches. ToString shows
 * the localized text for xKey, or Name when there is none.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.Calibration.CalibrationPoint
{
    /// <summary>
    /// 校准点分度法 结构体
    /// </summary>
    [Serializable]
    public struct CalibrationPointDivisionMethod
    {
        /// <summary>
        /// 只向上检定(默认)
        /// </summary>
        private static readonly CalibrationPointDivisionMethod _OneWay;

        /// <summary>
        /// 往复检定
        /// </summary>
        private static CalibrationPointDivisionMethod _RoundTrip;

        /// <summary>
        /// 校准程序对称点位设置
        /// </summary>
        private static CalibrationPointDivisionMethod _Symmetric;

        /// <summary>
        /// Only ID counts for ==, != and Equals; Name and xKey are not compared.
        /// </summary>
        private int _ID;
        private string _xKey;
        private string _Name;

        /// <summary>
        /// Initializes the <see cref="CalibrationPointDivisionMethod"/> class.
        /// </summary>
        static CalibrationPointDivisionMethod()
        {
            _OneWay = new CalibrationPointDivisionMethod(10, "OneWay", "LANG_POINTDIVISIONMETHOD_ONEWAY");

            // This Name contains a space, so Parse(string) only matches "Round Trip" exactly.
            _RoundTrip = new CalibrationPointDivisionMethod(20, "Round Trip", "LANG_POINTDIVISIONMETHOD_ROUNDTRIP");

            _Symmetric = new CalibrationPointDivisionMethod(30, "Symmetric", "LANG_POINTDIVISIONMETHOD_SYMMETRIC");
        }

        /// <summary>
        /// Private, so outside code gets non-default values only from the three static properties
        /// or by setting ID, Name and xKey on a copy.
        /// </summary>
        private CalibrationPointDivisionMethod(int id, string name, string key)
        {
            _ID = id;
            _Name = name;
            _xKey = key;
        }

        /// <summary>
        /// 初始化<see cref="List&lt;&gt;"/>实例. 默认
        /// </summary>
        /// <returns>List&lt;CalibrationPointDivisionMethod&gt;.</returns>
        public static List<CalibrationPointDivisionMethod> GetData()
        {
            // A new list is built on each call, so callers can change it without touching the
            // shared instances.
            List<CalibrationPointDivisionMethod> temp = new List<CalibrationPointDivisionMethod>()
                {
                    OneWay,
                    RoundTrip,
                    Symmetric
                };

            return temp;
        }

        /// <summary>
        /// Gets the data new.[往复>>RoundTrip 对称>>Symmetric]
        /// </summary>
        /// <returns>List&lt;CalibrationPointDivisionMethod&gt;.</returns>
        public static List<CalibrationPointDivisionMethod> GetDataNew()
        {
            // RoundTrip is left out of this list only; Parse still searches GetData, so Parse(20)
            // returns RoundTrip.
            List<CalibrationPointDivisionMethod> temp = new List<CalibrationPointDivisionMethod>()
                {
                    OneWay,
                    Symmetric
                };

            return temp;
        }

        /// <summary>
        /// The getter returns a copy of the struct, so setting ID or Name on the result does not
        /// change the shared instance.
        /// </summary>
        public static CalibrationPointDivisionMethod OneWay
        {
            get { return _OneWay; }
        }

        public static CalibrationPointDivisionMethod RoundTrip
        {
            get { return _RoundTrip; }
        }

        public static CalibrationPointDivisionMethod Symmetric
        {
            get { return _Symmetric; }
        }

        /// <summary>
        /// No method chosen: the default value, ID 0, which equals none of the three methods.
        /// </summary>
        public static CalibrationPointDivisionMethod Empty
        {
            get { return default(CalibrationPointDivisionMethod); }
        }

        public int ID
        {
            get
            {
                return _ID;
            }

            set
            {
                _ID = value;
            }
        }

        public string xKey
        {
            get
            {
                return _xKey;
            }

            set
            {
                _xKey = value;
            }
        }

        public string Name
        {
            get
            {
                return _Name;
            }

            set
            {
                _Name = value;
            }
        }

        public override string ToString()
        {
            string temp = LanguageHelper.Instance.GetString(xKey);

            // If the lookup yields null or empty text, the plain Name is shown instead.
            if (string.IsNullOrEmpty(temp))
                return Name;
            else
                return temp;
        }

        /// <summary>
        /// Two values with the same ID are equal even when their Name or xKey differ.
        /// </summary>
        public static bool operator ==(CalibrationPointDivisionMethod r1, CalibrationPointDivisionMethod r2)
        {
            return r1.ID == r2.ID;
        }

        public static bool operator !=(CalibrationPointDivisionMethod r1, CalibrationPointDivisionMethod r2)
        {
            return r1.ID != r2.ID;
        }

        public override bool Equals(object obj)
        {
            if (obj is CalibrationPointDivisionMethod)
            {
                return ((CalibrationPointDivisionMethod)obj).ID == this.ID;
            }
            else
                return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// 转换参数ID为实例
        /// </summary>
        /// <param name="id">编号</param>
        /// <returns>CalibrationPointDivisionMethod.</returns>
        public static CalibrationPointDivisionMethod Parse(int id)
        {
            // The filter is deferred and only runs when ToArray is called below.
            var q = GetData().Where(c => c.ID == id);

            if (q == null)
                return OneWay;

            var temp = q.ToArray();

            // An ID with no match, such as 0 from Empty or 99, gives OneWay, not Empty.
            if (temp.Length == 0)
                return OneWay;
            else
                return temp[0];
        }

        /// <summary>
        /// 转换参数name为实例
        /// </summary>
        /// <param name="name">编号</param>
        /// <returns>CalibrationPointDivisionMethod.</returns>
        public static CalibrationPointDivisionMethod Parse(string name)
        {
            // Matching is exact and case-sensitive: "Symmetric" gives Symmetric, but "symmetric"
            // or "RoundTrip" gives OneWay.
            var q = GetData().Where(c => c.Name == name);

            if (q == null)
                return OneWay;

            var temp = q.ToArray();

            if (temp.Length == 0)
                return OneWay;
            else
                return temp[0];
        }
    }
}
