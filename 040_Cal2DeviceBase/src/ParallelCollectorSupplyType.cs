/*
 * Defines three fixed supply-type instances, Unknown, Current and Voltage, that work like an enum.
 * Each carries an ID, a localized name, a resource key and a ';'-separated "device:number"
 * ModelValue. They are built once in the static constructor and handed out through static
 * properties, GetAllTypes, GetAvailableTypes and Parse. Equality is by reference, so copies built
 * with the public constructor or by deserialization match only through ID or IsEquals.
 */
using Cal2.Core.Interfaces;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Cal2.Device.Base
{
    /// <summary>
    /// DUT供电类型
    /// </summary>
    [Serializable]
    public class ParallelCollectorSupplyType : ICheckedObject
    {
        private static readonly ParallelCollectorSupplyType _Unknown;
        private static ParallelCollectorSupplyType _Current;
        private static ParallelCollectorSupplyType _Voltage;

        private int _ID;

        private bool _IsChecked;

        private string _ResxKey = "";
        private string _Name = "";
        private string _ModelValue = "";

        public static ParallelCollectorSupplyType Unknown
        {
            get { return _Unknown; }
        }

        public static ParallelCollectorSupplyType Current
        {
            get { return _Current; }
        }

        public static ParallelCollectorSupplyType Voltage
        {
            get { return _Voltage; }
        }

        static ParallelCollectorSupplyType()
        {
            // Unknown uses ID -1 rather than 0, so an instance from the public constructor, whose
            // ID is 0, matches none of the three. Parse(-1) returns Unknown.
            _Unknown = new ParallelCollectorSupplyType(-1, "---", "", "");
            // The ModelValue numbers are 0 for Current and 1 for Voltage, so
            // GetSupplyTypeID("ConST976") yields those. The IDs 10 and 20 are what Parse and
            // IsEquals(int) use.
            _Current  = new ParallelCollectorSupplyType(10, "Current", "LANG_PARALLELDUTSUPPLYTYPE_CURRENT", "ConST976:0");
            _Voltage = new ParallelCollectorSupplyType(20, "Voltage", "LANG_PARALLELDUTSUPPLYTYPE_VOLTAGE", "ConST976:1");
        }

        /// <summary>
        /// This gives ID 0 and empty strings, and the result is never Equals to a static instance.
        /// </summary>
        public ParallelCollectorSupplyType()
        {

        }

        private ParallelCollectorSupplyType(int id, string name, string key, string modelValue)
        {
            this._ID = id;
            this._Name = name;
            this._ResxKey = key;
            // The name is localized once here. A non-empty translation overwrites the name passed
            // in, such as "Current".
            string tString = LanguageHelper.Instance.GetString(this._ResxKey);
            if (!string.IsNullOrEmpty(tString))
            {
                this._Name = tString;
            }
            this._ModelValue = modelValue;
            this._IsChecked = false;
        }

        /// <summary>
        /// Each call builds a new list with Unknown last. GetAvailableTypes gives the same list
        /// without Unknown.
        /// </summary>
        public static List<ParallelCollectorSupplyType> GetAllTypes()
        {
            List<ParallelCollectorSupplyType> lTypeList = new List<ParallelCollectorSupplyType>() { Current, Voltage, Unknown };
            return lTypeList;
        }

        public static List<ParallelCollectorSupplyType> GetAvailableTypes()
        {
            List<ParallelCollectorSupplyType> lTypeList = new List<ParallelCollectorSupplyType>() { Current, Voltage };
            return lTypeList;
        }

        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        public string xKey
        {
            get { return this._ResxKey; }
            set { this._ResxKey = value; }
        }
        public string Name
        {
            get { return this._Name; }
            set { _Name = value; }
        }
        public string ModelValue
        {
            get { return this._ModelValue; }
            set { this._ModelValue = value; }
        }

        public bool IsChecked
        {
            get { return this._IsChecked; }
            set { this._IsChecked = value; }
        }

        /// <summary>
        /// The key is looked up on every call. If the lookup returns nothing, ToString falls back
        /// to Name, which keeps the text fixed when the instance was built.
        /// </summary>
        public override string ToString()
        {
            string tString = LanguageHelper.Instance.GetString(this.xKey);
            if (string.IsNullOrEmpty(tString))
                return Name;
            else
                return tString;
        }

        /// <summary>
        /// There is no == overload here, so this is a reference comparison, and GetHashCode matches
        /// it.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is ParallelCollectorSupplyType)
            {
                ParallelCollectorSupplyType other = (ParallelCollectorSupplyType)obj;
                return other == this;
            }
            else
                return false;
        }
        /// <summary>
        /// This compares, ignoring case, with Name, which may be translated, so "current" matches
        /// only when Name is still the untranslated text. A null value throws.
        /// </summary>
        public bool IsEquals(string value)
        {
            string v = value.ToUpper();
            return v == this.Name.ToUpper();
        }
        public bool IsEquals(int value)
        {
            return value == this.ID;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// The model argument is not consulted. The result is the parsed number of the first entry
        /// with a numeric part, so Voltage gives 1 and Unknown, with an empty ModelValue, gives
        /// -9999.
        /// </summary>
        public int GetDeviceTypeID(string model)
        {
            string[] modelStrs = this.ModelValue.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
            if (null == modelStrs || modelStrs.Length == 0)
                return -9999;
            for (int i = 0; i < modelStrs.Length; i++)
            {
                string[] modelStr = modelStrs[i].Split(new char[] { ':' });
                // A malformed entry without ':' stops the search with -9999 rather than being
                // skipped.
                if (null == modelStr || modelStr.Length < 2)
                    return -9999;
                int newID;
                if (int.TryParse(modelStr[1], out newID))
                    return newID;
            }
            return -9999;
        }

        /// <summary>
        /// Case-insensitive match on the text before ':', returning the number after it; a null
        /// deviceID throws once an entry is reached.
        /// </summary>
        public int GetSupplyTypeID(string deviceID)
        {
            // Splitting with RemoveEmptyEntries drops empty pieces such as those from a trailing
            // ';'. An empty ModelValue yields no entries and returns -9999.
            string[] modelStrs = this.ModelValue.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
            if (null == modelStrs || modelStrs.Length == 0)
                return -9999;
            for (int i = 0; i < modelStrs.Length; i++)
            {
                string[] modelStr = modelStrs[i].Split(new char[] { ':' });
                if (null == modelStr || modelStr.Length < 2)
                    return -9999;
                if (modelStr[0].ToUpper().Equals(deviceID.ToUpper()))
                {
                    int newID;
                    if (int.TryParse(modelStr[1], out newID))
                        return newID;
                }
            }
            return -9999;
        }

        /// <summary>
        /// Searches GetAllTypes, Unknown included, and returns the first instance with that ID. Any
        /// other ID, for example 0, gives null.
        /// </summary>
        public static ParallelCollectorSupplyType Parse(int id)
        {
            var r = from c in GetAllTypes() where c.ID == id select c;
            if (r == null)
                return null;
            var list = r.ToArray();
            if (list.Length == 0)
                return null;
            else
                return list[0];
        }
    }
}
