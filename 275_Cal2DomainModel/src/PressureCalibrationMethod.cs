/*
 * Enum-like value type listing three pressure calibration methods as shared static instances with
 * fixed IDs 0, 1 and 2 and localized type names. Callers pick a method through the static
 * properties, enumerate all of them with GetAll, or rebuild one from a stored ID with Parse, which
 * falls back to StandardTargeting. Identity rests on ID alone: Equals, the operators and
 * GetHashCode ignore TypeName and Description.
 */
using System;
using System.Collections.Generic;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel
{
    /// <summary>
    /// 0: 标准表定值标定 1：被检表定值（修正标准表值）标定 2：被检表定值（直接读值）标定
    /// </summary>
    [Serializable]
    public struct PressureCalibrationMethod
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
        /// Static fields initialize in textual order, so _StandardTargeting exists before the
        /// others and before any Description fallback reads it; each name is fetched from
        /// LanguageHelper once, during type initialization.
        /// </summary>
        private static PressureCalibrationMethod _StandardTargeting = new PressureCalibrationMethod(0, LanguageHelper.Instance.GetString("LANG_PROFILE_FORWARD_STANDARD_SETPOINT_CALIBRATION"), string.Empty);
        private static PressureCalibrationMethod _DUTTargetingWithFix = new PressureCalibrationMethod(1, LanguageHelper.Instance.GetString("LANG_PROFILE_REVERSE_UUT_SETPOINT_STANDARD_CORRECTED_CALIBRATION"), string.Empty);
        private static PressureCalibrationMethod _DUTTargeting = new PressureCalibrationMethod(2, LanguageHelper.Instance.GetString("LANG_PROFILE_REVERSE_UUT_SETPOINT_STANDARD_DIRECT_READ_CALIBRATION"), string.Empty);

        /// <summary>
        /// 获取定值项
        /// </summary>
        /// <returns></returns>
        public static List<PressureCalibrationMethod> GetAll()
        {
            // Builds a new list on each call, in ID order 0, 2, 1; the items are struct copies, so
            // editing one does not change the statics.
            return new List<PressureCalibrationMethod>()
            {
                _StandardTargeting,
                _DUTTargeting,
                _DUTTargetingWithFix
            };
        }

        /// <summary>
        /// 序号ID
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
        /// 描述
        /// </summary>
        public string Description
        {
            // A value created with default has a null _Desc; the first read fills that copy from
            // StandardTargeting's description.
            get { if (_Desc == null) _Desc = _StandardTargeting.Description; return _Desc; }
            set { _Desc = value; }
        }

        /// <summary>
        /// 0: 标准表定值标定
        /// </summary>
        public static PressureCalibrationMethod StandardTargeting
        {
            get { return _StandardTargeting; }
        }

        /// <summary>
        /// 1：被检表定值（修正标准表值）标定
        /// </summary>
        public static PressureCalibrationMethod DUTTargetingWithFix
        {
            get { return _DUTTargetingWithFix; }
        }

        /// <summary>
        /// 2：被检表定值（直接读值）标定
        /// </summary>
        public static PressureCalibrationMethod DUTTargeting
        {
            get { return _DUTTargeting; }
        }

        /// <summary>
        /// Private, so outside code gets values through the statics, Parse or default;
        /// default(PressureCalibrationMethod) has ID 0 and therefore compares equal to
        /// StandardTargeting.
        /// </summary>
        private PressureCalibrationMethod(int id, string typeName, string desc)
        {
            this._ID = id;
            this._TypeName = typeName;
            this._Desc = desc;
        }

        public override string ToString()
        {
            return this.Description;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is PressureCalibrationMethod))
                return false;

            // Only the ID is compared, so a copy whose TypeName was changed still equals the
            // original.
            return this.ID == ((PressureCalibrationMethod)obj).ID;
        }

        public override int GetHashCode()
        {
            // Hashing the ID keeps GetHashCode consistent with Equals; the value works as a
            // dictionary key only while its ID is not changed.
            return this.ID.GetHashCode();
        }

        public static bool operator ==(PressureCalibrationMethod r1, PressureCalibrationMethod r2)
        {
            if ((object)r1 != null && (object)r2 != null)
            {
                return (r1.ID == r2.ID);
            }
            else if ((object)r1 == null && (object)r2 == null) return true;
            return false;
        }

        public static bool operator !=(PressureCalibrationMethod r1, PressureCalibrationMethod r2)
        {
            if ((object)r1 != null && (object)r2 != null) return (r1.ID != r2.ID);
            else if ((object)r1 == null && (object)r2 == null) return false;
            return true;
        }

        /// <summary>
        /// 根据ID类型生成对应压力检定值实例
        /// </summary>
        public static PressureCalibrationMethod Parse(int id)
        {
            // Linear search over GetAll. For example, Parse(1) returns DUTTargetingWithFix, while
            // Parse(5) finds nothing and returns StandardTargeting instead of failing.
            List<PressureCalibrationMethod> _items = GetAll();
            foreach (var item in _items)
            {
                if (item.ID == id) return item;
            }

            return PressureCalibrationMethod.StandardTargeting;
        }
    }
}
