/*
 * Models the model outline as a struct with fixed instances: Unknow with ID 0, Cube with 100 and
 * Cylinder with 200. The static constructor gives each instance a LanguageHelper display name, and
 * Parse recovers an instance from its stored integer ID. The == and != operators and Equals
 * consider ID alone, so Name differences never affect matching. GetAllTypes returns the selectable
 * shapes, Cube and Cylinder, without Unknow.
 */
namespace Cal2.DomainModel.TestConfiguration.FieldModelConfig
{
    using System;
    using System.Text;
    using Cal2.Wpf.ModuleBase.Localization;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Collections.ObjectModel;

    [Serializable]
    public struct ModelShapeType	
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
                // When _Name is null, as in a zero-initialized struct, the getter borrows
                // Unknow.Name and stores it in this copy before returning it.
                if(_Name==null) _Name=Unknow.Name;
                return _Name;
            }
            set
            {
                _Name=value;
            }
        }
	

        private static ModelShapeType _Unknow;
        private static ModelShapeType _Cube;
        private static ModelShapeType _Cylinder;

        static ModelShapeType()
        {
            _Unknow = new ModelShapeType(0, "Unknow", LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));
            // Cube and Cylinder are both created on this one line, with IDs 100 and 200 and their
            // own resource keys.
            _Cube = new ModelShapeType(100, "Cube", LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_FIELDTEST_CUBE"));            _Cylinder = new ModelShapeType(200, "Cylinder", LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_FIELDTEST_CYLINDER"));
        }

        /// <summary>
        /// Since name is non-empty for all three static instances, _Name is overwritten with
        /// resxValue. The internal name is kept only if it is null or empty.
        /// </summary>
        private ModelShapeType(int id, string name,string resxValue)
        {		
            _ID=id;
            _Name=name;
            if(!string.IsNullOrEmpty(name)) _Name=resxValue;
        }

        /// <summary>
        /// A shape counts as unknown whenever its ID is 0, whatever its Name is.
        /// </summary>
        public bool IsUnknown()
        {
            return this.Equals(Unknow);
        }

        /// <summary>
        /// Each call returns a new list of Cube and Cylinder, so edits to it stay local to the
        /// caller.
        /// </summary>
        public static ObservableCollection<ModelShapeType> GetAllTypes()
        {
            return new ObservableCollection<ModelShapeType>(){Cube,Cylinder};
        }

        public static ModelShapeType Unknow
        {
            get
            {
                return ModelShapeType._Unknow;
            }
        }
        public static ModelShapeType Cube
        {
            get
            {
                return ModelShapeType._Cube;
            }
        }
        public static ModelShapeType Cylinder
        {
            get
            {
                return ModelShapeType._Cylinder;
            }
        }


        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Equality uses ID alone. For example, a copy of Cube whose Name was changed still equals
        /// Cube.
        /// </summary>
        public static bool operator ==(ModelShapeType r1, ModelShapeType r2)
        {
            return r1.ID == r2.ID;
        }
        public static bool operator !=(ModelShapeType r1, ModelShapeType r2)
        {
            return !(r1.ID == r2.ID);
        }

       

        public override bool Equals(object obj)
        {
            if (obj is ModelShapeType)
            {
                ModelShapeType b = (ModelShapeType)obj;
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
        /// Parse(100) yields Cube and Parse(200) yields Cylinder. Every other ID yields Unknow
        /// rather than throwing.
        /// </summary>
        public static ModelShapeType Parse(int id)
        {
            if (ModelShapeType.Cube.ID == id)
                return ModelShapeType.Cube;
            else if (ModelShapeType.Cylinder.ID == id)
                return ModelShapeType.Cylinder;
            return ModelShapeType.Unknow;
        }
    }
}
