/*
 * Defines a fixed set of scanner software module entries, each pairing a numeric TypeID, a module
 * ID string and a localized description. The entries are built once in the static constructor and
 * handed out through static properties. Parse maps a module ID back to its entry and falls back to
 * Unknown. GetAllScannerSoftModuleType lists the seven modules without Unknown. Equality through
 * == and != looks at TypeID alone. Descriptions are fetched from LanguageHelper when the type is
 * first initialized, so they keep the language active at that moment.
 */
using Cal2.Wpf.ModuleBase.Localization;
using System.Collections.Generic;
using System.Text;

namespace Cal2.MetrologyBase.Scanner
{
    public struct ScannerSoftModuleType
    {
        private int _TypeID;
        private string _ModuleID;
        private string _Desc;

        /// <summary>
        /// Because the type is a struct, each static property returns a copy of these stored
        /// entries. Changing TypeID or Description on a returned value leaves the stored entry
        /// unchanged.
        /// </summary>
        private static ScannerSoftModuleType _Unknown;
        private static ScannerSoftModuleType _HomePage;
        private static ScannerSoftModuleType _TestCenter;
        private static ScannerSoftModuleType _TestProgram;
        private static ScannerSoftModuleType _DataCenter;
        private static ScannerSoftModuleType _DataProgram;
        private static ScannerSoftModuleType _CertificateCenter;
        private static ScannerSoftModuleType _UUTManagement;

        static ScannerSoftModuleType()
        {
            // Unknown uses TypeID 0, which matches default(ScannerSoftModuleType). Under the ==
            // operator, a default value therefore compares equal to Unknown.
            _Unknown = new ScannerSoftModuleType(0, "", LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));
            _HomePage = new ScannerSoftModuleType(100, "Module_Class_Home", LanguageHelper.Instance.GetString("LANG_SCANNERSOFTMODULETYPE_HOMEPAGE"));
            _TestCenter = new ScannerSoftModuleType(200, "Module_Class_TestCenter", LanguageHelper.Instance.GetString("LANG_SCANNERSOFTMODULETYPE_TESTCENTER"));
            _TestProgram = new ScannerSoftModuleType(300, "Module_Class_TestProgram", LanguageHelper.Instance.GetString("LANG_SCANNERSOFTMODULETYPE_TESTPROGRAM"));
            _DataCenter = new ScannerSoftModuleType(400, "Module_Class_DataCenter", LanguageHelper.Instance.GetString("LANG_SCANNERSOFTMODULETYPE_DATACENTER"));
            _DataProgram = new ScannerSoftModuleType(500, "Module_Class_DataProgram", LanguageHelper.Instance.GetString("LANG_SCANNERSOFTMODULETYPE_DATAPROGRAM"));
            _CertificateCenter = new ScannerSoftModuleType(600, "Module_Class_CalCertificates", LanguageHelper.Instance.GetString("LANG_SCANNERSOFTMODULETYPE_CERTIFICATECENTER"));
            _UUTManagement = new ScannerSoftModuleType(700, "Module_Class_Instruments", LanguageHelper.Instance.GetString("LANG_SCANNERSOFTMODULETYPE_UUTMANAGEMENT"));

        }

        /// <summary>
        /// Builds a new list on each call, so callers may change it freely. The order runs by
        /// TypeID from 100 to 700.
        /// </summary>
        public static List<ScannerSoftModuleType> GetAllScannerSoftModuleType()
        {
            return new List<ScannerSoftModuleType> { HomePage, TestCenter, TestProgram, DataCenter, DataProgram, CertificateCenter, UUTManagement };
        }

        public int TypeID
        {
            get { return this._TypeID; }
            set { this._TypeID = value; }
        }

        public string ModuleID
        {
            get { return this._ModuleID; }
            set { this._ModuleID = value; }
        }

        public string Description
        {
            get
            {
                // A value that did not come from the static constructor, such as
                // default(ScannerSoftModuleType), has a null _Desc. The getter then copies
                // Unknown's localized text into this instance and returns it from then on.
                if (_Desc == null) _Desc = Unknown.Description;
                return _Desc;
            }
            set { this._Desc = value; }
        }

        /// <summary>
        /// Private, so the populated entries come only from the static constructor. Other values
        /// start from default, with TypeID 0 and null strings.
        /// </summary>
        private ScannerSoftModuleType(int typeID, string moduleID, string desc)
        {
            this._TypeID = typeID;
            this._ModuleID = moduleID;
            this._Desc = desc;
        }

        public static ScannerSoftModuleType Unknown
        {
            get { return _Unknown; }
        }

        public static ScannerSoftModuleType HomePage
        {
            get { return _HomePage; }
        }

        public static ScannerSoftModuleType TestCenter
        {
            get { return _TestCenter; }
        }

        public static ScannerSoftModuleType TestProgram
        {
            get { return _TestProgram; }
        }

        public static ScannerSoftModuleType DataCenter
        {
            get { return _DataCenter; }
        }

        public static ScannerSoftModuleType DataProgram
        {
            get { return _DataProgram; }
        }

        public static ScannerSoftModuleType CertificateCenter
        {
            get { return _CertificateCenter; }
        }

        public static ScannerSoftModuleType UUTManagement
        {
            get { return _UUTManagement; }
        }

        /// <summary>
        /// Returns the localized Description, so lists and bound controls display that text.
        /// </summary>
        public override string ToString()
        {
            return Description;
        }

        /// <summary>
        /// Compares TypeID only; ModuleID and Description play no part. Two values with TypeID 200
        /// are equal even if their descriptions differ.
        /// </summary>
        public static bool operator ==(ScannerSoftModuleType s1, ScannerSoftModuleType s2)
        {
            if (s1 != null && s2 != null)
            {
                return s1._TypeID == s2._TypeID;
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

        public static bool operator !=(ScannerSoftModuleType s1, ScannerSoftModuleType s2)
        {
            if (s1 != null && s2 != null)
            {
                return s1._TypeID != s2._TypeID;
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

        /// <summary>
        /// Matches the exact, case-sensitive module ID. Null, the empty string and any unlisted
        /// text all fall to the default branch and return Unknown. For example,
        /// "Module_Class_Instruments" yields UUTManagement with TypeID 700.
        /// </summary>
        public static ScannerSoftModuleType Parse(string moduleID)
        {
            switch (moduleID)
            {
                case "Module_Class_Home":
                    return ScannerSoftModuleType.HomePage;
                case "Module_Class_TestCenter":
                    return ScannerSoftModuleType.TestCenter;
                case "Module_Class_TestProgram":
                    return ScannerSoftModuleType.TestProgram;
                case "Module_Class_DataCenter":
                    return ScannerSoftModuleType.DataCenter;
                case "Module_Class_DataProgram":
                    return ScannerSoftModuleType.DataProgram;
                case "Module_Class_CalCertificates":
                    return ScannerSoftModuleType.CertificateCenter;
                case "Module_Class_Instruments":
                    return ScannerSoftModuleType.UUTManagement;
                default:
                    return ScannerSoftModuleType.Unknown;
            }
        }
    }
}
