using System;
using System.Collections.ObjectModel;
using System.Text;

using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel
{
    /// <summary>
    /// Label printer make, compared by TypeID alone. Static members are initialised in textual
    /// order, so _Unknown exists before the others.
    /// </summary>
    public struct MakerType
    {
        private int _TypeID;
        private string _TypeName;
        private string _Desc;

        private static MakerType _Unknown = new MakerType(0, "", LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));
        private static MakerType _UnEnable = new MakerType(5, "UnEnable", LanguageHelper.Instance.GetString("LANG_SCANNERTYPE_UNENABLE"));
        private static MakerType _IntermecPF8t = new MakerType(10, "IntermecPF8t", LanguageHelper.Instance.GetString("LANG_MAKERTYPE_INTERMECPF8T"));
        private static MakerType _IntermecPC43t = new MakerType(20, "IntermecPC43t", LanguageHelper.Instance.GetString("LANG_MAKERTYPE_INTERMECPC43T"));
        /// <summary>
        /// Never assigned, so it holds the default value: TypeID 0, which makes it equal Unknown
        /// under ==, and a null name.
        /// </summary>
        private static MakerType _IntermecPC42t;
        private static MakerType _Brother = new MakerType(40, "Brother", LanguageHelper.Instance.GetString("LANG_MAKERTYPE_BROTHER"));

        /// <summary>
        /// Builds a new collection on every call. Unknown and IntermecPC42t are left out, so
        /// neither appears in selection lists.
        /// </summary>
        public static ObservableCollection<MakerType> GetAllMakerType()
        {
            return new ObservableCollection<MakerType>() { UnEnable, IntermecPF8t, IntermecPC43t, Brother };
        }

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
            get 
            {
                // A default-constructed value has a null description, so it takes Unknown's
                // localized text instead.
                if (Object.ReferenceEquals(_Desc, null))
                    _Desc = MakerType.Unknown._Desc;
                return _Desc; 
            }
            set { _Desc = value; }
        }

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

        public static MakerType IntermecPC42t
        {
            get { return _IntermecPC42t; }
        }

        public static MakerType Brother
        {
            get { return _Brother; }
        }

        private MakerType(int id, string name, string desc)
        {
            _TypeID = id;
            _TypeName = name;
            _Desc = desc;
        }

        public override string ToString()
        {
            return _Desc;
        }

        /// <summary>
        /// MakerType is a struct, so ReferenceEquals on boxed copies is never true. The first
        /// branch is always taken, and only TypeID is compared.
        /// </summary>
        public static bool operator ==(MakerType s1, MakerType s2)
        {
            if (!Object.ReferenceEquals(s1, null) && !Object.ReferenceEquals(s2, null))
            {
                return (s1.TypeID == s2.TypeID);
            }
            else if (Object.ReferenceEquals(s1, null) && Object.ReferenceEquals(s2, null))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool operator !=(MakerType s1, MakerType s2)
        {
            if (!Object.ReferenceEquals(s1, null) && !Object.ReferenceEquals(s2, null))
            {
                return !(s1.TypeID == s2.TypeID);
            }
            else if (Object.ReferenceEquals(s1, null) && Object.ReferenceEquals(s2, null))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Matching is exact and case-sensitive. Null or an unmatched name gives Unknown.
        /// IntermecPC42t is never returned.
        /// </summary>
        public static MakerType Parse(string name)
        {
            if (UnEnable._TypeName == name)
                return UnEnable;
            else if (name == IntermecPF8t.TypeName)
                return IntermecPF8t;
            else if (name == IntermecPC43t.TypeName)
                return IntermecPC43t;
            else if (name == Brother.TypeName)
                return Brother;
            else
                return Unknown;
        }
    }
}
