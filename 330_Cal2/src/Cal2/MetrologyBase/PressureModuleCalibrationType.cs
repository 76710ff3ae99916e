/*
 * Provides the fixed calibration types of a multifunction pressure module as struct values built
 * once by the static constructor: unknown with ID 0, single point with ID 1 and multi point with
 * ID 2. The choice list leaves the unknown value out, ToString shows the localized description,
 * and the operators treat two values as the same when their IDs match. A value left at its default
 * has ID 0 and a null description, which reads back as the unknown text.
 */
using System.Collections.Generic;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.MetrologyBase
{
    /// <summary>
    /// 多功能压力模块标定类型
    /// </summary>
    public struct PressureModuleCalibrationType
    {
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

            // The ID is settable, so changing it on a copy changes what that copy equals under ==.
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
                // On first read, a null description is replaced by the unknown value's text and
                // kept in this copy.
                if (_Description == null)
                    _Description = Unknow.Description;
                return _Description;
            }

            set
            {
                _Description = value;
            }
        }

        private static PressureModuleCalibrationType _Unknow;
        /// <summary>
        /// 未知
        /// </summary>
        public static PressureModuleCalibrationType Unknow
        {
            get
            {
                return _Unknow;
            }
        }

        private static PressureModuleCalibrationType _SinglePoint;
        public static PressureModuleCalibrationType SinglePoint
        {
            get
            {
                return _SinglePoint;
            }
        }
        
        private static PressureModuleCalibrationType _MultiPoint;
        public static PressureModuleCalibrationType MultiPoint
        {
            get
            {
                return _MultiPoint;
            }
        }

        static PressureModuleCalibrationType()
        {
            // Localized text is looked up once, when the type is first used, so a later language
            // switch does not change these descriptions. The multi-point entry is named TwoPoint.
            _Unknow = new PressureModuleCalibrationType(0, "_Unknow", LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));
            _SinglePoint = new PressureModuleCalibrationType(1, "SinglePoint", LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONTYPE_SINGLEPOINT"));
			_MultiPoint = new PressureModuleCalibrationType(2, "TwoPoint", LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONTYPE_MULTIPOINT"));
        }

        private PressureModuleCalibrationType(int id, string typeName, string desc)
        {
            _ID = id;
            _TypeName = typeName;
            _Description = desc;
        }

        /// <summary>
        /// Returns a new list each time, with single point first and multi point second; Unknow is
        /// not included.
        /// </summary>
        public static List<PressureModuleCalibrationType> GetPressureModuleCalibrationTypeItems()
        {
            return new List<PressureModuleCalibrationType>() 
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
        /// Compares IDs only; the type name and description play no part.
        /// </summary>
        public static bool operator ==(PressureModuleCalibrationType t1, PressureModuleCalibrationType t2)
        {
            if (t1 != null && t2 != null)
                return t1.ID == t2.ID;
            else if (t1 == null && t2 == null)
                return true;
            else
                return false;
        }

        public static bool operator !=(PressureModuleCalibrationType t1, PressureModuleCalibrationType t2)
        {
            if (t1 != null && t2 != null)
                return !(t1.ID == t2.ID);
            else if (t1 == null && t2 == null)
                return false;
            else
                return true;
        }
        /// <summary>
        /// Keeps the value-type default, which compares all three fields rather than the ID alone.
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
