/*
 * Defines a fixed set of measure-range instances that act like an enum but also carry a display
 * name, a localization key and a ModelValue string. ModelValue holds ';'-separated "device:number"
 * entries. The static constructor builds every instance once, and GetAllTypes, GetAvailableTypes
 * and Parse give them out. Equality is by reference, so only the static instances compare equal to
 * themselves. Any separately built or deserialized copy should be compared through ID or IsEquals.
 * GetDeviceTypeID and GetMeasureTypeID read the number after ':' in ModelValue.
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
    /// DUT测量类型
    /// </summary>
    [Serializable]
    public class ParallelCollectorDUTMeasureType : ICheckedObject
    {
        /// <summary>
        /// Only _Unknown is readonly. The other backing fields are private and are written only by
        /// the static constructor, so the public properties still return the same instances for the
        /// life of the process.
        /// </summary>
        private static readonly ParallelCollectorDUTMeasureType _Unknown;
        private static ParallelCollectorDUTMeasureType _Type_30mA;
        private static ParallelCollectorDUTMeasureType _Type_300mV;
        private static ParallelCollectorDUTMeasureType _Type_2V;
        private static ParallelCollectorDUTMeasureType _Type_12V;
        private static ParallelCollectorDUTMeasureType _Type_12V_Transmitter;
        private static ParallelCollectorDUTMeasureType _Type_40V;
        private static ParallelCollectorDUTMeasureType _Type_Hz;
        private static ParallelCollectorDUTMeasureType _Type_Switch;
        private static ParallelCollectorDUTMeasureType _Type_Pulse;
        private static ParallelCollectorDUTMeasureType _Type_Temperature_PT100;
        private static ParallelCollectorDUTMeasureType _Type_Resistance;

        private int _ID;

        private bool _IsChecked;

        private string _ResxKey = "";
        private string _Name = "";
        private string _ModelValue = "";

        public static ParallelCollectorDUTMeasureType Unknown
        {
            get { return _Unknown; }
        }

        public static ParallelCollectorDUTMeasureType Type_30mA
        {
            get { return _Type_30mA; }
        }

        public static ParallelCollectorDUTMeasureType Type_300mV
        {
            get { return _Type_300mV; }
        }

        public static ParallelCollectorDUTMeasureType Type_2V
        {
            get { return _Type_2V; }
        }

        public static ParallelCollectorDUTMeasureType Type_12V
        {
            get { return _Type_12V; }
        }

        public static ParallelCollectorDUTMeasureType Type_12V_Transmitter
        {
            get { return _Type_12V_Transmitter; }
        }

        public static ParallelCollectorDUTMeasureType Type_40V
        {
            get { return _Type_40V; }
        }

        public static ParallelCollectorDUTMeasureType Type_Hz
        {
            get { return _Type_Hz; }
        }

        public static ParallelCollectorDUTMeasureType Type_Switch
        {
            get { return _Type_Switch; }
        }

        public static ParallelCollectorDUTMeasureType Type_Pulse
        {
            get { return _Type_Pulse; }
        }

        public static ParallelCollectorDUTMeasureType Type_Temperature_PT100
        {
            get { return _Type_Temperature_PT100; }
        }

        public static ParallelCollectorDUTMeasureType Type_Resistance
        {
            get { return _Type_Resistance; }
        }

        /// <summary>
        /// Runs once, before the first static member is used, so LanguageHelper.Instance must be
        /// usable by then. Names stay localized in the language active at that moment.
        /// </summary>
        static ParallelCollectorDUTMeasureType()
        {
            _Unknown = new ParallelCollectorDUTMeasureType(0, "Unknown", "LANG_COMMONTYPE_UNKNOWN", "");
            _Type_30mA = new ParallelCollectorDUTMeasureType(10, "-30~30mA", "LANG_PARALLELDUTMEASURETYPE_30MA", "ConST976:0");
            _Type_300mV = new ParallelCollectorDUTMeasureType(20, "-300~300mV", "LANG_PARALLELDUTMEASURETYPE_300MV", "ConST976:1");
            _Type_2V = new ParallelCollectorDUTMeasureType(30, "-2000~2000mV", "LANG_PARALLELDUTMEASURETYPE_2V", "ConST976:2");
            _Type_12V = new ParallelCollectorDUTMeasureType(40, "-12000~12000mV", "LANG_PARALLELDUTMEASURETYPE_12V", "ConST976:3");
            _Type_40V = new ParallelCollectorDUTMeasureType(50, "-40000~40000mV", "LANG_PARALLELDUTMEASURETYPE_40V", "ConST976:4");
            _Type_Hz = new ParallelCollectorDUTMeasureType(60, "1Hz~100kHz", "LANG_PARALLELDUTMEASURETYPE_HZ", "ConST976:5");
            _Type_Switch = new ParallelCollectorDUTMeasureType(70, "On/Off", "LANG_PARALLELDUTMEASURETYPE_SWITCH", "ConST976:6");
            _Type_Pulse = new ParallelCollectorDUTMeasureType(80, "Pulse", "LANG_PARALLELDUTMEASURETYPE_PULSE", "ConST976:7");
            // This shares "ConST976:3" with Type_12V, so the number returned by GetMeasureTypeID
            // cannot tell the two apart.
            _Type_12V_Transmitter = new ParallelCollectorDUTMeasureType(90, "-12~12V", "LANG_PARALLELDUTMEASURETYPE_12V_Transmitter", "ConST976:3");
            // This entry, like Type_Resistance, shares "ConST976:0" with Type_30mA. The 8000-range
            // IDs keep them separate in Parse and in ID checks.
            _Type_Temperature_PT100 =  new ParallelCollectorDUTMeasureType(8010, "-100~500℃", "LANG_PARALLELDUTMEASURETYPE_TEMPERATURE_PT100", "ConST976:0");
            _Type_Resistance = new ParallelCollectorDUTMeasureType(8020, "(0~300℃)Ω", "LANG_PARALLELDUTMEASURETYPE_RESISTANCE", "ConST976:0");

        }

        /// <summary>
        /// An instance built here has ID 0, which is Unknown's ID, and empty strings. It is never
        /// Equals to any static instance, though IsEquals(0) and Parse(ID) still match by number.
        /// </summary>
        public ParallelCollectorDUTMeasureType()
        {

        }

        private ParallelCollectorDUTMeasureType(int id, string name, string key, string modelValue)
        {
            this._ID = id;
            this._Name = name;
            this._ResxKey = key;
            // A non-empty translation replaces the fallback name passed in. Otherwise the built-in
            // text such as "-30~30mA" stays as Name.
            string tString = LanguageHelper.Instance.GetString(this._ResxKey);
            if (!string.IsNullOrEmpty(tString))
            {
                this._Name = tString;
            }
            this._ModelValue = modelValue;
            this._IsChecked = false;
        }

        /// <summary>
        /// Each call returns a new list, so callers may change it freely. This one ends with
        /// Unknown, and Parse searches it.
        /// </summary>
        public static List<ParallelCollectorDUTMeasureType> GetAllTypes()
        {
            List<ParallelCollectorDUTMeasureType> lTypeList = new List<ParallelCollectorDUTMeasureType>() { Type_30mA, Type_300mV, Type_2V, Type_12V,Type_12V_Transmitter, Type_40V, Type_Hz, Type_Switch, Type_Pulse ,Type_Temperature_PT100,Type_Resistance, Unknown };
            return lTypeList;
        }

        /// <summary>
        /// This is the same order as GetAllTypes without Unknown.
        /// </summary>
        public static List<ParallelCollectorDUTMeasureType> GetAvailableTypes()
        {
            List<ParallelCollectorDUTMeasureType> lTypeList = new List<ParallelCollectorDUTMeasureType>() { Type_30mA, Type_300mV, Type_2V, Type_12V, Type_12V_Transmitter, Type_40V, Type_Hz, Type_Switch, Type_Pulse, Type_Temperature_PT100, Type_Resistance };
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
        /// The key is looked up again on every call, so the text can differ from Name, which was
        /// fixed when the instance was built. If the lookup returns nothing, Name is used.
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
        /// With no == overload on this class, `other == this` compares references. Two objects with
        /// the same ID but built separately are therefore not equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is ParallelCollectorDUTMeasureType)
            {
                ParallelCollectorDUTMeasureType other = (ParallelCollectorDUTMeasureType)obj;
                return other == this;
            }
            else
                return false;
        }

        /// <summary>
        /// This compares against Name, which may be a translated string, so the same input can
        /// match in one UI language and not in another. A null value throws.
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

        /// <summary>
        /// This hash is based on the object reference, which matches Equals being reference-based.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Returns the number after ':' from the first entry whose number parses. For example,
        /// "ConST976:4" gives 4. The model argument takes no part in the match. An empty
        /// ModelValue, as for Unknown, gives -9999.
        /// </summary>
        public int GetDeviceTypeID(string model)
        {
            string[] modelStrs = this.ModelValue.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
            if (null == modelStrs || modelStrs.Length == 0)
                return -9999;
            for (int i = 0; i < modelStrs.Length; i++)
            {
                string[] modelStr = modelStrs[i].Split(new char[] { ':' });
                // An entry without ':' ends the search with -9999 at once, even if a later entry
                // is well formed.
                if (null == modelStr || modelStr.Length < 2)
                    return -9999;
                int newID;
                if (int.TryParse(modelStr[1], out newID))
                    return newID;
            }
            return -9999;
        }

        /// <summary>
        /// Matches deviceID against the text before ':' case-insensitively and returns the number
        /// after it, e.g. "ConST976:1" with "ConST976" gives 1; otherwise -9999.
        /// </summary>
        public int GetMeasureTypeID(string deviceID)
        {
            string[] modelStrs = this.ModelValue.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
            if (null == modelStrs || modelStrs.Length == 0)
                return -9999;
            for (int i = 0; i < modelStrs.Length; i++)
            {
                string[] modelStr = modelStrs[i].Split(new char[] { ':' });
                if (null == modelStr || modelStr.Length < 2)
                    return -9999;
                // A null deviceID throws here once the first well-formed entry is reached. If the
                // name matches but the number does not parse, the loop goes on to the next entry.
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
        /// Returns the first instance in GetAllTypes with that ID, or null when none matches. For
        /// example, Parse(8010) gives Type_Temperature_PT100 and Parse(5) gives null.
        /// </summary>
        public static ParallelCollectorDUTMeasureType Parse(int id)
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
