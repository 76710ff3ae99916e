/*
 * Models the two ways a type A uncertainty value can be sourced, as two shared instances, each
 * with a localizable display name and an integer ID. Equality, hashing and the comparison
 * operators all go by ID alone. A separately built or deserialized instance with the same ID
 * therefore matches the static one. Parse maps a stored nullable ID back to one of the two shared
 * instances.
 */
using System;
using System.Text;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.Uncertainty.Components.ComponentDataSources
{
    [Serializable]
    public class TypeADataSource
    {
        private string _Name;
        /// <summary>
        /// The getter re-reads the localized text for ResxName on every access and overwrites _Name
        /// with it; because the constructor sets Name before ResxName, the passed name is returned
        /// only while ResxName is null or empty.
        /// </summary>
        public string Name
        {
            get
            {
                if (!string.IsNullOrEmpty(ResxName))
                    _Name = LanguageHelper.Instance.GetString(ResxName);
                return _Name;
            }
            set
            {
                _Name = value;
            }
        }

        private string _ResxName;
        public string ResxName
        {
            get { return _ResxName; }
            set { _ResxName = value; }
        }

        private int _ID;
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public TypeADataSource(string name, string resxname, int id)
        {
            Name = name;
            ResxName = resxname;
            ID = id;
        }

        /// <summary>
        /// Returns the localized Name, so converting an instance to a string yields text in the
        /// current language.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        private static TypeADataSource _ManualInput;
        private static TypeADataSource _GetFromData;

        static TypeADataSource()
        {
            _ManualInput = new TypeADataSource("手动录入", "LANG_MODULE_UNCERTAINTYCENTER_CONFIG_MANUALENTRY", 100);
            _GetFromData = new TypeADataSource("从记录中获取", "LANG_MODULE_UNCERTAINTYCENTER_CONFIG_GETFROMRAWDATA", 200);
        }

        public static TypeADataSource ManualInput
        {
            get { return _ManualInput; }
        }

        public static TypeADataSource GetFromData
        {
            get { return _GetFromData; }
        }


        /// <summary>
        /// The object casts keep the null checks from calling this operator recursively. Two nulls
        /// are equal, a null never equals an instance, and two instances are equal when their IDs
        /// match even if they are distinct objects.
        /// </summary>
        public static bool operator ==(TypeADataSource p1, TypeADataSource p2)
        {
            if ((object)p1 != null && (object)p2 != null)
            {
                return p1.ID == p2.ID;
            }
            else if ((object)p1 == null && (object)p2 == null)
                return true;
            else
                return false;
        }

        public static bool operator !=(TypeADataSource p1, TypeADataSource p2)
        {
            if ((object)p1 != null && (object)p2 != null)
            {
                return p1.ID != p2.ID;
            }
            else if ((object)p1 == null && (object)p2 == null)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Defers to ==, so any TypeADataSource with the same ID counts as equal; null or any other
        /// type gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is TypeADataSource)
            {
                TypeADataSource temp = (TypeADataSource)obj;
                return temp == this;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Hash is by ID, matching Equals, so two separate instances with the same ID
        /// hash the same in dictionaries and sets.
        /// </summary>
        public override int GetHashCode()
        {
            return ID.GetHashCode();
        }

        /// <summary>
        /// A null value yields ManualInput, and ManualInput's ID (100) also yields it;
        /// GetFromData's ID (200) and any unknown value, such as 999, all fall through to
        /// GetFromData.
        /// </summary>
        public static TypeADataSource Parse(int? value)
        {
            if(value == null)
            {
                return TypeADataSource.ManualInput;
            }

            if (TypeADataSource.ManualInput.ID == value)
                return TypeADataSource.ManualInput;
            else if (TypeADataSource.GetFromData.ID == value)
                return TypeADataSource.GetFromData;
            else
                return TypeADataSource.GetFromData;
        }
    }
}
