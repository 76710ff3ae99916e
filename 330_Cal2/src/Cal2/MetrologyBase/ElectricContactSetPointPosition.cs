/*
 * Models an electric contact set-point layout as a closed set of named values. A static
 * constructor builds one Unknow entry and four layouts, each with a numeric ID, a text value and a
 * localized description that is read once, when the type is first used. Callers get these values
 * from the static properties, list them with GetData, or map stored text or IDs back to them with
 * the two Parse overloads. Equality everywhere rests on the ID alone.
 */
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Text;

namespace Cal2.MetrologyBase
{
    [Serializable]
    public struct ElectricContactSetPointPosition
    {
        /// <summary>
        /// ID 0 marks Unknow and the four layouts use 10, 20, 30 and 40. A default-constructed
        /// value also has ID 0, so it compares equal to Unknow.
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
            // A default value has no text, so the getter copies Unknow's value into the copy it
            // runs on. A default therefore reads as Unknow even though the static constructor
            // never built it.
            get { if (_Type == null) _Type = Unknow.Value; return _Type; }
            set { _Type = value; }
        }

        string _Desc;
        /// <summary>
        /// 描述
        /// </summary>
        public string Description
        {
            // Same fallback as Value: a missing description is taken from Unknow.
            get { if (_Desc == null) _Desc = Unknow.Description; return _Desc; }
            set { _Desc = value; }
        }

        private static readonly ElectricContactSetPointPosition _Unknow;
        private static ElectricContactSetPointPosition _Point_25_50_50_75;
        private static ElectricContactSetPointPosition _Point_25_50_75;
        private static ElectricContactSetPointPosition _Point_25_50;
        private static ElectricContactSetPointPosition _Point_50_75;

        static ElectricContactSetPointPosition()
        {
            // Unknow is built first because the Value and Description fallbacks read it. Each
            // localized description is captured here once and is not looked up again.
            _Unknow = new ElectricContactSetPointPosition(0, "Unknow", LanguageHelper.Instance.GetString("LANG_DOMAIN_ElectricContactSetPointPosition_NONE"));
            _Point_25_50_50_75 = new ElectricContactSetPointPosition(10, "25%,50%,50%,75%", LanguageHelper.Instance.GetString("LANG_DOMAIN_ELECTRICCONTACTSETPOINTPOSITION_25_50_50_75"));
            _Point_25_50_75 = new ElectricContactSetPointPosition(20, "25%,50%,75%", LanguageHelper.Instance.GetString("LANG_DOMAIN_ELECTRICCONTACTSETPOINTPOSITION_25_50_75"));
            _Point_25_50 = new ElectricContactSetPointPosition(30, "50%,75%", LanguageHelper.Instance.GetString("LANG_DOMAIN_ELECTRICCONTACTSETPOINTPOSITION_25_50"));
            _Point_50_75 = new ElectricContactSetPointPosition(40, "25%,50%", LanguageHelper.Instance.GetString("LANG_DOMAIN_ELECTRICCONTACTSETPOINTPOSITION_50_75"));
        }

        /// <summary>
        /// The constructor is private, so the only fully filled instances are the five made in the
        /// static constructor. Other code gets defaults, copies, or values rebuilt through the
        /// public setters.
        /// </summary>
        private ElectricContactSetPointPosition(int typeID, string type,string desc)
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
            // Equals compares IDs only, so any value with ID 0, including a default one, counts as
            // unknown.
            return Equals(Unknow);
        }
        #endregion

        /// <summary>
        /// 获取所有设定点位置
        /// </summary>
        /// <returns></returns>
        public static List<ElectricContactSetPointPosition> GetData()
        {
            // Builds a fresh list on each call, in ID order 10, 20, 30, 40, and leaves Unknow out.
            List<ElectricContactSetPointPosition> items=new List<ElectricContactSetPointPosition>();

            items.Add(Point_25_50_50_75);
            items.Add(Point_25_50_75);
            items.Add(Point_25_50);
            items.Add(Point_50_75);

            return items;
        }

        #region 不变量
        /// <summary>
        /// 未知
        /// </summary>
        public static ElectricContactSetPointPosition Unknow
        {
            get { return _Unknow; }
        }


        public static ElectricContactSetPointPosition Point_25_50_50_75
        {
            get { return _Point_25_50_50_75; }
        }


        public static ElectricContactSetPointPosition Point_25_50_75
        {
            get { return _Point_25_50_75; }
        }
        
        public static ElectricContactSetPointPosition Point_25_50
        {
            get { return _Point_25_50; }
        }
        
        public static ElectricContactSetPointPosition Point_50_75
        {
            get { return _Point_50_75; }
        }
        #endregion


        /// <summary>
        /// Returns the localized description, so the shown text is whatever LanguageHelper returned
        /// when the static constructor ran.
        /// </summary>
        public override string ToString()
        {
            return Description;
        }

        /// <summary>
        /// Two values are equal when their IDs match; Value and Description are not compared. A
        /// value with ID 20 and altered text still equals Point_25_50_75.
        /// </summary>
        public static bool operator ==(ElectricContactSetPointPosition r1, ElectricContactSetPointPosition r2)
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

        public static bool operator !=(ElectricContactSetPointPosition r1, ElectricContactSetPointPosition r2)
        {
            if (r1 != null && r2 != null)
                return r1.TypeID != r2.TypeID;
            else if (r1 == null && r2 == null)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Only a boxed value of this same struct can be equal; any other object, including an int
        /// ID, gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is ElectricContactSetPointPosition)
            {
                ElectricContactSetPointPosition o = (ElectricContactSetPointPosition)obj;
                return o == this;
            }
            else
                return false;
        }
        /// <summary>
        /// Matches either the code text or the localized description, ignoring case, so both stored
        /// codes and displayed names parse. value must not be null, because ToUpper is called on
        /// it.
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
        /// Tries the four layouts in ID order and returns the first whose Value or Description
        /// matches, ignoring case. Null, empty or unmatched text gives Unknow. Example:
        /// "25%,50%,75%" matches Point_25_50_75.
        /// </summary>
        public static ElectricContactSetPointPosition Parse(string value)
        {
            if (string.IsNullOrEmpty(value))
                return Unknow;
            else if (Point_25_50_50_75.IsEquals(value.ToUpper()))
                return Point_25_50_50_75;
            else if (Point_25_50_75.IsEquals(value.ToUpper()))
                return Point_25_50_75;
            else if (Point_25_50.IsEquals(value.ToUpper()))
                return Point_25_50;
            else if (Point_50_75.IsEquals(value.ToUpper()))
                return Point_50_75;
            else
                return Unknow;
        }

        /// <summary>
        /// Maps a stored ID back to its instance; 0 and any ID other than 10, 20, 30 or 40 give
        /// Unknow.
        /// </summary>
        public static ElectricContactSetPointPosition Parse(int value)
        {
            if (Point_25_50_50_75.IsEquals(value))
                return Point_25_50_50_75;
            else if (Point_25_50_75.IsEquals(value))
                return Point_25_50_75;
            else if (Point_25_50.IsEquals(value))
                return Point_25_50;
            else if (Point_50_75.IsEquals(value))
                return Point_50_75;
            else
                return Unknow;
        }
    }
}
