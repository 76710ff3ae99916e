/*
 * Models the model style as a struct with fixed instances: Unknow with ID 0, Style1 with 100 and
 * Style2 with 200. Each instance is created once in the static constructor, with its Name taken
 * from LanguageHelper. Parse converts a stored ID into the matching instance. Equality compares ID
 * only, so any value carrying a known ID matches the shared instance. GetAllTypes exposes Style1
 * and Style2 as the choices and omits Unknow.
 */
namespace Cal2.DomainModel.TestConfiguration.FieldModelConfig
{
    using System;
    using System.Text;
    using Cal2.Wpf.ModuleBase.Localization;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Collections.ObjectModel;

    [Serializable]
    public struct ModelStyleType	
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
                // A default style has no name. Reading it fills _Name from Unknow.Name, and that
                // value stays on this instance for later reads.
                if(_Name==null) _Name=Unknow.Name;
                return _Name;
            }
            set
            {
                _Name=value;
            }
        }
	

        private static ModelStyleType _Unknow;
        private static ModelStyleType _Style1;
        private static ModelStyleType _Style2;

        static ModelStyleType()
        {
            _Unknow = new ModelStyleType(0, "Unknow", LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));
            _Style1 = new ModelStyleType(100, "Style1", LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_STYLE1"));
            _Style2 = new ModelStyleType(200, "Style2", LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_STYLE2"));
        }

        /// <summary>
        /// The localized text replaces name whenever name has content. As a result, Style1 and
        /// Style2 display their resource strings, not the literals "Style1" and "Style2".
        /// </summary>
        private ModelStyleType(int id, string name,string resxValue)
        {		
            _ID=id;
            _Name=name;
            if(!string.IsNullOrEmpty(name)) _Name=resxValue;
        }

        /// <summary>
        /// Holds for ID 0, so a style field that was never assigned is reported as unknown.
        /// </summary>
        public bool IsUnknown()
        {
            return this.Equals(Unknow);
        }

        /// <summary>
        /// Returns a new two-item collection, Style1 then Style2, on every call.
        /// </summary>
        public static ObservableCollection<ModelStyleType> GetAllTypes()
        {
            return new ObservableCollection<ModelStyleType>(){Style1,Style2};
        }

        public static ModelStyleType Unknow
        {
            get
            {
                return ModelStyleType._Unknow;
            }
        }
        public static ModelStyleType Style1
        {
            get
            {
                return ModelStyleType._Style1;
            }
        }
        public static ModelStyleType Style2
        {
            get
            {
                return ModelStyleType._Style2;
            }
        }


        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Styles compare equal when their IDs match. The Name text plays no part.
        /// </summary>
        public static bool operator ==(ModelStyleType r1, ModelStyleType r2)
        {
            return r1.ID == r2.ID;
        }
        public static bool operator !=(ModelStyleType r1, ModelStyleType r2)
        {
            return !(r1.ID == r2.ID);
        }

       

        public override bool Equals(object obj)
        {
            if (obj is ModelStyleType)
            {
                ModelStyleType b = (ModelStyleType)obj;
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
        /// Maps 100 to Style1 and 200 to Style2. Any other integer, including 0, returns Unknow.
        /// </summary>
        public static ModelStyleType Parse(int id)
        {
            if (ModelStyleType.Style1.ID == id)
                return ModelStyleType.Style1;
            else if (ModelStyleType.Style2.ID == id)
                return ModelStyleType.Style2;
            return ModelStyleType.Unknow;
        }
    }
}
