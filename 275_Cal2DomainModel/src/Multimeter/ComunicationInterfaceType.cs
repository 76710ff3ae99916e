/*
 * Defines a closed set of two communication interface kinds, None with ID 1 and Exist with ID 2,
 * which the static constructor builds once with localized descriptions. The private constructor
 * stops other code from making new values. GetComunicationInterfaceTypes returns a new collection
 * of the two shared instances on every call, so adding to that collection leaves the set
 * unchanged. ToString shows the description, and the == and != operators compare IDs.
 */
using System;
using System.Text;
using System.Collections.ObjectModel;

using Cal2.Wpf.ModuleBase.Localization;


namespace Cal2.DomainModel.Multimeter
{
    [Serializable]
    public class ComunicationInterfaceType
    {
        private int _ID;
        private string _Name;
        private string _Description;

        private static ComunicationInterfaceType _None;
        private static ComunicationInterfaceType _Exist;

        static ComunicationInterfaceType()
        {
            // The descriptions are read from LanguageHelper when the type is first used and are
            // not refreshed by this class afterwards, so they keep the language that was active at
            // that moment.
            _None = new ComunicationInterfaceType(1, "None", LanguageHelper.Instance.GetString("LANG_COMMON_NONE"));
            _Exist = new ComunicationInterfaceType(2, "Exist", LanguageHelper.Instance.GetString("LANG_COMMON_EXIST"));
        }

        public static ObservableCollection<ComunicationInterfaceType> GetComunicationInterfaceTypes()
        {
            return new ObservableCollection<ComunicationInterfaceType>
            {
                None, Exist
            };
        }

        #region Properties
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public string Description
        {
            get { return _Description; }
            set { _Description = value; }

        }

        public static ComunicationInterfaceType None { get { return _None; } }
        public static ComunicationInterfaceType Exist { get { return _Exist; } }
        #endregion

        private ComunicationInterfaceType(int id, string name, string desc)
        {
            this._ID = id;
            this._Name = name;
            this._Description = desc;
        }

        public override string ToString()
        {
            return Description;
        }

        /// <summary>
        /// Equals and GetHashCode keep the reference identity of object, so Equals and hashed
        /// collections match only the same instance, while == matches any two values with the same
        /// ID.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator ==(ComunicationInterfaceType p1, ComunicationInterfaceType p2)
        {
            // The casts to object avoid calling this operator again. Two nulls are equal, and a
            // null compared with a non-null value is not.
            if ((object)p1 != null && (object)p2 != null)
            {
                return p1.ID == p2.ID;
            }
            else if ((object)p1 == null && (object)p2 == null)
                return true;
            else
                return false;
        }

        public static bool operator !=(ComunicationInterfaceType p1, ComunicationInterfaceType p2)
        {
            if ((object)p1 != null && (object)p2 != null)
                return !(p1.ID == p2.ID);
            else if ((object)p1 == null && (object)p2 == null)
                return false;
            else
                return true;
        }
    }
}
