/*
 * Holds the kinds of number a station scan can carry, an order number and a DUT number, plus
 * Unknown with ID 0. Each is a static struct value with an ID, a code string and a localized
 * description. The static constructor builds them once, and the properties return copies.
 * GetStationScannerDataTypeList offers the two real kinds. Equality compares only TypeID, so
 * default(StationScannerDataType) equals Unknown.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.MetrologyBase.Scanner
{
    /// <summary>
    /// 扫码数据类型
    /// </summary>
    public struct StationScannerDataType
    {
        /// <summary>
        /// IDs are 0, 100 and 200; == and != look at nothing else.
        /// </summary>
        private int _TypeID;
        private string _TypeCode;
        private string _Desc;
        private static StationScannerDataType _Unknown;
        private static StationScannerDataType _OrderNumber;
        private static StationScannerDataType _DUTNumber;

        static StationScannerDataType()
        {
            _Unknown = new StationScannerDataType(0, "", LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));
            _OrderNumber = new StationScannerDataType(100, "OrderNumber", LanguageHelper.Instance.GetString("LANG_STATIONSCANNERDATATYPE_ORDERNUMBER"));
            _DUTNumber = new StationScannerDataType(200, "DUTNumber", LanguageHelper.Instance.GetString("LANG_STATIONSCANNERDATATYPE_DUTNUMBER"));
        }
        private StationScannerDataType(int typeID, string typeCode, string desc)
        {
            _TypeID = typeID;
            _TypeCode = typeCode;
            _Desc = desc;
        }

        public static List<StationScannerDataType> GetStationScannerDataTypeList()
        {
            // Returns a new list each call, order number first, without Unknown.
            return new List<StationScannerDataType> { _OrderNumber, _DUTNumber };
        }

        public int TypeID
        {
            get { return _TypeID; }
            // Setters change only the variable they are called on. The statics are read through
            // properties, which return copies.
            set { _TypeID = value; }
        }

        public string TypeCode
        {
            get { return _TypeCode; }
            set { _TypeCode = value; }
        }

        public string Description
        {
            get
            {
                // Falls back through Unknown's Description property, not its field, so a value
                // with a null _Desc reads Unknown's localized text.
                if (_Desc == null)
                    _Desc = Unknown.Description;
                return _Desc;
            }
            set
            {
                _Desc = value;
            }
        }

        public static StationScannerDataType Unknown
        {
            get
            {
                return _Unknown;
            }
        }

        public static StationScannerDataType OrderNumber
        {
            get
            {
                return _OrderNumber;
            }
        }

        public static StationScannerDataType DUTNumber
        {
            get
            {
                return _DUTNumber;
            }
        }
        public override string ToString()
        {
            return Description;
        }

        public static bool operator ==(StationScannerDataType s1, StationScannerDataType s2)
        {
            if ((object)s1 != null && (object)s2 != null)
            {
                // Two values with the same ID are equal even when their codes or descriptions
                // differ.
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
        public static bool operator !=(StationScannerDataType s1, StationScannerDataType s2)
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
    }
}
