/*
 * Models serial port server types as a fixed set of instances built once in the static
 * constructor. Each instance carries a numeric ID, a display name and a resource key for localized
 * text. Callers get instances through the static properties, list them with GetAllModes or
 * GetAvailableModes, or map a stored number back with Parse. Equals and both equality operators
 * compare IDs only. IsChecked is per-instance state, shared by every caller that holds the same
 * static instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Core.Interfaces;

namespace Cal2.Device.Communications
{
    [Serializable]
    public class SerialPortServerType : ICheckedObject
    {
        private static readonly SerialPortServerType _NA;
        private static SerialPortServerType _HUTOME;
        
        public static SerialPortServerType NA
        {
            get { return SerialPortServerType._NA; }
        }

        public static SerialPortServerType HUTOME
        {
            get { return SerialPortServerType._HUTOME; }
        }
       
        static SerialPortServerType()
        {
            // The constructor replaces each name with the localized text whenever LanguageHelper
            // returns a non-empty string for the key, so "N/A" and "HUTOME" only appear as
            // fallbacks.
            SerialPortServerType._NA = new SerialPortServerType(0, "N/A", "LANG_DEVICESerialPortServerType_UNKNOWN");
            SerialPortServerType._HUTOME = new SerialPortServerType(1, "HUTOME", "LANG_DEVICESerialPortServerType_HUTOME");
        }

        int _ID;
        private string _ResxKey = "";
        private string _Name = "";
        private bool _IsChecked;

        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public string xKey
        {
            get { return _ResxKey; }
            set { _ResxKey = value; }
        }

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public bool IsChecked
        {
            get { return _IsChecked; }
            set { _IsChecked = value; }
        }

        /// <summary>
        /// Private, so the two static instances are the only ones that exist, and the resource
        /// lookup for the name runs once, during type initialization.
        /// </summary>
        private SerialPortServerType(int id, string name, string key)
        {
            this._ID = id;
            this._Name = name;
            _ResxKey = key;
            string value = LanguageHelper.Instance.GetString(_ResxKey);
            if (!string.IsNullOrEmpty(value))
            {
                _Name = value;
            }
            this._IsChecked = false;
        }

        public static List<SerialPortServerType> GetAllModes()
        {
            List<SerialPortServerType> allModes = new List<SerialPortServerType>()
            {
                SerialPortServerType.NA, 
                SerialPortServerType.HUTOME
            };

            return allModes;
        }

        /// <summary>
        /// Leaves out NA, so lists built from this offer only HUTOME, while GetAllModes still
        /// covers ID 0 for Parse.
        /// </summary>
        public static List<SerialPortServerType> GetAvailableModes()
        {
            List<SerialPortServerType> allModes = new List<SerialPortServerType>()
            {
                SerialPortServerType.HUTOME
            };

            return allModes;
        }

        public override string ToString()
        {
            // The key is looked up again on each call instead of reusing the constructor's result,
            // and an empty lookup falls back to Name.
            string value = LanguageHelper.Instance.GetString(xKey);
            if (string.IsNullOrEmpty(value)) return Name;
            return value;
        }

        public static bool operator ==(SerialPortServerType r1, SerialPortServerType r2)
        {
            return r1.ID == r2.ID;
        }

        public static bool operator !=(SerialPortServerType r1, SerialPortServerType r2)
        {
            return (r1.ID != r2.ID);
        }

        public override bool Equals(object obj)
        {
            if (obj is SerialPortServerType)
            {
                SerialPortServerType commMode = (SerialPortServerType)obj;
                return commMode == this;
            }
            return false;
        }

        public bool IsEquals(string value)
        {
            // Case-insensitive match against Name, which may hold localized text rather than the
            // fallback, so "hutome" matches HUTOME only while no translation has replaced its
            // Name.
            string u = value.ToUpper();
            return u == this.Name.ToUpper();

        }

        public bool IsEquals(int value)
        {
            return value == ID;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static SerialPortServerType Parse(int id)
        {
            // Searches GetAllModes, so 0 yields NA, 1 yields HUTOME and any other ID yields null.
            var result = GetAllModes().Where(c => (c.ID == id));
            if (result == null) return null;
            var array = result.ToArray();
            return array.Length == 0 ? null : array[0];
        }

    }
}
