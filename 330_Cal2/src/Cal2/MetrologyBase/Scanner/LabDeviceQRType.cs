/*
 * Holds a fixed set of kinds that a lab device's code can carry. Each kind has a numeric ID, a
 * name and a localized description. The static constructor builds them once, and read-only
 * properties, two list methods and two Parse overloads hand them out. Equality compares IDs alone,
 * and a lookup that matches nothing yields Unknown, whose ID is 0.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.MetrologyBase.Scanner
{
    public struct LabDeviceQRType
    {
        /// <summary>
        /// == and != compare only this value. GUID is 100, FactoryNo is 300 and LabDeviceNo is 400.
        /// </summary>
        private int _TypeID;
        private string _TypeName;
        private string _Desc;
        private static LabDeviceQRType _Unknown;
        private static LabDeviceQRType _GUID;
        private static LabDeviceQRType _LabDeviceNo;
        private static LabDeviceQRType _FactoryNo;

        static LabDeviceQRType()
        {
            // Descriptions are read from LanguageHelper once, when the type is first used, and
            // then stored. A later language change is not reflected unless Description is set.
            _Unknown = new LabDeviceQRType(0, "", LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));
            _GUID = new LabDeviceQRType(100, "Guid", LanguageHelper.Instance.GetString("LANG_LABDEVICEQRTYPE_GUID"));
            _LabDeviceNo = new LabDeviceQRType(400, "LabDeviceNo", LanguageHelper.Instance.GetString("LANG_LABDEVICEQRTYPE_LABDEVICENO"));
            _FactoryNo = new LabDeviceQRType(300, "FactoryNo", LanguageHelper.Instance.GetString("LANG_LABDEVICEQRTYPE_FACTORYNO"));
        }

        /// <summary>
        /// Returns a new list each call, in the order GUID, LabDeviceNo, FactoryNo. Unknown is not
        /// included.
        /// </summary>
        public static List<LabDeviceQRType> GetAllLabDeviceQRType()
        {
            return new List<LabDeviceQRType>
            { 
                GUID,
                LabDeviceNo,
                FactoryNo
            };
        }

        /// <summary>
        /// Same as GetAllLabDeviceQRType but without GUID.
        /// </summary>
        public static List<LabDeviceQRType> GetAllLabDeviceTextType()
        {
            return new List<LabDeviceQRType>
            { 
                LabDeviceNo,
                FactoryNo
            };
        }

        public int TypeID
        {
            get { return _TypeID; }
            // A setter changes only the struct variable it is called on. The static instances
            // cannot be altered through their getters, because a struct returned from a property
            // is not a variable.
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
                // A default-constructed value has a null description, so it reads Unknown's text.
                // It also has TypeID 0 and therefore compares equal to Unknown.
                if (_Desc == null)
                    _Desc = Unknown._Desc;
                return _Desc;
            }
            set { _Desc = value; }
        }

        private LabDeviceQRType(int id, string name, string desc)
        {
            _TypeID = id;
            _TypeName = name;
            _Desc = desc;
        }

        public static LabDeviceQRType Unknown
        {
            get
            {
                return _Unknown;
            }
        }

        public static LabDeviceQRType GUID
        {
            get
            {
                return _GUID;
            }
        }

        public static LabDeviceQRType LabDeviceNo
        {
            get
            {
                return _LabDeviceNo;
            }
        }

        public static LabDeviceQRType FactoryNo
        {
            get
            {
                return _FactoryNo;
            }
        }

        public override string ToString()
        {
            return Description;
        }

        public static bool operator ==(LabDeviceQRType l1, LabDeviceQRType l2)
        {
            if ((object)l1 != null && (object)l2 != null)
            {
                return l1._TypeID == l2._TypeID;
            }
            else if ((object)l1 == null && (object)l2 == null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool operator !=(LabDeviceQRType l1, LabDeviceQRType l2)
        {
            if ((object)l1 != null && (object)l2 != null)
            {
                return l1._TypeID != l2._TypeID;
            }
            else if ((object)l1 == null && (object)l2 == null)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Matches case-sensitively against "Guid", "LabDeviceNo" and "FactoryNo". Anything else,
        /// such as "guid", "" or null, returns Unknown.
        /// </summary>
        public static LabDeviceQRType Parse(string name)
        {
            if (GUID._TypeName == name)
                return GUID;
            else if (LabDeviceNo._TypeName == name)
                return LabDeviceNo;
            else if (FactoryNo._TypeName == name)
                return FactoryNo;
            else
                return Unknown;
        }

        /// <summary>
        /// IDs 100, 400 and 300 map to their kinds. Every other value, 0 included, returns Unknown.
        /// </summary>
        public static LabDeviceQRType Parse(int id)
        {
            if (GUID._TypeID == id)
                return GUID;
            else if (LabDeviceNo._TypeID == id)
                return LabDeviceNo;
            else if (FactoryNo._TypeID == id)
                return FactoryNo;
            else
                return Unknown;
        }
    }
}
