/*
 * Defines the known pressure regulator kinds as struct values, each carrying an ID, a UUT type
 * code, an internal name and a localized description. The static constructor creates Unknown (ID
 * 0), the general regulator (100) and the acetylene regulator (200) once, fetching their text from
 * LanguageHelper at first use of the type. GetPressureRegulatorTypeItems lists the real kinds, and
 * the equality operators treat values with the same ID as the same kind.
 */
using System;
using System.Collections.Generic;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel
{
    [Serializable]
    public struct PressureRegulatorType
    {
        private int _ID;
        private int _UUTTypeID;
        private string _TypeName;
        private string _Desc;

        private static PressureRegulatorType _Unknow;
        public static PressureRegulatorType Unknow
        {
            get { return PressureRegulatorType._Unknow; }
        }

        private static PressureRegulatorType _GeneralPressureRegulator;
        public static PressureRegulatorType GeneralPressureRegulator
        {
            get { return PressureRegulatorType._GeneralPressureRegulator; }
        }

        private static PressureRegulatorType _AcetyleneRegulator;

        public static PressureRegulatorType AcetyleneRegulator
        {
            get { return PressureRegulatorType._AcetyleneRegulator; }
        }

        static PressureRegulatorType()
        { 
            // Unknow has ID 0, the same as default(PressureRegulatorType), so an uninitialized
            // value compares equal to it under ==.
            _Unknow = new PressureRegulatorType(0, 10090000, "Unknown", LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));
            _GeneralPressureRegulator = new PressureRegulatorType(100, 10090001, "GeneralPressureRegulator", LanguageHelper.Instance.GetString("LANG_DOMAIN_PRESSUREREGULATORTYPE_GENERAL"));
            _AcetyleneRegulator = new PressureRegulatorType(200, 10090002, "AcetyleneRegulator", LanguageHelper.Instance.GetString("LANG_DOMAIN_PRESSUREREGULATORTYPE_ACETYLENE"));
        }

        /// <summary>
        /// Creates a fresh list on every call, holding the general and acetylene regulators in that
        /// order and leaving out Unknow.
        /// </summary>
        public static List<PressureRegulatorType> GetPressureRegulatorTypeItems()
        {
            return new List<PressureRegulatorType>()
            {
                GeneralPressureRegulator,AcetyleneRegulator
            };
        }

        public int ID
        {
            get
            {
                return _ID;
            }
            set
            {
                _ID = value;
            }
        }
        public int UUTTypeID
        {
            get
            {
                return _UUTTypeID;
            }
            set
            {
                _UUTTypeID = value;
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
                // When _Desc is null, as in default(PressureRegulatorType), the getter falls back
                // to Unknow's localized description and keeps it in this copy.
                if (_Desc == null)
                {
                    _Desc = Unknow.Description;
                }
                return _Desc;
            }
            set
            {
                _Desc = value;
            }
        }
        /// <summary>
        /// The constructor is private, so only the static values, default and copies of them exist.
        /// </summary>
        private PressureRegulatorType(int id,int uutTypeId, string typeName, string desc)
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
        /// Equality compares ID alone, so two values with different TypeName or UUTTypeID but equal
        /// IDs count as the same kind, e.g. both with ID 100.
        /// </summary>
        public static bool operator == (PressureRegulatorType p1, PressureRegulatorType p2)
        {
            if (p1 != null && p2 != null)
            {
                return p1.ID == p2.ID;
            }
            else if (p1 == null && p2 == null)
                return true;
            else
                return false;
        }
        public static bool operator != (PressureRegulatorType p1, PressureRegulatorType p2)
        {
            if (p1 != null && p2 != null)
                return !(p1.ID == p2.ID);
            else if (p1 == null && p2 == null)
                return false;
            else
                return true;
        }
    }
}
