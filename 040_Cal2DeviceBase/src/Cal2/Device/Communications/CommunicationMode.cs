/*
 * Defines a fixed set of communication modes as shared static instances, each with a numeric ID,
 * an English fallback name and a localization key. The static constructor builds all twelve before
 * any member is used. Each constructor call replaces the fallback name with the translated text
 * when LanguageHelper has one. GetAllModes and GetAvailableModes hand out lists of these same
 * instances, and the two Parse overloads search GetAllModes by ID or by name. Callers compare
 * modes by reference, which works because the private constructor keeps the twelve built here as
 * the only instances the shown code creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Core.Interfaces;

namespace Cal2.Device.Communications
{
    /// <summary>
    /// A deserialized copy would be a separate object, and the reference-based Equals would not
    /// match it with the shared instance of the same ID.
    /// </summary>
    [Serializable]
    public class CommunicationMode : ICheckedObject
    {
        private static readonly CommunicationMode _Default;
        private static readonly CommunicationMode _NA;
        private static CommunicationMode _SerialPort;
        private static CommunicationMode _NETWORK;
        private static CommunicationMode _ZIGBEE;
        private static CommunicationMode _HostToRelay;
        private static readonly CommunicationMode _USB;
        private static readonly CommunicationMode _Cascade;
        private static readonly CommunicationMode _Custom;
        private static readonly CommunicationMode _Bluetooth;
        private static readonly CommunicationMode _TDAP;
        private static readonly CommunicationMode _GPIB;

        public static CommunicationMode Default
        {
            get { return CommunicationMode._Default; }
        }

        public static CommunicationMode NA
        {
            get { return CommunicationMode._NA; }
        }

        public static CommunicationMode SerialPort
        {
            get { return CommunicationMode._SerialPort; }
        }

        public static CommunicationMode Network
        {
            get { return CommunicationMode._NETWORK; }
        }

        public static CommunicationMode ZIGBEE
        {
            get { return CommunicationMode._ZIGBEE; }
        }

        public static CommunicationMode HostToRelay
        {
            get { return _HostToRelay; }
        }

        public static CommunicationMode USB
        {
            get { return CommunicationMode._USB; }
        }

        public static CommunicationMode Cascade
        {
            get { return CommunicationMode._Cascade; }
        }

        public static CommunicationMode Custom
        {
            get { return CommunicationMode._Custom; }
        }

        public static CommunicationMode Bluetooth
        {
            get { return CommunicationMode._Bluetooth; }
        }

        public static CommunicationMode TDAP
        {
            get { return CommunicationMode._TDAP; }
        }
        public static CommunicationMode GPIB
        {
            get { return CommunicationMode._GPIB; }
        }
        
        /// <summary>
        /// Runs once, before the first use of any static member. Each constructor call below goes
        /// through LanguageHelper.Instance, so that helper must be usable at that moment. IDs step
        /// by 100 from SerialPort (100) to GPIB (1000), with Default at -100 and NA at 0.
        /// </summary>
        static CommunicationMode()
        {
            CommunicationMode._Default = new CommunicationMode(-100, "Default", "LANG_DEVICECOMMUNICATIONMODE_DEFAULT");
            CommunicationMode._NA = new CommunicationMode(0, "Unknown", "LANG_COMMONTYPE_UNKNOWN");
            CommunicationMode._SerialPort = new CommunicationMode(100, "SerialPort", "LANG_DEVICECOMMUNICATIONMODE_RS232");
            CommunicationMode._NETWORK = new CommunicationMode(200, "Network", "LANG_DEVICECOMMUNICATIONMODE_NETWORK");
            CommunicationMode._HostToRelay = new CommunicationMode(300, "Host to relay", "LANG_DEVICECOMMUNICATIONMODE_HOSTTORELAY");
            CommunicationMode._ZIGBEE = new CommunicationMode(400, "ZigBee", "LANG_DEVICECOMMUNICATIONMODE_ZIGBEE");
            CommunicationMode._USB = new CommunicationMode(500, "USB", "LANG_DEVICECOMMUNICATIONMODE_USB");
            CommunicationMode._Cascade = new CommunicationMode(600, "Cascade", "LANG_DEVICECOMMUNICATIONMODE_CASCADE");
            CommunicationMode._Custom = new CommunicationMode(700, "Custom", "LANG_MODULE_RDEVICE_CUSTOM");
            CommunicationMode._Bluetooth = new CommunicationMode(800, "Bluetooth", "LANG_DEVICECOMMUNICATIONMODE_BLE");
            CommunicationMode._TDAP = new CommunicationMode(900, "TDAP", "LANG_DEVICECOMMUNICATIONMODE_TDAP");
            CommunicationMode._GPIB = new CommunicationMode(1000, "GPIB", "LANG_DEVICECOMMUNICATIONMODE_GPIB");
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

        /// <summary>
        /// IsChecked lives on the shared instance. Checking a mode in one list therefore checks it
        /// in every list and for every caller that holds that mode.
        /// </summary>
        public bool IsChecked
        {
            get { return _IsChecked; }
            set { _IsChecked = value; }
        }

        /// <summary>
        /// Name ends up as the translation found at type initialization, or as the given English
        /// name when the lookup returns null or empty. For example, if no text exists for the USB
        /// key, Name stays "USB".
        /// </summary>
        private CommunicationMode(int id, string name, string key)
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

        /// <summary>
        /// Returns a new list on each call, in display order rather than ID order (USB comes before
        /// HostToRelay). Callers may reorder or trim it without affecting others, but the elements
        /// themselves are the shared instances.
        /// </summary>
        public static List<CommunicationMode> GetAllModes()
        {
            List<CommunicationMode> allModes = new List<CommunicationMode>()
            {
                CommunicationMode.Default,
                CommunicationMode.NA, 
                CommunicationMode.SerialPort,
                CommunicationMode.Network,
                CommunicationMode.USB, 
                CommunicationMode.HostToRelay, 
                CommunicationMode.ZIGBEE,
                CommunicationMode.Cascade,
                CommunicationMode.Custom,
                CommunicationMode.Bluetooth,
                CommunicationMode.TDAP,
                CommunicationMode.GPIB
            };

            return allModes;
        }

        /// <summary>
        /// Leaves out Default, NA, Bluetooth, TDAP and GPIB; Parse still finds those modes because
        /// it searches GetAllModes.
        /// </summary>
        public static List<CommunicationMode> GetAvailableModes()
        {
            List<CommunicationMode> allModes = new List<CommunicationMode>()
            {
                CommunicationMode.SerialPort,
                CommunicationMode.Network,
                CommunicationMode.USB, 
                CommunicationMode.HostToRelay, 
                CommunicationMode.ZIGBEE,
                CommunicationMode.Cascade,
                CommunicationMode.Custom
            };

            return allModes;
        }

        /// <summary>
        /// Looks the key up again on each call, so the text follows the language in effect now,
        /// while Name keeps the text from type initialization.
        /// </summary>
        public override string ToString()
        {
            string value = LanguageHelper.Instance.GetString(xKey);
            if (string.IsNullOrEmpty(value)) return Name;
            return value;
        }

        /// <summary>
        /// CommunicationMode defines no == operator, so this compares references: only the very
        /// same instance is equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is CommunicationMode)
            {
                CommunicationMode commMode = (CommunicationMode)obj;
                return commMode == this;
            }
            return false;
        }

        /// <summary>
        /// Case-insensitive comparison with Name; value must not be null. Because Name may hold
        /// translated text, the match uses the language that was active at type initialization. For
        /// example, "usb" matches the USB mode when no translation replaced "USB".
        /// </summary>
        public bool IsEquals(string value)
        {
            string u = value.ToUpper();
            return u == this.Name.ToUpper();
        }

        public bool IsEquals(int value)
        {
            return value == ID;
        }

        /// <summary>
        /// Uses object's reference-based hash, in line with the reference-based Equals above.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Returns the first mode with this ID, or null when none matches. For example, Parse(500)
        /// gives USB and Parse(150) gives null.
        /// </summary>
        public static CommunicationMode Parse(int id)
        {
            var result = GetAllModes().Where(c => (c.ID == id));
            if (result == null) return null;
            var array = result.ToArray();
            return array.Length == 0 ? null : array[0];
        }

        /// <summary>
        /// Goes through IsEquals, so the search is case-insensitive against each Name. A null name
        /// throws inside IsEquals, and an unmatched name gives null.
        /// </summary>
        public static CommunicationMode Parse(string name)
        {
            var result = GetAllModes().Where(c => (c.IsEquals(name)));
            if (result == null) return null;
            var array = result.ToArray();
            return array.Length == 0 ? null : array[0];
        }
    }
}
