/*
 * Represents the calibration item kinds used in measurement uncertainty evaluation as struct
 * values with an int ID, a type name and a localized description. The static constructor builds
 * Unknown and five items. GetItems lists the five, GetSwitchItems returns a subset of two, and
 * both Parse overloads search GetItems and fall back to Unknown. Equality through == and !=
 * compares ID only.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel
{
    /// <summary>
    /// 测量不确定度评估的校准项类型
    /// </summary>
    [Serializable]
    public struct UncertaintyCalibrationItemType
    {
        #region 属性
        /// <summary>
        /// ID, TypeName and Description have public setters, but the static properties hand out
        /// copies, so changing a copy never alters the shared values.
        /// </summary>
        private int _ID;
        public int ID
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
        /// <summary>
        /// No fallback here: a default-constructed value has a null Description, and ToString then
        /// returns null.
        /// </summary>
        public string Description
        {
            get { return _Desc; }
            set { _Desc = value; }
        }

        private static UncertaintyCalibrationItemType _Unknown;
        public static UncertaintyCalibrationItemType Unknown
        {
            get { return _Unknown; }
        }

        private static UncertaintyCalibrationItemType _IndicationError;
        public static UncertaintyCalibrationItemType IndicationError
        {
            get { return _IndicationError; }
        }

        private static UncertaintyCalibrationItemType _IndicationErrorOfLow;
        public static UncertaintyCalibrationItemType IndicationErrorOfLow
        {
            get { return _IndicationErrorOfLow; }
        }

        private static UncertaintyCalibrationItemType _IndicationErrorOfHumidity;
        public static UncertaintyCalibrationItemType IndicationErrorOfHumidity
        {
            get { return _IndicationErrorOfHumidity; }
        }

        private static UncertaintyCalibrationItemType _SetPointDeviation;
        public static UncertaintyCalibrationItemType SetPointDeviation
        {
            get { return _SetPointDeviation; }
        }

        private static UncertaintyCalibrationItemType _DifferentialGap;
        public static UncertaintyCalibrationItemType DifferentialGap
        {
            get { return _DifferentialGap; }
        }

        #endregion 属性

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        static UncertaintyCalibrationItemType()
        {
            // IDs 10, 15, 20, 30 and 40 do not follow list order, and Parse(int) returns the first
            // match in GetItems order, so each ID must stay distinct.
            _Unknown = new UncertaintyCalibrationItemType(0, "Unknown", LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));
            _IndicationError = new UncertaintyCalibrationItemType(10, "IndicationError", LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_INDICATIONERROR"));
            // This description and the humidity one are built by appending a parenthesized
            // qualifier to the indication error text.
            _IndicationErrorOfLow = new UncertaintyCalibrationItemType(15, "IndicationErrorOfLow", LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_INDICATIONERROR") + "(" + LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_UUTLOWPRESSUREGAUGEM") + ")");
            _IndicationErrorOfHumidity = new UncertaintyCalibrationItemType(40, "IndicationErrorOfHumidity", LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_INDICATIONERROR") + "(" + LanguageHelper.Instance.GetString("LANG_COMMON_HUMIDITY") + ")");
            _SetPointDeviation = new UncertaintyCalibrationItemType(20, "SetPointDeviation", LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_SETPOINTERROR"));
            _DifferentialGap = new UncertaintyCalibrationItemType(30, "DifferentialGap", LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_TESTITEM_DIFFERENTIALGAP"));
        }        

        /// <summary>
        /// 内部构造增加测试项类型
        /// </summary>
        /// <param name="id"></param>
        /// <param name="typeName"></param>
        /// <param name="desc"></param>
        private UncertaintyCalibrationItemType(int id, string typeName, string desc)
        {
            _ID = id;
            _TypeName = typeName;
            _Desc = desc;
        }

        #endregion

        #region 方法

        public override string ToString()
        {
            return Description;
        }

        /// <summary>
        /// 重载==运算符
        /// </summary>
        /// <param name="r1"></param>
        /// <param name="r2"></param>
        /// <returns></returns>
        public static bool operator ==(UncertaintyCalibrationItemType r1, UncertaintyCalibrationItemType r2)
        {
            // Only ID decides: a copy of SetPointDeviation with its ID set to 30 compares equal to
            // DifferentialGap.
            if (!Object.ReferenceEquals(r1, null) && !Object.ReferenceEquals(r2, null))
            {
                return r1.ID == r2.ID;
            }
            else if (Object.ReferenceEquals(r1, null) && Object.ReferenceEquals(r2, null))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 重载!=运算符
        /// </summary>
        /// <param name="r1"></param>
        /// <param name="r2"></param>
        /// <returns></returns>
        public static bool operator !=(UncertaintyCalibrationItemType r1, UncertaintyCalibrationItemType r2)
        {
            // Always the negation of ==, again by ID alone.
            if (!Object.ReferenceEquals(r1, null) && !Object.ReferenceEquals(r2, null))
            {
                return r1.ID != r2.ID;
            }
            else if (Object.ReferenceEquals(r1, null) && Object.ReferenceEquals(r2, null))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Parse(15) gives IndicationErrorOfLow. Parse(0), or any ID outside the five, gives
        /// Unknown through the fallback rather than through a match.
        /// </summary>
        public static UncertaintyCalibrationItemType Parse(int id)
        {
            List<UncertaintyCalibrationItemType> items = GetItems();
            foreach (UncertaintyCalibrationItemType t in items)
            {
                if (t.ID == id) return t;
            }

            return UncertaintyCalibrationItemType.Unknown;
        }

        /// <summary>
        /// Case is ignored with an ordinal comparison, so "differentialgap" gives DifferentialGap.
        /// Null or an unmatched name gives Unknown.
        /// </summary>
        public static UncertaintyCalibrationItemType Parse(string typeName)
        {
            List<UncertaintyCalibrationItemType> items = GetItems();
            foreach (UncertaintyCalibrationItemType t in items)
            {
                if (string.Equals(t.TypeName, typeName, StringComparison.OrdinalIgnoreCase)) return t;
            }

            return UncertaintyCalibrationItemType.Unknown;
        }

        /// <summary>
        /// Returns a new list on each call, ordered IndicationError, SetPointDeviation,
        /// DifferentialGap, IndicationErrorOfLow, IndicationErrorOfHumidity rather than by ID.
        /// Unknown is left out.
        /// </summary>
        public static List<UncertaintyCalibrationItemType> GetItems()
        {
            List<UncertaintyCalibrationItemType> items = new List<UncertaintyCalibrationItemType>()
            { 
                IndicationError,
                SetPointDeviation,
                DifferentialGap,
                IndicationErrorOfLow,
                IndicationErrorOfHumidity
            };

            return items;
        }

        /// <summary>
        /// Subset of GetItems holding only SetPointDeviation and DifferentialGap, also returned as
        /// a new list on every call.
        /// </summary>
        public static List<UncertaintyCalibrationItemType> GetSwitchItems()
        {
            List<UncertaintyCalibrationItemType> items = new List<UncertaintyCalibrationItemType>()
            { 
                SetPointDeviation,
                DifferentialGap
            };

            return items;
        }

        #endregion 方法
    }
}
