/*
 * Defines the sensor linearity kinds Linear, FixedPointNonlinear and NonFixedPointNonlinear as
 * struct values. They have byte IDs 10, 20 and 30, and each carries a localized description from
 * LanguageHelper. Unknow is not a stored instance but default(SensorLinearType), which has ID 0.
 * Parse maps 20 and 30 to their kinds and every other byte to Linear. A missing description also
 * falls back to Linear's text. ==, != and Equals all compare by ID alone.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel
{
    [Serializable]
    public struct SensorLinearType
    {
        /// <summary>
        /// A new list is built on each call in ID order 10, 20, 30; Unknow is not included.
        /// </summary>
        public static List<SensorLinearType> GetItems()
        {
            return new List<SensorLinearType> { Linear, FixedPointNonlinear, NonFixedPointNonlinear };
        }

        #region 属性字段

        /// <summary>
        /// The ID is a byte, so IDs range from 0 to 255, and Parse takes a byte as well.
        /// </summary>
        private byte _ID;

        public byte ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        private string _TypeName;

        public string TypeName
        {
            get { return _TypeName; }
            set { _TypeName = value; }
        }

        private string _Desc;

        public string Description
        {
            get
            {
                // A null description, as on Unknow, takes Linear's text and caches it in this
                // copy.
                if (_Desc == null)
                    _Desc = Linear.Description;
                return _Desc;
            }
            set { _Desc = value; }
        }

        static SensorLinearType _Linear;
        static SensorLinearType _FixedPointNonlinear;
        static SensorLinearType _NonFixedPointNonlinear;

        /// <summary>
        /// Builds the three kinds once, before the first static access, with the descriptions of
        /// the language active at that time.
        /// </summary>
        static SensorLinearType()
        {
            _Linear = new SensorLinearType(10, "Linear Sensor", LanguageHelper.Instance.GetString("LANG_DOMAIN_SENSORLINEARTYPE_LINEAR"));
            _FixedPointNonlinear = new SensorLinearType(20, "Fixed point Nonlinear Sensor", LanguageHelper.Instance.GetString("LANG_DOMAIN_SENSORLINEARTYPE_NONLINEAR_FIXEDPOINT"));
            _NonFixedPointNonlinear = new SensorLinearType(30, "NonFixed point Nonlinear Sensor", LanguageHelper.Instance.GetString("LANG_DOMAIN_SENSORLINEARTYPE_NONLINEAR_NONFIXEDPOINT"));
        }

        /// <summary>
        /// 线性
        /// </summary>
        public static SensorLinearType Linear
        {
            get { return SensorLinearType._Linear; }
        }
        /// <summary>
        /// 非线性, 定点
        /// </summary>
        public static SensorLinearType FixedPointNonlinear
        {
            get { return SensorLinearType._FixedPointNonlinear; }
        }
        /// <summary>
        /// 非线性，非定点
        /// </summary>
        public static SensorLinearType NonFixedPointNonlinear
        {
            get { return SensorLinearType._NonFixedPointNonlinear; }
        }
        /// <summary>
        /// No linearity chosen: the default value, ID 0, which equals none of the three types.
        /// </summary>
        public static SensorLinearType Unknow
        {
            get { return default(SensorLinearType); }
        }
        #endregion

        /// <summary>
        /// Private, so named values come only from here; Unknow relies on default instead.
        /// </summary>
        private SensorLinearType(byte id, string typeName, string desc)
        {
            _ID = id;
            _TypeName = typeName;
            _Desc = desc;
        }

        /// <summary>
        /// Shows the description; for Unknow this is Linear's text, through the fallback in
        /// Description.
        /// </summary>
        public override string ToString()
        {
            return Description;
        }

        /// <summary>
        /// Only ID is compared, so Unknow (ID 0) equals none of the three kinds.
        /// </summary>
        public static bool operator ==(SensorLinearType t1, SensorLinearType t2)
        {
            if (t1 != null && t2 != null)
                return (t1.ID == t2.ID);
            else if (t1 == null && t2 == null)
                return true;
            else
                return false;
        }

        public static bool operator !=(SensorLinearType t1, SensorLinearType t2)
        {
            if (t1 != null && t2 != null)
                return !(t1.ID == t2.ID);
            else if (t1 == null && t2 == null)
                return false;
            else
                return true;
        }


        /// <summary>
        /// parse
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static SensorLinearType Parse(byte id)
        {
            // Parse(30) returns NonFixedPointNonlinear. Parse(0) and Parse(99) both return Linear,
            // never Unknow.
            if (id == FixedPointNonlinear.ID)
                return FixedPointNonlinear;
            else if (id == NonFixedPointNonlinear.ID)
                return NonFixedPointNonlinear;
            else
                return SensorLinearType.Linear;
        }

        public override bool Equals(object obj)
        {
            // The unboxing cast throws for null or for any other type; the catch turns that into
            // false. A boxed SensorLinearType with the same ID returns true.
            try
            {
                SensorLinearType obj2 = (SensorLinearType)obj;
                return obj2.ID == this.ID;
            }
            catch
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
