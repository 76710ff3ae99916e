/*
 * Works as a closed set of uncertainty data modes with three fixed instances: Auto (0),
 * ModelPreview (1) and ManualPreview (2). Each instance carries an invariant name and a
 * description localized once at type initialization. Equality goes by TypeID only. The Parse
 * overloads turn a name or an ID back into one of these instances, and Auto is the result for
 * null, empty or unrecognized input.
 */
using System;
using System.Collections.ObjectModel;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.Uncertainty
{
    [Serializable]
    public class UncertaintySettingType
    {
        private int _TypeID;
        private string _TypeName;
        private string _TypeDesc;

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

        public string TypeDesc
        {
            get { return _TypeDesc; }
            set { _TypeDesc = value; }
        }

        private static readonly UncertaintySettingType _Auto;
        private static readonly UncertaintySettingType _ModelPreview;
        private static readonly UncertaintySettingType _ManualPreview;

        /// <summary>
        /// All three descriptions are read from LanguageHelper once, when the type is first
        /// touched. They keep that language afterwards.
        /// </summary>
        static UncertaintySettingType()
        {
            _Auto = new UncertaintySettingType(0,
                "Auto",
                LanguageHelper.Instance.GetString("LANG_MODULE_UNCERTAINTYCENTER_DATA_AUTO")
                );
            _ModelPreview = new UncertaintySettingType(1,
               "ModelPreview"
                , LanguageHelper.Instance.GetString("LANG_MODULE_UNCERTAINTYCENTER_DATA_PREVIEW_MODEL")
                );
            _ManualPreview = new UncertaintySettingType(2,
               "ManualPreview",
                LanguageHelper.Instance.GetString("LANG_MODULE_UNCERTAINTYCENTER_DATA_PREVIEW_MANUAL")
                );
        }
        /// <summary>
        /// Because the constructor is private, only the three static instances are built by code.
        /// Copies made by deserialization still match them through TypeID.
        /// </summary>
        private UncertaintySettingType(int typeID, string type, string desc)
        {
            _TypeID = typeID;
            _TypeName = type;
            _TypeDesc = desc;
        }

        public static ObservableCollection<UncertaintySettingType> GetAllTypes()
        {
            // Each call returns a new collection in ID order: Auto, ModelPreview, ManualPreview.
            return new ObservableCollection<UncertaintySettingType>() 
            {
                _Auto,  
                _ModelPreview,
                 _ManualPreview
            };
        }
        public static UncertaintySettingType Auto
        {
            get { return _Auto; }
        }

        public static UncertaintySettingType ModelPreview
        {
            get { return _ModelPreview; }
        }

        public static UncertaintySettingType ManualPreview
        {
            get { return _ManualPreview; }
        }

        public override string ToString()
        {
            return _TypeDesc;
        }

        /// <summary>
        /// Instances are equal exactly when their TypeIDs match. Both operands being null also
        /// counts as equal, and casting to object avoids calling this operator recursively.
        /// </summary>
        public static bool operator ==(UncertaintySettingType r1, UncertaintySettingType r2)
        {
            if ((object)r1 == null && (object)r2 == null) //Both null, return true.
            {
                return true;
            }
            //*** Handle the case where only one is null. ***
            if ((object)r1 == null || (object)r2 == null) // (object) case handles operator recursion.
                return false; // Only 1 can be null at this point, so it is not a match.
            //Handle rows where both points are not null.
            return r1.TypeID == r2.TypeID;
        }
        
        public static bool operator !=(UncertaintySettingType r1, UncertaintySettingType r2)
        {
            return !(r1 == r2);
        }
        
        /// <summary>
        /// Anything that is not an UncertaintySettingType is unequal. Otherwise the comparison goes
        /// through == on TypeID.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is UncertaintySettingType)
            {
                UncertaintySettingType other = (UncertaintySettingType)obj;
                return other == this;
            }
            return false;
        }

        public bool IsEquals(string value)
        {
            // The comparison is case-insensitive because both strings are upper-cased. The value
            // must not be null.
            string valueUpper = value.ToUpper();
            return valueUpper == TypeName.ToUpper();
        }

        public bool IsEquals(int value)
        {
            return value == TypeID;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static UncertaintySettingType Parse(string value)
        {
            // For example, "MODELPREVIEW" returns ModelPreview, while "" or "Preview" returns
            // Auto. The order of the checks does not matter because the names are distinct.
            if (string.IsNullOrEmpty(value)) return UncertaintySettingType.Auto; // Auto is default

            if (Auto.IsEquals(value.ToUpper()))
                return Auto;
            if (ManualPreview.IsEquals(value.ToUpper()))
                return ManualPreview;
            if (ModelPreview.IsEquals(value.ToUpper()))
                return ModelPreview;

            return Auto;
        }

        /// <summary>
        /// For example, 2 returns ManualPreview. Both null and an unlisted ID such as 5 return
        /// Auto.
        /// </summary>
        public static UncertaintySettingType Parse(int? value)
        {
            if (!value.HasValue)
            {
                return Auto; // Auto is default
            }

            // Comparing int to int? is a lifted comparison, and value is known to be non-null at
            // this point.
            if (Auto.TypeID == value)
                return Auto;
            if (ManualPreview.TypeID == value)
                return ManualPreview;
            if (ModelPreview.TypeID == value)
                return ModelPreview;

            return Auto;
        }
    }
}
