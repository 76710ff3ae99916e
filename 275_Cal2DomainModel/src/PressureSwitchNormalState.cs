/*
 * Defines the pressure-switch normal states Unknow, NormalOpen and NormalClose as shared class
 * instances with IDs 0, 100 and 200. The static constructor builds them with a type name and a
 * localized description from LanguageHelper. GetPressureSwitchTypeItmes lists only the two real
 * states. The class overrides neither Equals nor ==, so instances compare by reference.
 */
using System;
using System.Collections.Generic;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel
{
    [Serializable]
    public class PressureSwitchNormalState
    {
        private int _ID;
        private string _TypeName;
        private string _Desc;

        private static PressureSwitchNormalState _Unknow;
        private static PressureSwitchNormalState _NormalOpen;
        private static PressureSwitchNormalState _NormalClose;

        /// <summary>
        /// The descriptions are fetched once, when the type is first used, and are stored as plain
        /// strings after that.
        /// </summary>
        static PressureSwitchNormalState()
        {
            _Unknow = new PressureSwitchNormalState(0, "Unknow", LanguageHelper.Instance.GetString("LANG_DOMAIN_PRESSURESWITCHNORMALSTATE_UNKNOWN"));
            _NormalOpen = new PressureSwitchNormalState(100, "NormalOpen", LanguageHelper.Instance.GetString("LANG_DOMAIN_PRESSURESWITCHNORMALSTATE_NROMALOPEN"));
            _NormalClose = new PressureSwitchNormalState(200, "NormalClose", LanguageHelper.Instance.GetString("LANG_DOMAIN_PRESSURESWITCHNROMALSTATE_NORMALCLOSE"));
        }

        /// <summary>
        /// A new list is built on each call; Unknow is not included.
        /// </summary>
        public static List<PressureSwitchNormalState> GetPressureSwitchTypeItmes()
        {
            return new List<PressureSwitchNormalState> {
                NormalOpen,NormalClose};
        }

        private PressureSwitchNormalState(int id, string typeName, string desc)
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
                // A null description is replaced by Unknow's text, and that text is then stored on
                // this instance.
                if (_Desc == null)
                    _Desc = _Unknow.Description;
                return _Desc;
            }
            set { _Desc = value; }
        }

        public static PressureSwitchNormalState Unknow
        {
            get { return PressureSwitchNormalState._Unknow; }
        }

        public static PressureSwitchNormalState NormalOpen
        {
            get { return PressureSwitchNormalState._NormalOpen; }
        }

        public static PressureSwitchNormalState NormalClose
        {
            get { return PressureSwitchNormalState._NormalClose; }
        }
    }
}
