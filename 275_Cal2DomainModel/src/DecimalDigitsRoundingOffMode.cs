/*
 * Defines a closed set of decimal-digit rounding modes as struct values, each pairing a string ID
 * with a localized description. The static constructor creates the five values. Each private
 * constructor call registers its value in the shared Members dictionary, so TryParseByID can map a
 * stored ID back to one of them.
 */
using System.Collections.Generic;
using System.Text;

using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel
{
    /// <summary>
    /// 修约方式.要修约的小数点位数
    /// </summary>
    public struct DecimalDigitsRoundingOffMode
    {
        #region [Members]
        /// <summary>
        /// Registry from ID to value, filled only by the private constructor. Its initializer runs
        /// before the static constructor body, so it already exists when the five values register.
        /// </summary>
        static Dictionary<string, DecimalDigitsRoundingOffMode> Members = new Dictionary<string, DecimalDigitsRoundingOffMode>();

        /// <summary>
        /// 未知
        /// </summary>
        public static DecimalDigitsRoundingOffMode Unknown;
        /// <summary>
        /// 保持
        /// </summary>
        public static DecimalDigitsRoundingOffMode Preserve;
        /// <summary>
        /// 与标准值小数点位数相同
        /// </summary>
        public static DecimalDigitsRoundingOffMode SameAsReferenceValue;
        /// <summary>
        /// 与被检值小数点位数相同
        /// </summary>
        public static DecimalDigitsRoundingOffMode SameAsDutValue;
        /// <summary>
        /// 与最长位数值位数相同
        /// </summary>
        public static DecimalDigitsRoundingOffMode SameAsLongest;
        #endregion

        #region Property

        public string ID
        {
            get;
            private set;
        }
        #endregion

        #region Method

        /// <summary>
        /// IDs "0" to "4" must stay distinct. A repeated ID makes Dictionary.Add throw, and the
        /// whole type would then fail to initialize.
        /// </summary>
        static DecimalDigitsRoundingOffMode()
        {
            Unknown = new DecimalDigitsRoundingOffMode("0", LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));
            Preserve = new DecimalDigitsRoundingOffMode("1", LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_CALSETTING_DECIMALDIGITSPRESERVE"));
            SameAsReferenceValue = new DecimalDigitsRoundingOffMode("2", LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_CALSETTING_DECIMALDIGITSSAMEASREFERENCEVALUE"));
            SameAsDutValue = new DecimalDigitsRoundingOffMode("3", LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_CALSETTING_DECIMALDIGITSSAMEASDUTVALUE"));
            SameAsLongest = new DecimalDigitsRoundingOffMode("4", LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_CALSETTING_DECIMALDIGITSSAMEASLONGEST"));
        }


        public string Description
        {
            get;
            private set;
        }


        /// <summary>
        /// Exact, case-sensitive match on the ID string: "2" yields SameAsReferenceValue. An
        /// unknown ID returns false with the out value set to default, whose ID and Description are
        /// null. A null id makes TryGetValue throw ArgumentNullException.
        /// </summary>
        public static bool TryParseByID(string id, out DecimalDigitsRoundingOffMode decimalDigitsRoundingOffMode)
        {
            return Members.TryGetValue(id, out decimalDigitsRoundingOffMode);
        }


        private DecimalDigitsRoundingOffMode(string id, string description)
        {
            this.ID = id;
            this.Description = description;
            // The value is added after ID and Description are set, because the dictionary stores a
            // copy of this struct as it is at that moment.
            Members.Add(id, this);
        }

        public override string ToString()
        {
            return Description;
        }



        #endregion
    }
}
