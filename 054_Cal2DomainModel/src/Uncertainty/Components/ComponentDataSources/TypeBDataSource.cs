/*
 * Models the two ways a type B uncertainty value can be sourced, as two shared instances, each
 * with a localizable display name and an integer ID. The operators, Equals and GetHashCode compare
 * only the ID. A newly built or deserialized instance with a matching ID is therefore treated as
 * the static one. Parse turns a stored nullable ID back into one of the two shared instances.
 */
using System;
using System.Text;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.Uncertainty.Components.ComponentDataSources
{
    [Serializable]
    public class TypeBDataSource
    {
        private string _Name;
        /// <summary>
        /// Each get replaces _Name with the localized text for ResxName when one is set; the
        /// constructor assigns Name before ResxName, so the passed name only survives as the value
        /// when ResxName is null or empty.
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

        public TypeBDataSource(string name, string resxname, int id)
        {
            Name = name;
            ResxName = resxname;
            ID = id;
        }

        /// <summary>
        /// Yields the localized Name, so string conversion follows the current language.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        private static TypeBDataSource _FixedValue;
        private static TypeBDataSource _SystemValue;

        static TypeBDataSource()
        {
            _FixedValue = new TypeBDataSource("固定值", "LANG_TEMPERATURE_TYPE_FIXED", 100);
            _SystemValue = new TypeBDataSource("系统值", "LANG_MODULE_UNCERTAINTYCENTER_CONFIG_SYSTEMVALUE", 200);
        }

        public static TypeBDataSource FixedValue
        {
            get { return _FixedValue; }
        }

        public static TypeBDataSource SystemValue
        {
            get { return _SystemValue; }
        }


        /// <summary>
        /// Casting to object avoids recursing into this operator during the null checks. Two nulls
        /// compare equal, one null against an instance compares unequal, and two instances compare
        /// by ID alone.
        /// </summary>
        public static bool operator ==(TypeBDataSource p1, TypeBDataSource p2)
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

        public static bool operator !=(TypeBDataSource p1, TypeBDataSource p2)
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
        /// Reuses ==, so equality is by ID; null and non-TypeBDataSource arguments return false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is TypeBDataSource)
            {
                TypeBDataSource temp = (TypeBDataSource)obj;
                return temp == this;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Hash is by ID, matching Equals, so separate instances with the same ID
        /// hash alike in dictionaries and sets.
        /// </summary>
        public override int GetHashCode()
        {
            return ID.GetHashCode();
        }

        /// <summary>
        /// Null defaults to FixedValue, as does FixedValue's ID (100); SystemValue's ID (200) and
        /// any other number, for example 0, map to SystemValue.
        /// </summary>
        public static TypeBDataSource Parse(int? value)
        {
            if(value == null)
            {
                return TypeBDataSource.FixedValue;
            }

            if (TypeBDataSource.FixedValue.ID == value)
                return TypeBDataSource.FixedValue;
            else if (TypeBDataSource.SystemValue.ID == value)
                return TypeBDataSource.SystemValue;
            else
                return TypeBDataSource.SystemValue;
        }
    }
}
