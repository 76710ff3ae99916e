/*
 * Defines the sign display options for numbers as struct values with a string ID and a localized
 * description. The static constructor creates five values that register themselves in Members.
 * TryParseByID maps an ID back to a value, and GetNumericalSymbolTypes returns the selectable
 * ones.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

using Cal2.Wpf.ModuleBase.Localization;



namespace Cal2.DomainModel
{
    /// <summary>
    ///  数字符号类型
    /// </summary>
    public struct NumericalSymbolType
    {
        #region [Members]
        static Dictionary<string, NumericalSymbolType> Members = new Dictionary<string, NumericalSymbolType>();
        /// <summary>
        /// 未知
        /// </summary>
        public static NumericalSymbolType Unknown;
        /// <summary>
        /// 带正负号
        /// </summary>
        public static NumericalSymbolType WithPlusMinusSign;
        /// <summary>
        /// 带加号
        /// </summary>
        public static NumericalSymbolType WithPlusSign;
        /// <summary>
        /// 带减号
        /// </summary>
        public static NumericalSymbolType WithMinusSign;
        /// <summary>
        /// 不带符号
        /// </summary>
        public static NumericalSymbolType WithNoSign;
        #endregion

        #region Property

        public string ID
        {
            get;
            private set;
        }
        #endregion

        #region Method

        static NumericalSymbolType()
        {
            Unknown = new NumericalSymbolType("0", LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));
            WithPlusMinusSign = new NumericalSymbolType("1", LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_CALSETTING_WITHPLUSMINUSSIGN"));
            WithPlusSign = new NumericalSymbolType("2", LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_CALSETTING_WITHPLUSSIGN"));
            WithMinusSign = new NumericalSymbolType("3", LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_CALSETTING_WITHMINUSSIGN"));
            WithNoSign = new NumericalSymbolType("4", LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_CALSETTING_WITHNOSIGN"));
        }

        public string Description
        {
            get;
            private set;
        }



        /// <summary>
        /// The out value is reset to default first, so a null id or an unmatched id returns false
        /// with a default value whose ID and Description are null, which is not Unknown. Example:
        /// "3" gives WithMinusSign, while "5" gives false.
        /// </summary>
        public static bool TryParseByID(string id, out NumericalSymbolType numericalSymbolType)
        {
            numericalSymbolType = new NumericalSymbolType();
            if (id == null)
            {
                return false;
            }
            return Members.TryGetValue(id, out numericalSymbolType);
        }

        /// <summary>
        /// Returns a new collection on each call, in ID order 1 to 4; Unknown is left out of it.
        /// </summary>
        public static ObservableCollection<NumericalSymbolType> GetNumericalSymbolTypes()
        {
            return new ObservableCollection<NumericalSymbolType>
            {
                WithPlusMinusSign,
                WithPlusSign,
                WithMinusSign,
                WithNoSign
            };
        }

        private NumericalSymbolType(string id, string description)
        {
            this.ID = id;
            this.Description = description;
            // Registration comes after ID and Description are assigned because the dictionary
            // keeps a copy of the struct. A repeated ID would make Add throw during type
            // initialization.
            Members.Add(id, this);
        }

        public override string ToString()
        {
            return Description;
        }

        #endregion
    }
   
}
