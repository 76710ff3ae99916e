/*
 * Defines a closed set of sub-types, each with a numeric ID, a name and a localized description.
 * The private constructor registers every instance, Unknown included, in a static list in creation
 * order. Both Parse overloads search that list and fall back to Unknown. Fixed subsets are
 * returned for certificate and DUT use, and the text variants drop Guid. Equality compares IDs,
 * and SetDescription changes the text on the shared instance for every holder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.Wpf.ModuleBase;
using System.Windows;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.MetrologyBase.Scanner
{
    public class ScannerDataSubType
    {
        /// <summary>
        /// The field initializer runs before the static constructor, so the list exists when the
        /// first instance adds itself. The resulting order is Unknown, Guid, FactoryNo, SampleNo,
        /// ConsignationNo, ReserveNoOne, ReserveNoTwo, DUTNo, CalibrationRecordNo, CertificateNo,
        /// ChannelNo.
        /// </summary>
        private static readonly List<ScannerDataSubType> _ScannerDataSubTypeList = new List<ScannerDataSubType>();

        private int _SubTypeID;
        private string _SubTypeName;
        private string _Desc;
        private static ScannerDataSubType _Unknown;
        private static ScannerDataSubType _Guid;
        private static ScannerDataSubType _FactoryNo;
        private static ScannerDataSubType _SampleNo;
        private static ScannerDataSubType _ConsignationNo;
        private static ScannerDataSubType _ReserveNoOne;
        private static ScannerDataSubType _ReserveNoTwo;
        private static ScannerDataSubType _CalibrationRecordNo;
        private static ScannerDataSubType _CertificateNo;
        private static ScannerDataSubType _ChannelNo;
        private static ScannerDataSubType _DUTNo;

        /// <summary>
        /// IDs run from 100 to 1000 in steps of 100. DUTNo (1000) is created before
        /// CalibrationRecordNo (700), so list order is not ID order. IDs and names must stay
        /// distinct, or Parse returns only the first match.
        /// </summary>
        static ScannerDataSubType()
        {
            _Unknown = new ScannerDataSubType(0, "", LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));
            _Guid = new ScannerDataSubType(100, "Guid", LanguageHelper.Instance.GetString("LANG_SCANNERDATASUBTYPE_GUID"));
            _FactoryNo = new ScannerDataSubType(200, "FactoryNo", LanguageHelper.Instance.GetString("LANG_UUT_FACTORYNO"));
            _SampleNo = new ScannerDataSubType(300, "SampleNo", LanguageHelper.Instance.GetString("LANG_UUT_SAMPLENO"));
            _ConsignationNo = new ScannerDataSubType(400, "ConsignationNo", LanguageHelper.Instance.GetString("LANG_UUT_CUSTOMNO"));
            _ReserveNoOne = new ScannerDataSubType(500, "ReserveNoOne", LanguageHelper.Instance.GetString("LANG_SCANNERDATASUBTYPE_RESERVENOONE"));
            _ReserveNoTwo = new ScannerDataSubType(600, "ReserveNoTwo", LanguageHelper.Instance.GetString("LANG_SCANNERDATASUBTYPE_RESERVENOTWO"));
            _DUTNo = new ScannerDataSubType(1000, "DUTNo", LanguageHelper.Instance.GetString("LANG_MODULE_UUT_DUTNO"));
            _CalibrationRecordNo = new ScannerDataSubType(700, "CalibrationRecordNo", LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_RECORDNO"));
            _CertificateNo = new ScannerDataSubType(800, "CertificateNo", LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_CERTNO"));
            _ChannelNo = new ScannerDataSubType(900, "ChannelNo", LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_CHANNELNO"));
        }

        /// <summary>
        /// Nine sub-types, Guid first. Unknown and ChannelNo are never offered.
        /// </summary>
        public static List<ScannerDataSubType> GetCertificateScannerDataSubTypeList()
        {
            return new List<ScannerDataSubType>
            {
                _Guid,
                _FactoryNo,
                _SampleNo,
                _ConsignationNo,
                _DUTNo,
                _ReserveNoOne,
                _ReserveNoTwo,
                _CalibrationRecordNo,
                _CertificateNo
            };
        }

        /// <summary>
        /// The certificate list above without Guid.
        /// </summary>
        public static List<ScannerDataSubType> GetCertificateScannerTextSubTypeList()
        {
            return new List<ScannerDataSubType>
            {
                _FactoryNo,
                _SampleNo,
                _ConsignationNo,
                _DUTNo,
                _ReserveNoOne,
                _ReserveNoTwo,
                _CalibrationRecordNo,
                _CertificateNo
            };
        }

        /// <summary>
        /// The first seven entries of the certificate list; it stops before CalibrationRecordNo and
        /// CertificateNo.
        /// </summary>
        public static List<ScannerDataSubType> GetDUTScannerDataSubTypeList()
        {
            return new List<ScannerDataSubType>
            {
                _Guid,
                _FactoryNo,
                _SampleNo,
                _ConsignationNo,
                _DUTNo,
                _ReserveNoOne,
                _ReserveNoTwo
            };
        }

        /// <summary>
        /// The DUT list above without Guid. GetTextScannerDataSubType returns this same set.
        /// </summary>
        public static List<ScannerDataSubType> GetDUTScannerTextSubTypeList()
        {
            return new List<ScannerDataSubType>
            {
                _FactoryNo,
                _SampleNo,
                _ConsignationNo,
                _DUTNo,
                _ReserveNoOne,
                _ReserveNoTwo
            };
        }

        /// <summary>
        /// The number types a user types or scans as text to find a DUT (no Guid).
        /// </summary>
        public static List<ScannerDataSubType> GetTextScannerDataSubType()
        {
            // A fresh list is built on each call, so callers may change it freely.
            return GetDUTScannerTextSubTypeList();
        }

        public int SubTypeID
        {
            get { return _SubTypeID; }
        }

        public string SubTypeName
        {
            get { return _SubTypeName; }
        }

        public string Description
        {
            get
            {
                // _Desc is null only after SetDescription(null). The getter then stores Unknown's
                // text in its place, so the null is replaced permanently.
                if (_Desc == null)
                    _Desc = Unknown._Desc;
                return _Desc;
            }
        }

        /// <summary>
        /// Private, so every instance is one of the statics, and ID equality and reference equality
        /// agree.
        /// </summary>
        private ScannerDataSubType(int subTypeID, string name, string desc)
        {
            _SubTypeID = subTypeID;
            _SubTypeName = name;
            _Desc = desc;
            _ScannerDataSubTypeList.Add(this);
        }

        public static ScannerDataSubType Unknown
        {
            get
            {
                return _Unknown;
            }
        }

        public static ScannerDataSubType Guid
        {
            get
            {
                return _Guid;
            }
        }

        public static ScannerDataSubType FactoryNo
        {
            get
            {
                return _FactoryNo;
            }
        }

        public static ScannerDataSubType SampleNo
        {
            get
            {
                return _SampleNo;
            }
        }

        public static ScannerDataSubType ConsignationNo
        {
            get
            {
                return _ConsignationNo;
            }
        }

        public static ScannerDataSubType ReserveNoOne
        {
            get
            {
                return _ReserveNoOne;
            }
        }

        public static ScannerDataSubType ReserveNoTwo
        {
            get
            {
                return _ReserveNoTwo;
            }
        }

        public static ScannerDataSubType CalibrationRecordNo
        {
            get
            {
                return _CalibrationRecordNo;
            }
        }

        public static ScannerDataSubType CertificateNo
        {
            get
            {
                return _CertificateNo;
            }
        }

        public static ScannerDataSubType ChannelNo
        {
            get
            {
                return _ChannelNo;
            }
        }

        public static ScannerDataSubType DUTNo
        {
            get
            {
                return _DUTNo;
            }
        }

        public override string ToString()
        {
            return Description;
        }

        /// <summary>
        /// Compares IDs when both sides are set. Two nulls are equal; one null is not. For example,
        /// Parse(999) == Unknown is true, because the lookup falls back to the Unknown instance.
        /// </summary>
        public static bool operator ==(ScannerDataSubType s1, ScannerDataSubType s2)
        {
            if ((object)s1 != null && (object)s2 != null)
            {
                return s1._SubTypeID == s2._SubTypeID;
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
        public static bool operator !=(ScannerDataSubType s1, ScannerDataSubType s2)
        {
            if ((object)s1 != null && (object)s2 != null)
            {
                return s1._SubTypeID != s2._SubTypeID;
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

        public static ScannerDataSubType Parse(int id)
        {
            // FirstOrDefault scans in registry order and returns null when no ID matches. Unknown
            // is registered itself, so Parse(0) finds it directly.
            ScannerDataSubType sdt = _ScannerDataSubTypeList.FirstOrDefault(t => t._SubTypeID == id);
            if (sdt == null)
            {
                sdt = _Unknown;
            }
            return sdt;
        }

        public static ScannerDataSubType Parse(string name)
        {
            // Requires an exact, case-sensitive match. "Guid" finds Guid; "guid" or null finds
            // nothing and falls back to Unknown. "" matches Unknown's empty name.
            ScannerDataSubType sdt = _ScannerDataSubTypeList.FirstOrDefault(t => t._SubTypeName == name);
            if (sdt == null)
            {
                sdt = _Unknown;
            }
            return sdt;
        }

        /// <summary>
        /// Changes the shared instance, so ToString and every list holding it show the new text. A
        /// null set here is replaced by Unknown's text on the next read.
        /// </summary>
        public void SetDescription(string description)
        {
            _Desc = description;
        }
    }
}
