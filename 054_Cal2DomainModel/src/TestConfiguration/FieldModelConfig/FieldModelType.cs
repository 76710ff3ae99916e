/*
 * Models the kinds of field model as a struct with three fixed instances: Unknow with ID 0,
 * ConceptualModel with 100 and PhysicalModel with 200. Each instance is built once in the static
 * constructor with a display name from LanguageHelper. Parse maps a stored integer back to the
 * matching instance. Equality looks only at ID, so values read back from storage match the static
 * instances regardless of Name. GetAllTypes lists the two real kinds and omits Unknow.
 */
namespace Cal2.DomainModel.TestConfiguration.FieldModelConfig
{
    using System;
    using System.Text;
    using Cal2.Wpf.ModuleBase.Localization;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Collections.ObjectModel;

    [Serializable]
    public struct FieldModelType	
    {		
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
	
        private string _Name;
        public string Name
        {
            get
            {
                // A default value has a null _Name. The first read copies the localized Unknow
                // name into it, so ToString on a default value never returns null.
                if(_Name==null) _Name=Unknow.Name;
                return _Name;
            }
            set
            {
                _Name=value;
            }
        }
	

        private static FieldModelType _Unknow;
        private static FieldModelType _ConceptualModel;
        private static FieldModelType _PhysicalModel;

        static FieldModelType()
        {
            _Unknow= new FieldModelType(0,"Unknow",LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));
            _ConceptualModel=new FieldModelType(100,"ConceptualModel",LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_CONCEPTUALMODEL"));
            _PhysicalModel=new FieldModelType(200,"PhysicalModel",LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_PHYSICALMODEL"));
        }

        /// <summary>
        /// The localized resxValue overrides name whenever name is non-empty. Because of this, the
        /// static instances show the LanguageHelper text, not the internal names passed here.
        /// </summary>
        private FieldModelType(int id, string name,string resxValue)
        {		
            _ID=id;
            _Name=name;
            if(!string.IsNullOrEmpty(name)) _Name=resxValue;
        }

        /// <summary>
        /// Because only ID is compared, any FieldModelType holding ID 0 counts as unknown,
        /// including an uninitialized field of this type.
        /// </summary>
        public bool IsUnknown()
        {
            return this.Equals(Unknow);
        }

        /// <summary>
        /// Returns a fresh collection each time, holding ConceptualModel and PhysicalModel but not
        /// Unknow.
        /// </summary>
        public static ObservableCollection<FieldModelType> GetAllTypes()
        {
            return new ObservableCollection<FieldModelType>(){ConceptualModel,PhysicalModel};
        }

        public static FieldModelType Unknow
        {
            get
            {
                return FieldModelType._Unknow;
            }
        }
        public static FieldModelType ConceptualModel
        {
            get
            {
                return FieldModelType._ConceptualModel;
            }
        }
        public static FieldModelType PhysicalModel
        {
            get
            {
                return FieldModelType._PhysicalModel;
            }
        }


        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Compares ID only. Two values with ID 200 are equal even if one carries a different Name.
        /// </summary>
        public static bool operator ==(FieldModelType r1, FieldModelType r2)
        {
            return r1.ID == r2.ID;
        }
        public static bool operator !=(FieldModelType r1, FieldModelType r2)
        {
            return !(r1.ID == r2.ID);
        }

        public override bool Equals(object obj)
        {
            if (obj is FieldModelType)
            {
                FieldModelType b = (FieldModelType)obj;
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
        /// Parse(200) returns PhysicalModel, while an unmatched ID such as 300 falls through to
        /// Unknow.
        /// </summary>
        public static FieldModelType Parse(int id)
        {
            if (FieldModelType.ConceptualModel.ID == id)
                return FieldModelType.ConceptualModel;
            else if (FieldModelType.PhysicalModel.ID == id)
                return FieldModelType.PhysicalModel;
            return FieldModelType.Unknow;
        }
    }
}
