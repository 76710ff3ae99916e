/*
 * Defines the pressure-switch trip types Unknow, High, Low and HighAndLow as struct values with
 * IDs 0, 100, 200 and 300. Each value also has an internal type name and a localized description,
 * which the static constructor fetches through LanguageHelper. The selection list and Parse both
 * draw on High and Low only. As a result Parse maps 100 and 200 to those values and every other
 * ID, 300 included, to Unknow. == and != compare IDs, and ToString shows the localized
 * description.
 */
using System;
using System.Collections.Generic;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel
{
    [Serializable]
    public struct PressureSwitchTripType
    {
        private int _ID;
        private string _TypeName;
        private string _Desc;

        private static PressureSwitchTripType _Unknow;
        private static PressureSwitchTripType _High;
        private static PressureSwitchTripType _Low;
        private static PressureSwitchTripType _HighAndLow;

        /// <summary>
        /// Runs once before the first static access; the descriptions keep the language that was
        /// active at that moment.
        /// </summary>
        static PressureSwitchTripType()
        {
            _Unknow = new PressureSwitchTripType(0, "Unknown", LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));
            _High = new PressureSwitchTripType(100, "High", LanguageHelper.Instance.GetString("LANG_DOMAIN_PRESSURESWITCHTRIPTYPE_HIGH"));
            _Low = new PressureSwitchTripType(200, "Low", LanguageHelper.Instance.GetString("LANG_DOMAIN_PRESSURESWITCHTRIPTYPE_LOW"));
            _HighAndLow = new PressureSwitchTripType(300, "HighAndLow", LanguageHelper.Instance.GetString("LANG_DOMAIN_PRESSURESWITCHTYIPTYPE_HIGHANDLOW"));
        }

        /// <summary>
        /// Holds only High and Low, in that order; Parse depends on this list, so adding an entry
        /// here makes Parse recognize it.
        /// </summary>
        public static List<PressureSwitchTripType> GetPressureSwitchTripTypetems()
        {
            return new List<PressureSwitchTripType> {
                High,Low};
        }

        /// <summary>
        /// Private, so named values arise only here; any other value comes from default or from the
        /// public ID and text setters.
        /// </summary>
        private PressureSwitchTripType(int id, string typeName, string desc)
        {
            _ID = id;
            _TypeName = typeName;
            _Desc = desc;   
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

        public string Description
        {
            get
            {
                // A null description takes Unknow's text and caches it in this copy's field.
                if (_Desc == null)
                    _Desc = _Unknow.Description;
                return _Desc;
            }
            set { _Desc = value; }
        }

        public static PressureSwitchTripType Unknow
        {
            get { return PressureSwitchTripType._Unknow; }
        }

        public static PressureSwitchTripType High
        {
            get { return PressureSwitchTripType._High; }
        }

        public static PressureSwitchTripType Low
        {
            get { return PressureSwitchTripType._Low; }
        }

        public static PressureSwitchTripType HighAndLow
        {
            get { return PressureSwitchTripType._HighAndLow; }
        }

        /// <summary>
        /// Gives the localized description rather than TypeName.
        /// </summary>
        public override string ToString()
        {
            return Description;
        }

        /// <summary>
        /// Two values count as equal when their IDs match; TypeName and Description are not
        /// compared.
        /// </summary>
        public static bool operator ==(PressureSwitchTripType p1, PressureSwitchTripType p2)
        {
            if (p1 != null && p2 != null)
                return (p1.ID == p2.ID);
            else if (p1 == null && p2 == null)
                return true;
            else
                return false;
        }

        public static bool operator != (PressureSwitchTripType p1, PressureSwitchTripType p2)
        {
            if (p1 != null && p2 != null)
                return !(p1.ID == p2.ID);
            else if (p1 == null && p2 == null)
                return false;
            else
                return false;
        }

               
        /// <summary>
        /// Parse(200) returns Low. Parse(300) returns Unknow because HighAndLow is not in the list,
        /// and Parse(0) also returns Unknow.
        /// </summary>
        public static PressureSwitchTripType Parse(int id)
        {            
            List<PressureSwitchTripType> items = GetPressureSwitchTripTypetems();

            foreach (var item in items)
            {
                if (item.ID == id)
                    return item;
            }

            return Unknow;            
        }
    }
}
