/*
 * Fixed set of six data-collection modes, each with a numeric id, a display name and a
 * localization resource key. The private constructor is called only from the static constructor,
 * so these six shared instances are the only ones that exist. Parse maps a stored integer id back
 * to its instance. ToString shows the localized text and falls back to Name when the lookup
 * returns nothing.
 */
namespace Cal2.DomainModel.TestConfiguration
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using Cal2.Wpf.ModuleBase.Localization;

    public class UUTDataCollectionMethod
    {
        #region static member
        private static readonly UUTDataCollectionMethod _NA;
        private static UUTDataCollectionMethod _Manual;
        private static UUTDataCollectionMethod _PeerToPeerCommunication;
        private static UUTDataCollectionMethod _MasterSlaveCommunication;
        private static UUTDataCollectionMethod _PeerToPeerMeasurementDevice;
        private static UUTDataCollectionMethod _MeasurementDeviceAndMultiSwitch;

        /// <summary>
        /// The static constructor runs before the first use of any static member, so every static
        /// property returns a built instance. The ids are 0, 10, 20, 25, 30 and 40.
        /// </summary>
        static UUTDataCollectionMethod()
        {
            _NA = new UUTDataCollectionMethod(0, "N/A", "LANG_COMMONTYPE_UNKNOWN");
            _Manual = new UUTDataCollectionMethod(10, "Manual", "LANG_DEVICECOMMUNICATIONMODE_RS232");
            _PeerToPeerCommunication = new UUTDataCollectionMethod(20, "Peer-to-Peer Communication", "LANG_DEVICECOMMUNICATIONMODE_DIRECTCOMMUNICATION");
            _MasterSlaveCommunication = new UUTDataCollectionMethod(25, "Master-slave Communication", "LANG_DEVICECOMMUNICATIONMODE_MASTERSLAVECOMMUNICATION");
            _PeerToPeerMeasurementDevice = new UUTDataCollectionMethod(30, "Peer-to-Peer Measurement Device", "LANG_DEVICECOMMUNICATIONMODE_RS232TOUDP");
            // This is the only mode built with an empty resource key.
            _MeasurementDeviceAndMultiSwitch = new UUTDataCollectionMethod(40, "Measurement Device + MultiSwitch", "");
        }
        #endregion
        private string _ResxKey = "";
        private string _Name = "";
        public static UUTDataCollectionMethod NA    //N/A
        {
            get { return _NA; }
        }
        public static UUTDataCollectionMethod Manual    //Manual
        {
            get { return _Manual; }
        }
        public static UUTDataCollectionMethod PeerToPeerCommunication //one to one
        {
            get { return _PeerToPeerCommunication; }
        }
        public static UUTDataCollectionMethod MasterSlaveCommunication
        {
            get { return _MasterSlaveCommunication; }
        }
        public static UUTDataCollectionMethod PeerToPeerMeasurementDevice   //one to one UDP
        {
            get { return _PeerToPeerMeasurementDevice; }
        }
        public static UUTDataCollectionMethod MeasurementDeviceAndMultiSwitch//one to multi
        {
            get { return _MeasurementDeviceAndMultiSwitch; }
        }
        private int _ID;
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        /// <summary>
        /// Holds the resource key that ToString passes to LanguageHelper.
        /// </summary>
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
        /// <summary>
        /// Instances are shared statics, so setting IsChecked (or ID or Name) on one changes it for
        /// every holder of that mode.
        /// </summary>
        private bool _IsChecked;
        public bool IsChecked
        {
            get { return _IsChecked; }
            set { _IsChecked = value; }
        }
        private UUTDataCollectionMethod(int id, string name, string key)
        {
            _ID = id;
            _Name = name;
            _ResxKey = key;
            _IsChecked = false;
        }
        #region methods
        /// <summary>
        /// Builds a new list on each call, so callers may reorder or trim it without affecting
        /// others. The items themselves are the shared instances, listed in id order.
        /// </summary>
        public static List<UUTDataCollectionMethod> GetAllMethods()
        {
            List<UUTDataCollectionMethod> ls = new List<UUTDataCollectionMethod>()
            {
                NA,
                Manual,
                PeerToPeerCommunication,
                MasterSlaveCommunication,
                PeerToPeerMeasurementDevice,
                MeasurementDeviceAndMultiSwitch
            };
            return ls;
        }
        /// <summary>
        /// Same as GetAllMethods except that NA is left out, giving the five selectable modes.
        /// </summary>
        public static List<UUTDataCollectionMethod> GetAvailableModes()
        {
            List<UUTDataCollectionMethod> ls = new List<UUTDataCollectionMethod>()
            {
                Manual,
                PeerToPeerCommunication,
                MasterSlaveCommunication,
                PeerToPeerMeasurementDevice,
                MeasurementDeviceAndMultiSwitch
            };
            return ls;
        }
        /// <summary>
        /// If the localized lookup returns null or empty, the fixed English Name is shown instead.
        /// </summary>
        public override string ToString()
        {
            string result = LanguageHelper.Instance.GetString(xKey);
            if (string.IsNullOrEmpty(result))
                return Name;
            else
                return result;
        }
        /// <summary>
        /// The class defines no == operator, so o == this compares references. Two values are equal
        /// only when they are the same shared instance, which agrees with the inherited
        /// GetHashCode.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is UUTDataCollectionMethod)
            {
                UUTDataCollectionMethod o = obj as UUTDataCollectionMethod;
                return o == this;
            }
            else
                return false;
        }
       /// <summary>
       /// Case-insensitive name match done by upper-casing both sides. For example, "manual"
       /// matches Manual. A null value throws NullReferenceException.
       /// </summary>
       public bool IsEquals(string value)
        {
            string n = value.ToUpper(); 
            return n == this.Name.ToUpper();
        }
        public bool IsEquals(int value)
        {
            return value == ID;
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        #endregion

        /// <summary>
        /// Returns the first mode whose ID equals id, or null if none does. For example, Parse(30)
        /// gives PeerToPeerMeasurementDevice and Parse(15) gives null.
        /// </summary>
        public static UUTDataCollectionMethod Parse(int id)
        {
            var ds = from d in GetAllMethods() where d.ID == id select d;
            if (ds == null) return null;
            var dds = ds.ToArray();
            return dds.Length == 0 ? null : dds[0];
        }
    }
}
