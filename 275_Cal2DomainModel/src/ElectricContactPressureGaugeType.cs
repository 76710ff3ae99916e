/*
 * Models electric contact pressure gauge kinds as an enum-like struct. A static constructor builds
 * three shared values (unknown, direct operated and optimized magnetism) with IDs 0, 100 and 200
 * and localized descriptions. GetElectricContactPressureGaugeTypeItems lists the two selectable
 * kinds, and Parse maps a stored ID back to one of them. The equality operators compare values by
 * ID alone.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel
{
    [Serializable]
    public struct ElectricContactPressureGaugeType
    {
        private int _ID;
        private string _TypeName;
        private string _Desc;

        private static ElectricContactPressureGaugeType _Unknow;
        private static ElectricContactPressureGaugeType _DirectOperated;
        private static ElectricContactPressureGaugeType _OptimizedMagnetism;
        /// <summary>
        /// Runs once, when the type is first used, so the descriptions stay in the language that
        /// was active at that moment.
        /// </summary>
        static ElectricContactPressureGaugeType()
        {
            _Unknow = new ElectricContactPressureGaugeType(0, "Unknown", LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));
            _DirectOperated = new ElectricContactPressureGaugeType(100, "Direct Operated", LanguageHelper.Instance.GetString("LANG_DOMAIN_ELECTRICCONTACTPRESSUREGAUGETYPE_DIRECTOPERATED"));
            _OptimizedMagnetism = new ElectricContactPressureGaugeType(200, "Optimized Magnetism", LanguageHelper.Instance.GetString("LANG_DOMAIN_ELECTRICCONTACTPRESSUREGAUGETYPE_OPTIMIZEDMAGNETISM"));
            
        }

        /// <summary>
        /// Unknow is not in the list, so it is not offered as a choice. A new list is returned on
        /// each call.
        /// </summary>
        public static List<ElectricContactPressureGaugeType> GetElectricContactPressureGaugeTypeItems()
        {
            return new List<ElectricContactPressureGaugeType>() { DirectOperated, OptimizedMagnetism };
        }

        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public string TypeName
        {
            get { return _TypeName; }
            set { _TypeName = value; }
        }

        /// <summary>
        /// A null description, as in default(ElectricContactPressureGaugeType), falls back to the
        /// Unknow description.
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

        public static ElectricContactPressureGaugeType Unknow
        {
            get { return _Unknow; }
        }

        public static ElectricContactPressureGaugeType DirectOperated
        {
            get { return _DirectOperated; }
        }

        public static ElectricContactPressureGaugeType OptimizedMagnetism
        {
            get { return _OptimizedMagnetism; }
        }


        private ElectricContactPressureGaugeType(int id, string typeName, string desc)
        {
            _ID = id;
            _TypeName = typeName;
            _Desc = desc;
        }

        public override string ToString()
        {
            return Description;
        }

        /// <summary>
        /// Only ID is compared, so a value built with ID 100 but a different TypeName or
        /// Description still equals DirectOperated.
        /// </summary>
        public static bool operator ==(ElectricContactPressureGaugeType r1, ElectricContactPressureGaugeType r2)
        {
            if (r1 != null && r2 != null)
                return r1.ID == r2.ID;
            else if (r1 == null && r2 == null)
                return true;
            else
                return false;

        }

        public static bool operator !=(ElectricContactPressureGaugeType r1, ElectricContactPressureGaugeType r2)
        {
            if (r1 != null && r2 != null)
                return r1.ID != r2.ID;
            else if (r1 == null && r2 == null)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Searches only the two listed kinds. Parse(100) gives DirectOperated, while Parse(150),
        /// Parse(0) or any other unlisted ID gives Unknow.
        /// </summary>
        public static ElectricContactPressureGaugeType Parse(int id)
        {
            List<ElectricContactPressureGaugeType> types = GetElectricContactPressureGaugeTypeItems();
            foreach (ElectricContactPressureGaugeType r in types)
            {
                if (r.ID == id)
                    return r;
            }
            return Unknow;
        }

    }

}
