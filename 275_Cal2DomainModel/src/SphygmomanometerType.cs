/*
 * Lists the sphygmomanometer kinds as struct values with an ID, a UUT type code, an internal name
 * and a localized description. The static constructor creates Unknow (ID 0), the blood pressure
 * meter (100) and the blood pressure gauge (200) once, looking up their text through
 * LanguageHelper. GetSphygmomanometerTypeItems returns the two real kinds, and == and != decide
 * identity by ID only.
 */
using System;
using System.Collections.Generic;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel
{
    [Serializable]
    public struct SphygmomanometerType
    {
        private int _ID;
        private int _UUTTypeID;
        private string _TypeName;
        private string _Desc;

        private static SphygmomanometerType _Unknow;
        public static SphygmomanometerType Unknow
        {
            get { return SphygmomanometerType._Unknow; }
        }

        private static SphygmomanometerType _BloodPressureMeter;
        public static SphygmomanometerType BloodPressureMeter
        {
            get { return SphygmomanometerType._BloodPressureMeter; }
        }

        private static SphygmomanometerType _BloodPressureGauge;

        public static SphygmomanometerType BloodPressureGauge
        {
            get { return SphygmomanometerType._BloodPressureGauge; }
        }

        static SphygmomanometerType()
        { 
            // Unknow's ID 0 is also the ID of default(SphygmomanometerType), so an unset value
            // compares equal to Unknow.
            _Unknow = new SphygmomanometerType(0, 10080000, "Unknow", LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));
            _BloodPressureMeter = new SphygmomanometerType(100, 10080001, "BloodPressureMeter", LanguageHelper.Instance.GetString("LANG_DOMAIN_SPHYGMOMANOMETERTYPE_BLOODPRESSUREMETER"));
            _BloodPressureGauge = new SphygmomanometerType(200, 10080002, "BloodPressureGauge", LanguageHelper.Instance.GetString("LANG_DOMAIN_SPHYGMOMANOMETERTYPE_BLOODPRESSUREGAUGE"));
        }

        /// <summary>
        /// Returns a newly built list on every call with the meter first and the gauge second;
        /// Unknow is deliberately absent from the choices.
        /// </summary>
        public static List<SphygmomanometerType> GetSphygmomanometerTypeItems()
        {
            return new List<SphygmomanometerType>()
            {
                BloodPressureMeter,BloodPressureGauge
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
                // A value built by default has a null _Desc, so the getter borrows Unknow's
                // localized description and stores it in this copy.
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
        /// The constructor is private; values come only from the three static properties, from
        /// default or from copies.
        /// </summary>
        private SphygmomanometerType(int id,int uutTypeId, string typeName, string desc)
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
        /// Only ID is compared, e.g. BloodPressureGauge equals any value with ID 200 whatever its
        /// name, code or description.
        /// </summary>
        public static bool operator == (SphygmomanometerType p1, SphygmomanometerType p2)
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
        public static bool operator != (SphygmomanometerType p1, SphygmomanometerType p2)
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
