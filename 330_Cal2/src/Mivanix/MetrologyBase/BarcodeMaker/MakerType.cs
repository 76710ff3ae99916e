/*
 * Describes one label-printer make as an ID, a name and a localized description, with a fixed set
 * of shared instances built once when the type is first used. Instances are created only through
 * the private constructor, so the static properties are the usual way to obtain one, and Parse
 * maps a stored name back to one of them. Equality looks at TypeID alone, and Unknown (ID 0) and
 * UnEnable (ID 5) count as not valid.
 */
using System.Text;
using System.Collections.ObjectModel;
using Cal2.Wpf.ModuleBase.Localization;
namespace Cal2.MetrologyBase.BarcodeMaker
{
    /// <summary>
    /// 条码类型
    /// </summary>
    public struct MakerType
    {
        /// <summary>
        /// 类型id
        /// </summary>
        int _TypeID;
        /// <summary>
        /// 类型名称
        /// </summary>
        string _TypeName;
        /// <summary>
        /// 类型描述
        /// </summary>
        string _Desc;
        /// <summary>
        /// 未知类型
        /// </summary>
        static MakerType _Unknown=new MakerType(0, "",LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));
        /// <summary>
        /// 未启用
        /// </summary>
        static MakerType _UnEnable = new MakerType(5, "UnEnable", LanguageHelper.Instance.GetString("LANG_SCANNERTYPE_UNENABLE"));
        /// <summary>
        /// 霍尼韦尔类型打印机
        /// </summary>
        static MakerType _IntermecPF8t = new MakerType(10, "IntermecPF8t", LanguageHelper.Instance.GetString("LANG_MAKERTYPE_INTERMECPF8T"));
        /// <summary>
        /// 霍尼韦尔类型打印机
        /// </summary>
        static MakerType _IntermecPC43t = new MakerType(20, "IntermecPC43t", LanguageHelper.Instance.GetString("LANG_MAKERTYPE_INTERMECPC43T"));
        /// <summary>
        /// Brother类型打印机
        /// </summary>
        static MakerType _Brother = new MakerType(40, "Brother", LanguageHelper.Instance.GetString("LANG_MAKERTYPE_BROTHER"));
        /// <summary>
        /// GodexEZ1100Plus类型打印机
        /// </summary>
        static MakerType _GodexEZ1100Plus = new MakerType(50, "GodexEZ1100Plus", LanguageHelper.Instance.GetString("LANG_MAKERTYPE_GODEXEZ1100PLUS"));
        /// <summary>
        /// Cal2条码打印机
        /// </summary>
        static MakerType _ACalLabelPlus = new MakerType(60, "ACal LabelPlus", LanguageHelper.Instance.GetString("LANG_MAKERTYPE_ACALLABELPLUS"));


        /// <summary>
        /// Builds a new collection on each call, listing UnEnable first and leaving out Unknown, so
        /// a picker bound to it never offers Unknown.
        /// </summary>
        public static ObservableCollection<MakerType> GetAllMakerType()
        {
            ObservableCollection<MakerType> list = new ObservableCollection<MakerType>()
            {
                UnEnable,
                Brother,
                ACalLabelPlus,
                IntermecPF8t,
                IntermecPC43t,
                GodexEZ1100Plus,
            };
            return list;
        }

        #region property
        /// <summary>
        /// A public setter lets callers change the ID of a copy, which also changes how that copy
        /// compares, because equality looks only at TypeID.
        /// </summary>
        public int TypeID
        {
            get { return _TypeID; }
            set { _TypeID = value; }
        }


        public string TypeName
        {
            get { return _TypeName; }
            set { _TypeName = value; }
        }

        public string Description
        {
            // Falls back to Unknown's localized text when no description is stored; for example,
            // default(MakerType) has a null _Desc and so shows Unknown's description.
            get { if (_Desc == null) _Desc = Unknown._Desc; return _Desc; }
            set { _Desc = value; }
        }

        #endregion

        #region method
        public static MakerType Unknown
        {
            get { return _Unknown; }
        }
        public static MakerType UnEnable
        {
            get { return _UnEnable; }
        }

        public static MakerType IntermecPF8t
        {
            get { return _IntermecPF8t; }
        }
        public static MakerType IntermecPC43t
        {
            get { return _IntermecPC43t; }
        }
        public static MakerType Brother
        {
            get { return _Brother; }
        }

        public static MakerType GodexEZ1100Plus
        {
            get { return _GodexEZ1100Plus; }
        }
        public static MakerType ACalLabelPlus
        {
            get { return _ACalLabelPlus; }
        }
        #endregion
        #region ctor

        /// <summary>
        /// The only way to give a new instance a name and description; outside this struct only
        /// default(MakerType) or the static instances are available.
        /// </summary>
        private MakerType(int id, string name, string desc)
        {
            _TypeID = id;
            _TypeName = name;
            _Desc = desc;
        }

        #endregion
        /// <summary>
        /// Returns the stored description as it is, without the Unknown fallback that the
        /// Description getter applies.
        /// </summary>
        public override string ToString()
        {
            return _Desc;
        }
        public bool IsValid()
        {
            // For example, TypeID 5 (UnEnable) or 0 (Unknown, also the ID of default(MakerType))
            // gives false, and 40 (Brother) gives true.
            if (TypeID == Unknown.TypeID ||TypeID==UnEnable.TypeID)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Two makes are equal when their TypeIDs match, even if their names or descriptions
        /// differ.
        /// </summary>
        public static bool operator ==(MakerType s1, MakerType s2)
        {
            if (s1 != null && s2 != null)
            {
                return s1.TypeID == s2.TypeID;
            }
            else if (s1 == null && s2 == null)
            {
                return true;
            }
            return false;
        }
        public static bool operator !=(MakerType s1, MakerType s2)
        {
            if (s1 != null && s2 != null)
            {
                return s1.TypeID != s2.TypeID;
            }
            else if (s1 == null && s2 == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Compares name with each TypeName using exact, case-sensitive string equality, so
        /// "Brother" matches but "brother" does not.
        /// </summary>
        public static MakerType Parse(string name)
        {
            if (UnEnable._TypeName == name)
                return UnEnable;
            if (name == MakerType.IntermecPF8t.TypeName)
                return MakerType.IntermecPF8t;
            if (name == MakerType.IntermecPC43t.TypeName)
                return MakerType.IntermecPC43t;
            if (name == MakerType.Brother.TypeName)
                return MakerType.Brother;
            if (name == MakerType.GodexEZ1100Plus.TypeName)
                return MakerType.GodexEZ1100Plus;
            if (name == MakerType.ACalLabelPlus.TypeName)
                return MakerType.ACalLabelPlus;
            // Any name not matched above, including null or Unknown's own name, returns Unknown.
            return Unknown;
        }
    }
}
