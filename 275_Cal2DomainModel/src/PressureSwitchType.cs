/*
 * Defines the pressure-switch kinds DiaphragmType, DiaphragmCapsuleType, SylphonBellowsType,
 * BourdonTubeType and PistonType, plus Unknow, as struct values. They have IDs 0 and then 100 to
 * 500 in steps of 100. Each value also carries an internal type name and a localized description,
 * which the static constructor fetches through LanguageHelper. GetPressureSwitchTypeItmes returns
 * the five named kinds in ID order and leaves Unknow out. There is no Parse method, so a value
 * found in the list is matched against the statics through == and !=, which look only at ID.
 * ToString returns the description.
 */
using System;
using System.Collections.Generic;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel
{
    [Serializable]
    public struct PressureSwitchType
    {
        private int _ID;
        private string _TypeName;
        private string _Desc;

        private static PressureSwitchType _Unknow;
        private static PressureSwitchType _DiaphragmType;
        private static PressureSwitchType _DiaphragmCapsuleType;
        private static PressureSwitchType _SylphonBellowsType;
        private static PressureSwitchType _BourdonTubeType;
        private static PressureSwitchType _PistonType;

        /// <summary>
        /// Runs once before the first static access; all six descriptions are looked up at that
        /// time and then kept as strings.
        /// </summary>
        static PressureSwitchType()
        {
            _Unknow = new PressureSwitchType(0, "Unknow", LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));
            _DiaphragmType = new PressureSwitchType(100, "DiaphragmType", LanguageHelper.Instance.GetString("LANG_DOMAIN_PRESSURESWITCHGAUGETYPE_DIAPHRAGMTYPE"));
            _DiaphragmCapsuleType = new PressureSwitchType(200, "DiaphragmCapsuleType", LanguageHelper.Instance.GetString("LANG_DOMAIN_PRESSURESWITCHGAUGETYPE_DIAPHRAGMCAPSULETYPE"));
            _SylphonBellowsType = new PressureSwitchType(300, "SylphonBellowsType", LanguageHelper.Instance.GetString("LANG_DOMAIN_PRESSURESWITCHGAUGETYPE_SYLPHONBELLOWSTYPE"));
            _BourdonTubeType = new PressureSwitchType(400, "BourdonTubeType", LanguageHelper.Instance.GetString("LANG_DOMAIN_PRESSURESWITCHGAUGETYPE_BOURDONTUBETYPR"));
            _PistonType = new PressureSwitchType(500, "PistonType", LanguageHelper.Instance.GetString("LANG_DOMAIN_PRESSURESWITCHGAUGETYPE_PISTONTYPE"));
        }

        /// <summary>
        /// A new list is built on each call, ordered 100, 200, 300, 400, 500.
        /// </summary>
        public static List<PressureSwitchType> GetPressureSwitchTypeItmes()
        {
            return new List<PressureSwitchType> {
                DiaphragmType,DiaphragmCapsuleType,
                SylphonBellowsType,BourdonTubeType,PistonType};
        }

        /// <summary>
        /// Private, so named values come only from this constructor or from
        /// default(PressureSwitchType).
        /// </summary>
        private PressureSwitchType(int id, string typeName, string desc)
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
            // A value with no description takes Unknow's text and stores it in its own field.
            get
            {
                if (_Desc == null)
                    _Desc = _Unknow.Description;
                return _Desc;
            }
            set { _Desc = value; }
        }

        public static PressureSwitchType Unknow
        {
            get { return PressureSwitchType._Unknow; }
        }

        public static PressureSwitchType DiaphragmType
        {
            get { return PressureSwitchType._DiaphragmType; }
        }

        public static PressureSwitchType DiaphragmCapsuleType
        {
            get { return PressureSwitchType._DiaphragmCapsuleType; }
        }

        public static PressureSwitchType SylphonBellowsType
        {
            get { return PressureSwitchType._SylphonBellowsType; }
        }

        public static PressureSwitchType BourdonTubeType
        {
            get { return PressureSwitchType._BourdonTubeType; }
        }

        public static PressureSwitchType PistonType
        {
            get { return PressureSwitchType._PistonType; }
        }

        /// <summary>
        /// Shows the localized description, so lists that display these values show that text.
        /// </summary>
        public override string ToString()
        {
            return Description;
        }

        /// <summary>
        /// Because ID has a public setter, a value whose ID is set to 300 equals
        /// SylphonBellowsType, even if its names differ.
        /// </summary>
        public static bool operator ==(PressureSwitchType p1, PressureSwitchType p2)
        {
            if (p1 != null && p2 != null)
                return (p1.ID == p2.ID);
            else if (p1 == null && p2 == null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Its result is the reverse of == whenever both sides are values.
        /// </summary>
        public static bool operator != (PressureSwitchType p1, PressureSwitchType p2)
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
