/*
 * Models precision pressure gauge kinds as an enum-like struct. A static constructor builds three
 * shared values (unknown, common precision gauge and 300 box), each with an ID, a separate
 * UUTTypeID, a fixed TypeName and a localized description. GetPrecisionPressureGaugeTypeItems
 * lists the two selectable kinds, and the equality operators compare values by ID alone.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel
{
    [Serializable]
    public struct PrecisionPressureGaugeType
    {
        private int _ID;
        private int _UUTTypeID;
        private string _TypeName;
        private string _Desc;

        private static PrecisionPressureGaugeType _Unknow;
        private static PrecisionPressureGaugeType _CommonPrecisionGauge;
        private static PrecisionPressureGaugeType _PrecisionGauge300Box;
        /// <summary>
        /// Runs once on first use, so the descriptions keep the language active at that time. The
        /// IDs are 0, 100 and 200.
        /// </summary>
        static PrecisionPressureGaugeType()
        {
            _Unknow = new PrecisionPressureGaugeType(0, 10011000, "Unknow", LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));
            _CommonPrecisionGauge = new PrecisionPressureGaugeType(100, 10011001, "CommonPrecisionGauge", LanguageHelper.Instance.GetString("LANG_DOMAIN_PRECISIONPRESSUREGAUGETYPE_COMMONPRECISIONGAUGE"));
            _PrecisionGauge300Box = new PrecisionPressureGaugeType(200, 10011002, "PrecisionGauge300Box", LanguageHelper.Instance.GetString("LANG_DOMAIN_PRECISIONPRESSUREGAUGETYPE_PRECISIONGAUGE300BOX"));
        }

        /// <summary>
        /// Unknow is excluded, and a new list is built on each call.
        /// </summary>
        public static List<PrecisionPressureGaugeType> GetPrecisionPressureGaugeTypeItems()
        {
            return new List<PrecisionPressureGaugeType>() { CommonPrecisionGauge, PrecisionGauge300Box };
        }

        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        /// <summary>
        /// Kept alongside ID, but ignored by the equality operators.
        /// </summary>
        public int UUTTypeID
        {
            get { return _UUTTypeID; }
            set { _UUTTypeID = value; }
        }

        public string TypeName
        {
            get { return _TypeName; }
            set { _TypeName = value; }
        }

        /// <summary>
        /// A null description falls back to the Unknow description, which covers
        /// default(PrecisionPressureGaugeType).
        /// </summary>
        public string Description
        {
            get
            {
                if (_Desc == null)
                    _Desc = Unknow.Description;
                return _Desc;
            }
            set { _Desc = value; }
        }

        public static PrecisionPressureGaugeType Unknow
        {
            get { return _Unknow; }
        }

        public static PrecisionPressureGaugeType CommonPrecisionGauge
        {
            get { return _CommonPrecisionGauge; }
        }

        public static PrecisionPressureGaugeType PrecisionGauge300Box
        {
            get { return _PrecisionGauge300Box; }
        }

        private PrecisionPressureGaugeType(int id,int uutTypeId, string typeName, string desc)
        {
            _ID = id;
            _UUTTypeID = uutTypeId;
            _TypeName = typeName;
            _Desc = desc;
        }
        public override string ToString()
        {
            return Description;
        }

        /// <summary>
        /// Compares ID only: two values with the same ID but a different UUTTypeID or TypeName are
        /// equal.
        /// </summary>
        public static bool operator ==(PrecisionPressureGaugeType p1, PrecisionPressureGaugeType p2)
        {
            if (p1 != null && p2 != null)
                return p1.ID == p2.ID;
            else if (p1 == null && p2 == null)
                return true;
            else
                return false;

        }

        public static bool operator !=(PrecisionPressureGaugeType p1, PrecisionPressureGaugeType p2)
        {
            if (p1 != null && p2 != null)
                return p1.ID != p2.ID;
            else if (p1 == null && p2 == null)
                return false;
            else
                return true;
        }

    }
}
