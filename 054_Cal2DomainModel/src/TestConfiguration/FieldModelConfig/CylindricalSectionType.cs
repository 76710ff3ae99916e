/*
 * Models a closed set of cylinder section kinds as a struct with fixed static instances: Unknow
 * with ID 0, C3 with 100, C3N with 200 and C4 with 300. The static constructor builds each one
 * with a display name fetched from LanguageHelper, and Parse turns a stored integer ID back into
 * the matching instance. Equality, through both operators and Equals, compares ID alone. So a
 * value rebuilt from storage or a serialized copy matches the static instance whatever its Name
 * holds. GetAllTypes offers only the selectable kinds and leaves out Unknow.
 */
namespace Cal2.DomainModel.TestConfiguration.FieldModelConfig
{
    using System;
    using System.Text;
    using Cal2.Wpf.ModuleBase.Localization;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Collections.ObjectModel;

    [Serializable]
    public struct CylindricalSectionType	
    {		
        /// <summary>
        /// ID is the only field that equality reads. Because it is publicly settable, changing it
        /// on a copy turns that copy into another kind.
        /// </summary>
        private int _ID;
        public int ID
        {
            get
            {
                return _ID;
            }
            set
            {
                _ID = value;
            }
        }
	
        /// <summary>
        /// A null name, as in default(CylindricalSectionType), is filled from Unknow.Name on first
        /// read and stored in this instance. The static properties return copies, so this caching
        /// touches only the copy being read.
        /// </summary>
        private string _Name;
        public string Name
        {
            get
            {
                if(_Name==null) _Name=Unknow.Name;
                return _Name;
            }
            set
            {
                _Name=value;
            }
        }
	

        private static CylindricalSectionType _Unknow;
        private static CylindricalSectionType _C3;
        private static CylindricalSectionType _C3N;
        private static CylindricalSectionType _C4;

        static CylindricalSectionType()
        {
            _Unknow= new CylindricalSectionType(0,"Unknow",LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));
            _C3=new CylindricalSectionType(100,"C3",LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_FIELDTEST_CTHREE"));
            _C3N = new CylindricalSectionType(200, "C3N", LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_FIELDTEST_CTHREEN"));
            _C4 = new CylindricalSectionType(300, "C4", LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_FIELDTEST_CFOUR"));
        }

        /// <summary>
        /// Every call in the static constructor passes a non-empty name, so each static instance
        /// ends up with resxValue as its Name. The name argument is kept only when it is null or
        /// empty.
        /// </summary>
        private CylindricalSectionType(int id, string name,string resxValue)
        {		
            _ID=id;
            _Name=name;
            if(!string.IsNullOrEmpty(name)) _Name=resxValue;
        }

        /// <summary>
        /// True for any value whose ID is 0, including default(CylindricalSectionType), because
        /// Equals checks ID alone.
        /// </summary>
        public bool IsUnknown()
        {
            return this.Equals(Unknow);
        }

        /// <summary>
        /// Builds a new collection on every call, so a caller can add or remove items without
        /// affecting other callers' lists.
        /// </summary>
        public static ObservableCollection<CylindricalSectionType> GetAllTypes()
        {
            return new ObservableCollection<CylindricalSectionType>(){C3,C3N,C4};
        }

        public static CylindricalSectionType Unknow
        {
            get
            {
                return CylindricalSectionType._Unknow;
            }
        }
        public static CylindricalSectionType C3
        {
            get
            {
                return CylindricalSectionType._C3;
            }
        }
        public static CylindricalSectionType C3N
        {
            get
            {
                return CylindricalSectionType._C3N;
            }
        }
        public static CylindricalSectionType C4
        {
            get
            {
                return CylindricalSectionType._C4;
            }
        }


        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Name is ignored here. For example, a value with ID 100 and any name compares equal to
        /// C3.
        /// </summary>
        public static bool operator ==(CylindricalSectionType r1, CylindricalSectionType r2)
        {
            return r1.ID == r2.ID;
        }
        public static bool operator !=(CylindricalSectionType r1, CylindricalSectionType r2)
        {
            return !(r1.ID == r2.ID);
        }

        public override bool Equals(object obj)
        {
            if (obj is CylindricalSectionType)
            {
                CylindricalSectionType b = (CylindricalSectionType)obj;
                return b == this;
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }


        /// <summary>
        /// Checks the ID against C3, C3N and C4 in turn. Any other value, such as 0 or 150, yields
        /// Unknow rather than an error.
        /// </summary>
        public static CylindricalSectionType Parse(int id)
        {
            if (CylindricalSectionType.C3.ID == id)
                return CylindricalSectionType.C3;
            else if (CylindricalSectionType.C3N.ID == id)
                return CylindricalSectionType.C3N;
            else if (CylindricalSectionType.C4.ID == id)
                return CylindricalSectionType.C4;
            return CylindricalSectionType.Unknow;
        }
    }
}
