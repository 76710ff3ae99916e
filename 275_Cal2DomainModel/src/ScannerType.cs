/*
 * A value-type enumeration of barcode and device input kinds. Each static instance pairs a numeric
 * TypeID, a fixed TypeName used by Parse and a localized description used for display. The statics
 * are built when the type is first used, so descriptions take the language that is active at that
 * moment. Two methods return fixed subsets as fresh collections. Equality compares TypeID only.
 */
using System.Collections.ObjectModel;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel
{
    public struct ScannerType
    {
        /// <summary>
        /// 用以表示条码扫描仪的类型
        /// </summary>
        #region [Barcode Scanner Types]

        private int _TypeID;

        private string _TypeName;

        private string _Desc;

        /// <summary>
        /// Unknown (ID 0) is what Parse returns for an unrecognized name, and its description fills
        /// in for instances whose description is null.
        /// </summary>
        private static ScannerType _Unknown = new ScannerType(0, "Unknown", LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));

        private static ScannerType _UnEnable = new ScannerType(5, "UnEnable", LanguageHelper.Instance.GetString("LANG_SCANNERTYPE_UNENABLE"));
        private static ScannerType _MS1690 = new ScannerType(10, "MS1690", LanguageHelper.Instance.GetString("LANG_SCANNERTYPE_MS1690"));
        private static ScannerType _Xenon1900 = new ScannerType(20, "Xenon1900", LanguageHelper.Instance.GetString("LANG_SCANNERTYPE_XENON1900"));
        private static ScannerType _Xenon1902;

        private static ScannerType _Xenon_HID = new ScannerType(30, "USB-HID", LanguageHelper.Instance.GetString("LANG_SCANNERTYPE_USBHID"));
        private static ScannerType _USB_Keyboard = new ScannerType(40, "USB-Keyboard", LanguageHelper.Instance.GetString("LANG_SCANNERTYPE_USBKEYBOARD"));

        private static ScannerType _SerialPortScanner = new ScannerType(50, "SerialPortScanner", LanguageHelper.Instance.GetString("LANG_MODULESETTINGS_GENERAL_OTHERS"));


        // read data from device(scanner/ display...) through usb.
        private static ScannerType _USBDevice = new ScannerType(60, "USBDevice", LanguageHelper.Instance.GetString("LANG_DEVICECOMMUNICATIONMODE_USB"));

        // read data from device(scanner/ display...) through serial port.
        private static ScannerType _SerialPortDevice = new ScannerType(70, "SerialPortDevice", LanguageHelper.Instance.GetString("LANG_DEVICECOMMUNICATIONMODE_RS232"));

        // read data from USB camera.
        private static ScannerType _WebCamScanner = new ScannerType(80, "WebCamScanner", LanguageHelper.Instance.GetString("LANG_SCANNERTYPE_WEBCAM"));
        #endregion

        /// <summary>
        /// Returns four kinds: UnEnable, USBDevice, SerialPortDevice and WebCamScanner. MS1690,
        /// Xenon1900 and SerialPortScanner are in the serial list instead, and Xenon_HID,
        /// USB_Keyboard and Unknown are in neither. A new collection is built per call, so callers
        /// can modify it freely.
        /// </summary>
        public static ObservableCollection<ScannerType> GetAllScannerTypeList()
        {
            return new ObservableCollection<ScannerType>()
            {
                UnEnable,
                USBDevice,
                SerialPortDevice,
                WebCamScanner,                
            };
        }

        public static ObservableCollection<ScannerType> GetSerialPortScannerTypeList()
        {
            // Holds the three serial kinds. Like the method above, it returns a new collection
            // each time.
            return new ObservableCollection<ScannerType>()
            {
                MS1690,
                Xenon1900,
                SerialPortScanner
            };
        }

        public int TypeID
        {
            get
            {
                return _TypeID;
            }
            set
            {
                _TypeID = value;
            }
        }

        public string TypeName
        {
            get
            {
                return _TypeName;
            }
            set
            {
                _TypeName = value;
            }
        }

        public string Description
        {
            get
            {
                // A default-constructed ScannerType has a null _Desc, so it borrows Unknown's
                // description. The borrowed text is then cached in this copy of the struct.
                if (_Desc == null) _Desc = Unknown.Description;
                return _Desc;
            }
            set
            {
                _Desc = value;
            }
        }
       
        public static ScannerType Unknown
        {
            get
            {
                return _Unknown;
            }
        }

        public static ScannerType UnEnable
        {
            get
            {
                return _UnEnable;
            }
        }

        public static ScannerType MS1690
        {
            get
            {
                return _MS1690;
            }
        }

        public static ScannerType Xenon1900
        {
            get
            {
                return _Xenon1900;
            }
        }

        public static ScannerType Xenon1902
        {
            get
            {
                return _Xenon1902;
            }
        }

        public static ScannerType Xenon_HID
        {
            get
            {
                return _Xenon_HID;
            }
        }

        public static ScannerType USB_Keyboard
        {
            get
            {
                return _USB_Keyboard;
            }
        }

        public static ScannerType SerialPortScanner
        {
            get
            {
                return _SerialPortScanner;
            }
        }

        public static ScannerType USBDevice
        {
            get
            {
                return _USBDevice;
            }
        }

        public static ScannerType SerialPortDevice
        {
            get
            {
                return _SerialPortDevice;
            }
        }

        public static ScannerType WebCamScanner
        {
            get
            {
                return _WebCamScanner;
            }
        }

        /// <summary>
        /// Being private, this is the only way to give an instance values; outside code gets either
        /// a static instance or default(ScannerType).
        /// </summary>
        private ScannerType(int id, string typeName, string desc)
        {
            _TypeID = id;
            _TypeName = typeName;
            _Desc = desc;
        }

        public override string ToString()
        {
            // Reads the field directly, bypassing the Unknown fallback in Description, so a
            // default instance prints as null.
            return _Desc;
        }

        /// <summary>
        /// Two instances are equal when their TypeIDs match, whatever their names or descriptions;
        /// a ScannerType from Parse("MS1690") compares equal to MS1690.
        /// </summary>
        public static bool operator ==(ScannerType s1, ScannerType s2)
        {
            if (s1 != null && s2 != null)
            {
                return s1.TypeID == s2.TypeID;
            }
            else if (s1 == null && s2 == null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool operator !=(ScannerType s1, ScannerType s2)
        {
            if (s1 != null && s2 != null)
            {
                return s1.TypeID != s2.TypeID;
            }
            else if (s1 == null && s2 == null)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public static ScannerType Parse(string name)
        {
            // Matching uses TypeName with ordinal, case-sensitive ==. For example, "USB-Keyboard"
            // returns USB_Keyboard, but "USB_Keyboard", "usbdevice" or null fall through to
            // Unknown.
            if (name == UnEnable.TypeName) return UnEnable;
            if (name == MS1690.TypeName) return MS1690;
            if (name == Xenon1900.TypeName) return Xenon1900;
            if (name == Xenon_HID.TypeName) return Xenon_HID;
            if (name == USB_Keyboard.TypeName) return USB_Keyboard;
            if (name == USBDevice.TypeName) return USBDevice;
            if (name == SerialPortDevice.TypeName) return SerialPortDevice;
            if (name == SerialPortScanner.TypeName) return SerialPortScanner;
            if (name == WebCamScanner.TypeName) return WebCamScanner;
            return Unknown;
        }
    }
}
