/*
 * Defines a fixed set of accuracy categories, each pairing an id from 1 to 5 with a display name
 * read from LanguageHelper.Manager string resources. The static constructor builds all five once,
 * on first use of the type, so each name is the resource string captured at that moment. The list
 * builders then return different subsets of these names to fill selection lists.
 */
using System.Collections.Generic;
using System.Text;

namespace AccuracyToTolerence
{
    /// <summary>
    /// A value type, so the static properties hand out copies; setting Name or ID on a returned
    /// copy leaves the stored instance unchanged.
    /// </summary>
    internal struct AccuracyType
    {
        #region 成员变量

        private string _Name;

        private int _ID;

        #endregion 成员变量

        #region 属性

        /// <summary>
        /// 枚举项的名称
        /// </summary>
        public string Name { get => _Name; set => _Name = value; }

        /// <summary>
        /// 枚举项的ID
        /// </summary>
        public int ID { get => _ID; set => _ID = value; }
        public static List<string> accuracyList { get; set; }
        #endregion 属性

        #region 构造函数

        public AccuracyType(int id, string name)
        {
            _ID = id;
            _Name = name;
        }

        #endregion 构造函数

        private static readonly AccuracyType _Unknow;
        private static AccuracyType _VerificationLevel;
        private static AccuracyType _FullSpan;
        private static AccuracyType _ASMEGrade;
        private static AccuracyType _Custom;

        /// <summary>
        /// Runs once before any static member is read, assigning ids 1 to 5 in declaration order.
        /// </summary>
        static AccuracyType()
        {
            _Unknow = new AccuracyType(1, LanguageHelper.Manager.GetString("Unknow"));
            _VerificationLevel = new AccuracyType(2, LanguageHelper.Manager.GetString("VerificationLevel"));
            _FullSpan = new AccuracyType(3, LanguageHelper.Manager.GetString("FullSpan"));
            _ASMEGrade = new AccuracyType(4, LanguageHelper.Manager.GetString("ASMEGrade"));
            _Custom = new AccuracyType(5, LanguageHelper.Manager.GetString("Custom"));
        }

        public static AccuracyType Unknow => _Unknow;
        public static AccuracyType VerificationLevel => _VerificationLevel;
        public static AccuracyType FullSpan => _FullSpan;
        public static AccuracyType ASMEGrade => _ASMEGrade;
        public static AccuracyType Custom => _Custom;

        /// <summary>
        /// Builds a new list on each call with four names in fixed order, leaving out Unknow.
        /// </summary>
        public static List<string> GeAccuracyTypeValues()
        {
            List<string> lst = new List<string>();
            lst.Add(AccuracyType.VerificationLevel.Name);
            lst.Add(AccuracyType.FullSpan.Name);
            lst.Add(AccuracyType.ASMEGrade.Name);
            lst.Add(AccuracyType.Custom.Name);
            return lst;
        }
        /// <summary>
        /// Same as the full list but without VerificationLevel, giving three names.
        /// </summary>
        public static List<string> GetADTAccuracyTypeValues()
        {
           
            List<string> lst = new List<string>();
             lst.Add(AccuracyType.FullSpan.Name);
            lst.Add(AccuracyType.ASMEGrade.Name);
            lst.Add(AccuracyType.Custom.Name);
            return lst;
        }
        /// <summary>
        /// Returns a list holding only the VerificationLevel name.
        /// </summary>
        public static List<string> GetCONSTAccuracyTypeValues()
        {

            List<string> lst = new List<string>();
            lst.Add(AccuracyType.VerificationLevel.Name);
            return lst;
        }
    }
}
