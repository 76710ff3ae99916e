/*
 * Lists the ways a calibration can be carried out, as struct values with an integer ID, an
 * internal type name and a localized description fetched from LanguageHelper when the type is
 * first used. GetCalibrationWayItems returns the two selectable ways, and Unknow stands for
 * anything else. The == and != operators compare values by ID.
 */
using System;
using  Cal2.Wpf.ModuleBase.Localization;
using System.Collections.Generic;

namespace Cal2.MetrologyBase
{
    /// <summary>
    /// 校准方式
    /// </summary>
    public struct CalibrationWay
    {
        #region 属性

        private int _ID;
        /// <summary>
        /// ID
        /// </summary>
        public int ID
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

        private string _Description;
        /// <summary>
        /// 描述
        /// </summary>
        public string Description
        {
            get
            {
                // An unset description, as in default(CalibrationWay), is replaced by the unknown
                // text and kept in the field.
                if (_Description == null) _Description = Unknow.Description;
                return _Description;
            }
            set
            {
                _Description = value;
            }
        }

        /// <summary>
        /// ID 0 with an internal name; its description is the fallback for values that have none.
        /// </summary>
        private static CalibrationWay _Unknow = new CalibrationWay(0, "_Unknow", LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));
        private static CalibrationWay _PressureCalibration = new CalibrationWay(1, "PressureCalibration", LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONWAY_PRESSURECALIBRATION"));
        private static CalibrationWay _EnterCalibrationData = new CalibrationWay(2, "EnterCalibrationData", LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONWAY_ENTERCALIBRATIONDATA"));

        /// <summary>
        /// 获取校准方式集合
        /// </summary>
        /// <returns>校准方式集合</returns>
        public static List<CalibrationWay> GetCalibrationWayItems()
        {
            // Built fresh on each call and omits Unknow, so only IDs 1 and 2 are offered for
            // selection.
            return new List<CalibrationWay>(){ _PressureCalibration, _EnterCalibrationData };
        }

        /// <summary>
        /// 未知
        /// </summary>
        public static CalibrationWay Unknow { get { return _Unknow; } }
        /// <summary>
        /// 压力校准
        /// </summary>
        public static CalibrationWay PressureCalibration { get { return _PressureCalibration; } }
        /// <summary>
        /// 录入校准数据
        /// </summary>
        public static CalibrationWay EnterCalibrationData { get { return _EnterCalibrationData; } }
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        private CalibrationWay(int id, string typeName, string desc)
        {
            // Only the static instances pass through here, so each shipped value carries all three
            // fields.
            _ID = id;
            _TypeName = typeName;
            _Description = desc;
        }

        #region 自定义操作符重载
        /// <summary>
        /// 转换为字符串显示
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Returns the localized description, or the unknown text when none was set.
            return Description;
        }
        /// <summary>
        /// ==
        /// </summary>
        public static bool operator ==(CalibrationWay t1, CalibrationWay t2)
        {
            if (t1 != null && t2 != null)
            {
                // Only IDs are compared: two values with ID 1 are equal even if their names or
                // descriptions differ.
                return (t1.ID == t2.ID);
            }
            else if (t1 == null && t2 == null)
                return true;
            else
                return false;
        }
        /// <summary>
        /// !=
        /// </summary>
        public static bool operator !=(CalibrationWay t1, CalibrationWay t2)
        {
            if (t1 != null && t2 != null)
                return !(t1.ID == t2.ID);
            else if (t1 == null && t2 == null)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Uses ValueType's default comparison of all fields, not the ID-only rule of == and !=.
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
