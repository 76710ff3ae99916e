/*
 * Defines a fixed set of ATMCalibrationType values, created once in the static constructor with
 * localized display text: unknown (ID 0), single point (ID 1) and multi point (ID 2). Callers take
 * a value from the static properties or the choice list, show it through ToString, and compare
 * values with == and !=, which go by ID. A value left at its default has ID 0 and no description,
 * so its Description reads back as the unknown text.
 */
using System.Collections.Generic;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.MetrologyBase
{
    /// <summary>
    /// 多功能压力模块标定类型
    /// </summary>
    public struct ATMCalibrationType
    {
        /// <summary>
        /// The equality operators compare only this ID.
        /// </summary>
        private int _ID;
        /// <summary>
        /// ID
        /// </summary>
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

        private string _TypeName;
        /// <summary>
        /// 类型名称
        /// </summary>
        public string TypeName
        {
            get
            {
                return _TypeName;
            }

            set
            {
                _TypeName = value;
            }
        }

        private string _Description;
        /// <summary>
        /// 描述/显示名称
        /// </summary>
        public string Description
        {
            get
            {
                // A null description, as in a default-initialized struct, is replaced on first
                // read with the unknown value's text and kept in this copy.
                if (_Description == null)
                    _Description = Unknow.Description;
                return _Description;
            }

            set
            {
                _Description = value;
            }
        }

        private static ATMCalibrationType _Unknow;
        /// <summary>
        /// 未知
        /// </summary>
        public static ATMCalibrationType Unknow
        {
            get
            {
                return _Unknow;
            }
        }

        private static ATMCalibrationType _SinglePoint;
        public static ATMCalibrationType SinglePoint
        {
            get
            {
                return _SinglePoint;
            }
        }
        
        private static ATMCalibrationType _MultiPoint;
        public static ATMCalibrationType MultiPoint
        {
            get
            {
                return _MultiPoint;
            }
        }

        static ATMCalibrationType()
        {
            // The display strings come from LanguageHelper once, when the type is first used, so
            // they keep the language active at that moment. The multi-point value carries the type
            // name TwoPoint.
            _Unknow = new ATMCalibrationType(0, "_Unknow", LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));
            _SinglePoint = new ATMCalibrationType(1, "SinglePoint", LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONTYPE_SINGLEPOINT"));
            _MultiPoint = new ATMCalibrationType(2, "TwoPoint", LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONTYPE_MULTIPOINT"));
        }

        private ATMCalibrationType(int id, string typeName, string desc)
        {
            _ID = id;
            _TypeName = typeName;
            _Description = desc;
        }

        /// <summary>
        /// Builds a new list on each call, holding single point and then multi point. The unknown
        /// value is left out, so it is never offered as a choice.
        /// </summary>
        public static List<ATMCalibrationType> GetATMCalibrationTypeItems()
        {
            return new List<ATMCalibrationType>() 
            { 
                _SinglePoint, _MultiPoint 
            };
        }
        public override string ToString()
        {
            return Description;
        }
        #region 重写运算符
        /// <summary>
        /// Equality is decided by ID alone, so two values with the same ID but different names or
        /// descriptions compare equal.
        /// </summary>
        public static bool operator ==(ATMCalibrationType t1, ATMCalibrationType t2)
        {
            if (t1 != null && t2 != null)
                return t1.ID == t2.ID;
            else if (t1 == null && t2 == null)
                return true;
            else
                return false;
        }

        public static bool operator !=(ATMCalibrationType t1, ATMCalibrationType t2)
        {
            if (t1 != null && t2 != null)
                return !(t1.ID == t2.ID);
            else if (t1 == null && t2 == null)
                return false;
            else
                return true;
        }
        /// <summary>
        /// Unlike the operators, this keeps the value-type default, which compares every field: ID,
        /// type name and description.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        #endregion
    }
}
