/*
 * Defines a closed set of locomotive pressure gauge kinds as struct values. Each value pairs a
 * numeric ID, a UUT type code, an internal name and a localized description. The static
 * constructor builds the three shared values once, looking up their descriptions through
 * LanguageHelper, so the text follows the language active when the type is first used.
 * GetSphygmomanometerTypeItems offers the selectable kinds without Unknow, and the equality
 * operators compare by ID only.
 */
using System;
using System.Collections.Generic;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel
{
    [Serializable]
    public struct LocomotivePressureGaugeType
    {
        private int _ID;
        private int _UUTTypeID;
        private string _TypeName;
        private string _Desc;

        private static LocomotivePressureGaugeType _Unknow;
        public static LocomotivePressureGaugeType Unknow
        {
            get { return LocomotivePressureGaugeType._Unknow; }
        }

        private static LocomotivePressureGaugeType _GeneralGauge;
        public static LocomotivePressureGaugeType GeneralGauge
        {
            get { return LocomotivePressureGaugeType._GeneralGauge; }
        }

        private static LocomotivePressureGaugeType _DoublePipe;

        public static LocomotivePressureGaugeType DoublePipe
        {
            get { return LocomotivePressureGaugeType._DoublePipe; }
        }

        static LocomotivePressureGaugeType()
        { 
            // Unknow has ID 0, the same as default(LocomotivePressureGaugeType), so an
            // uninitialized value compares equal to it under ==.
            _Unknow = new LocomotivePressureGaugeType(0, 100100000, "Unknow", LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));
            _GeneralGauge = new LocomotivePressureGaugeType(100, 100100010, "GeneralGauge", LanguageHelper.Instance.GetString("LANG_DOMAIN_LOCOMOTIVEPRESSUREGAUGE_GENERAL"));
            _DoublePipe = new LocomotivePressureGaugeType(200, 100100020, "DoublePipe", LanguageHelper.Instance.GetString("LANG_DOMAIN_LOCOMOTIVEPRESSUREGAUGE_DOUBLEPIPE"));
        }

        /// <summary>
        /// Returns a new list on every call holding GeneralGauge and then DoublePipe; Unknow is
        /// left out, so it never appears as a choice here.
        /// </summary>
        public static List<LocomotivePressureGaugeType> GetSphygmomanometerTypeItems()
        {
            return new List<LocomotivePressureGaugeType>()
            {
                GeneralGauge,DoublePipe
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
                // A value whose description was never set, such as
                // default(LocomotivePressureGaugeType), takes Unknow's localized text and stores
                // it in this copy.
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
        /// The constructor is private, so callers get values only from the static properties, from
        /// default or by copying one.
        /// </summary>
        private LocomotivePressureGaugeType(int id,int uutTypeId, string typeName, string desc)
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
        /// Two values are equal when their IDs match; UUTTypeID, TypeName and Description play no
        /// part. So GeneralGauge with an edited Description still equals GeneralGauge.
        /// </summary>
        public static bool operator == (LocomotivePressureGaugeType p1, LocomotivePressureGaugeType p2)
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
        public static bool operator != (LocomotivePressureGaugeType p1, LocomotivePressureGaugeType p2)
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
