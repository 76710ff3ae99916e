/*
 * Defines three error calibration types as shared class instances with IDs 10, 20 and 30 and
 * localized labels read once at type initialization. CalTypeList gathers them for selection.
 * Equality compares IDs, treats two nulls as equal and treats one null as unequal.
 */
using System;
using System.Collections.Generic;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.MetrologyBase
{
    /// <summary>
    /// 含2级精度点值校验类型
    /// </summary>
    [Serializable]
    public class Pro_BaseErrorCalType
    {
        /// <summary>
        /// ID is the only value used for equality; LangRes holds the text looked up from a language
        /// key.
        /// </summary>
        public int ID { get; set; }
        public string LangRes { get; set; }

        /// <summary>
        /// 1级/2级精度点
        /// </summary>
        public static Pro_BaseErrorCalType CalWithAccurate
        {
            get { return _CalWithAccurate; }
        }

        /// <summary>
        /// 1级/2级精度点和最小分辨率点
        /// </summary>
        public static Pro_BaseErrorCalType CalWithAccurateAndResolution
        {
            get { return _CalWithAccurateAndResolution; }
        }

        /// <summary>
        /// 固定点值
        /// </summary>
        public static Pro_BaseErrorCalType CalWithFixedValue
        {
            get { return _CalWithFixedValue; }
        }

        private static Pro_BaseErrorCalType _CalWithAccurate = new Pro_BaseErrorCalType()
        {
            ID = 10,
            LangRes = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_CALWITHACCURATE")
        };
        private static Pro_BaseErrorCalType _CalWithAccurateAndResolution = new Pro_BaseErrorCalType()
        {
            ID = 20,
            LangRes = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_CALWITHRESOLUTION"),
        };
        private static Pro_BaseErrorCalType _CalWithFixedValue = new Pro_BaseErrorCalType()
        {
            ID = 30,
            LangRes = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_CALWITHFIXEDVALUE"),
        };

        /// <summary>
        /// Must stay below the three private fields: static initializers run in textual order, and
        /// if the list sat above them it would capture three nulls.
        /// </summary>
        public static List<Pro_BaseErrorCalType> CalTypeList = new List<Pro_BaseErrorCalType>() { CalWithAccurate, CalWithAccurateAndResolution, CalWithFixedValue };

        /// <summary>
        /// Two distinct objects with ID 20 are equal, null against CalWithFixedValue is false, and
        /// null against null is true. The object casts stop these checks from calling the operator
        /// recursively.
        /// </summary>
        public static bool operator == (Pro_BaseErrorCalType r1, Pro_BaseErrorCalType r2)
        {
            if ((object)r1 != null && (object)r2 != null)
            return r1.ID == r2.ID;
            else
                if ((object)r1 == null && (object)r2 == null)
            return true;
            else
            return false;
        }

        public static bool operator != (Pro_BaseErrorCalType r1, Pro_BaseErrorCalType r2)
        {
            if ((object)r1 != null && (object)r2 != null)
            return !(r1.ID == r2.ID);
            else
                if ((object)r1 == null && (object)r2 == null)
            return false;
            else
            return true;
        }

        public override bool Equals(object obj)
        {
            if (obj is Pro_BaseErrorCalType)
            {
                Pro_BaseErrorCalType r = (Pro_BaseErrorCalType)obj;
                // The is check rejects null and other types before the ID comparison.
                return r == this;
            }
            else
                return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
