/*
 * Holds the kinds of record a scanned code can refer to: UUT, calibration record, certificate, lab
 * device, channel and communication line. Each is a static struct value with an ID, a name and a
 * localized description. The static constructor builds them once, and the properties return
 * copies. GetAllScannerDataType lists them without Unknown, and Parse maps an ID back to its
 * value. Equality compares only TypeID, so any value with ID 0, including
 * default(ScannerDataType), equals Unknown.
 */
using System.Collections.Generic;
using System.Windows;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.MetrologyBase.Scanner
{
    /// <summary>
    /// 扫码数据类型
    /// </summary>
    public struct ScannerDataType
    {
        /// <summary>
        /// IDs run from 10 to 60 in steps of 10, in creation order; Unknown is 0.
        /// </summary>
        private int _TypeID;
        private string _TypeName;
        private string _Desc;
        private static ScannerDataType _Unknown;
        private static ScannerDataType _UUT;
        private static ScannerDataType _Certificate;
        private static ScannerDataType _CalibrationRecord;
        private static ScannerDataType _LaBDevice;
        private static ScannerDataType _Channel;
        private static ScannerDataType _CommLine;


        static ScannerDataType()
        {
            _Unknown = new ScannerDataType(0, "", LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));
            _UUT = new ScannerDataType(10, "UUT", LanguageHelper.Instance.GetString("LANG_SCANNERDATATYPE_UUT"));
            _CalibrationRecord = new ScannerDataType(20, "CalibrationRecord", LanguageHelper.Instance.GetString("LANG_SCANNERDATATYPE_CALRECORD"));
            _Certificate = new ScannerDataType(30, "Certificate", LanguageHelper.Instance.GetString("LANG_SCANNERDATATYPE_CERTIFICATE"));
            _LaBDevice = new ScannerDataType(40, "LabDevice", LanguageHelper.Instance.GetString("LANG_SCANNERDATATYPE_LABDEVICE"));
            _Channel = new ScannerDataType(50, "Channel", LanguageHelper.Instance.GetString("LANG_SCANNERDATATYPE_CHANNEL"));
            // This name contains a space, unlike the others. Lookups here go by ID only, never by
            // name.
            _CommLine = new ScannerDataType(60, "Communication Line", LanguageHelper.Instance.GetString("LANG_MODULES_COMMUNICATION_LINE"));
        }

        /// <summary>
        /// 返回所有扫码数据类型
        /// </summary>
        /// <returns></returns>
        public static List<ScannerDataType> GetAllScannerDataType()
        {
            // Returns a new list in ascending ID order, 10 to 60.
            return new List<ScannerDataType>
            { 
                UUT,
                CalibrationRecord, 
                Certificate,
                LaBDevice,
                Channel,
                CommLine
            };
        }


        /// <summary>
        /// Setting TypeID changes only that variable's copy. The static values cannot be changed
        /// through their getters, because a struct returned by a property is not a variable.
        /// </summary>
        public int TypeID { get { return _TypeID; } set { _TypeID = value; } }

        public string TypeName { get { return _TypeName; } set { _TypeName = value; } }

        public string Description
        {
            get
            {
                // A default-constructed value, or one whose Description was set to null, reads
                // Unknown's text.
                if (_Desc == null)
                    _Desc = Unknown._Desc;
                return _Desc;
            }
            set { _Desc = value; }
        }

        private ScannerDataType(int typeID, string typeName, string desc)
        {
            _TypeID = typeID;
            _TypeName = typeName;
            _Desc = desc;
        }


        public static ScannerDataType Unknown
        {
            get
            {
                return _Unknown;
            }
        }

        public static ScannerDataType UUT
        {
            get
            {
                return _UUT;
            }
        }

        public static ScannerDataType Certificate
        {
            get
            {
                return _Certificate;
            }
        }

        public static ScannerDataType CalibrationRecord
        {
            get
            {
                return _CalibrationRecord;
            }
        }

        public static ScannerDataType LaBDevice
        {
            get
            {
                return _LaBDevice;
            }
        }

        public static ScannerDataType Channel
        {
            get
            {
                return _Channel;
            }
        }

        public static ScannerDataType CommLine
        {
            get
            {
                return _CommLine;
            }
        }

        public override string ToString()
        {
            return Description;
        }

        /// <summary>
        /// Compares TypeID only. A copy of UUT with a changed TypeName or Description still == UUT.
        /// </summary>
        public static bool operator ==(ScannerDataType s1, ScannerDataType s2)
        {
            if ((object)s1 != null && (object)s2 != null)
            {
                return s1._TypeID == s2._TypeID;
            }
            else if ((object)s1 == null && (object)s2 == null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        public static bool operator !=(ScannerDataType s1, ScannerDataType s2)
        {
            if ((object)s1 != null && (object)s2 != null)
            {
                return s1._TypeID != s2._TypeID;
            }
            else if ((object)s1 == null && (object)s2 == null)
            {
                return false;
            }
            else
            {
                return true;
            }
        }


        public static ScannerDataType Parse(int id)
        {
            // Checks IDs one by one, starting with CalibrationRecord. The IDs are distinct, so the
            // order of checks does not change the result. 0, or an unmatched ID such as 70, gives
            // Unknown.
            if (_CalibrationRecord.TypeID == id)
                return _CalibrationRecord;
            else if (_UUT.TypeID == id)
                return _UUT;
            else if (_Certificate.TypeID == id)
                return _Certificate;
            else if (_LaBDevice.TypeID == id)
                return _LaBDevice;
            else if (_Channel.TypeID == id)
                return _Channel;
            else if (_CommLine.TypeID == id)
                return _CommLine;
            else
                return _Unknown;
        }
    }
}
