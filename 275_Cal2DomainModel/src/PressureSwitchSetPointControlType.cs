/*
 * Defines a serializable value type for how a pressure switch set point is controlled: Unknown,
 * High, Low or HighAndLow. The static constructor creates each instance once, with a fixed ID and
 * a description read from LanguageHelper. Parse turns a stored integer ID back into one of these
 * instances, and the equality operators compare instances by ID. ToString returns the localized
 * description.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Cal2.DomainModel
{
    /// <summary>
    /// XMas 정의 : 
    /// XMas 전송법 : 기종,P/A 표시단위,최대치/Div,조정함 개수,사용가능 방법,정격설정압력 범위 High,정격설정압력 범위 Low,Deadship
    /// </summary>    
    [Serializable]
    public struct PressureSwitchSetPointControlType
    {
        #region Field
        /// <summary>
        /// The ID is the value Parse matches and the value the operators compare; TypeName and the
        /// description are not used for matching.
        /// </summary>
        int _ID;
        string _TypeName;
        string _Desc;

        /// <summary>
        /// These are built by the static constructor before any other static member is read, so the
        /// public getters never see them uninitialized.
        /// </summary>
        static PressureSwitchSetPointControlType _Unknow;
        static PressureSwitchSetPointControlType _High;
        static PressureSwitchSetPointControlType _Low;
        static PressureSwitchSetPointControlType _HighAndLow;
        #endregion

        #region Initialize
        /// <summary>
        /// Unknown gets ID 0, and High, Low and HighAndLow get 100, 200 and 300. Unknown is created
        /// first so that its description exists for the fallback in Description.
        /// </summary>
        static PressureSwitchSetPointControlType()
        {
            _Unknow = new PressureSwitchSetPointControlType(0, "Unknown", Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));
            _High = new PressureSwitchSetPointControlType(100, "High", Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_DOMAIN_PRESSURESWITCHSETPOINTCONTROLTYPE_HIGH"));
            _Low = new PressureSwitchSetPointControlType(200, "Low", Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_DOMAIN_PRESSURESWITCHSETPOINTCONTROLTYPE_LOW"));
            _HighAndLow = new PressureSwitchSetPointControlType(300, "HighAndLow", Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_DOMAIN_PRESSURESWITCHSETPOINTCONTROLTYPE_HIGHANDLOW"));
        }

        /// <summary>
        /// Unknown is not included, so the list holds only the three usable control types, and each
        /// call returns a new list.
        /// </summary>
        public static List<PressureSwitchSetPointControlType> GetPressureSwitchSetPointControlTypetems()
        {
            return new List<PressureSwitchSetPointControlType>() { High, Low, HighAndLow };
        }

        /// <summary>
        /// This constructor is private, so the four static values are the only instances with a
        /// description set. Any default-constructed value has ID 0 and a null description.
        /// </summary>
        private PressureSwitchSetPointControlType(int id, string typeName, string desc)
        {
            _ID = id;
            _TypeName = typeName;
            _Desc = desc;
        }
        #endregion

        #region Propertys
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
                // A null description is replaced by the Unknown description, which is then stored
                // so later reads return the same text.
                if (_Desc == null)
                    _Desc = _Unknow.Description;
                return _Desc;
            }
            set { _Desc = value; }
        }

        public static PressureSwitchSetPointControlType Unknow { get { return _Unknow; } }
        public static PressureSwitchSetPointControlType High { get { return _High; } }
        public static PressureSwitchSetPointControlType Low { get { return _Low; } }
        public static PressureSwitchSetPointControlType HighAndLow { get { return _HighAndLow; } }
        #endregion

        #region Method
        public override string ToString()
        {
            return Description;
        }

        /// <summary>
        /// The result depends only on ID, so two values with the same ID but different names count
        /// as equal.
        /// </summary>
        public static bool operator ==(PressureSwitchSetPointControlType p1, PressureSwitchSetPointControlType p2)
        {
            if ((p1 != null) && (p2 != null))
            {
                return (p1.ID == p2.ID);
            }
            else if ((p1 == null) && (p2 == null))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// When both values are present, the result is the negation of the ID comparison.
        /// </summary>
        public static bool operator !=(PressureSwitchSetPointControlType p1, PressureSwitchSetPointControlType p2)
        {
            if ((p1 != null) && (p2 != null))
            {
                return !(p1.ID == p2.ID);
            }
            else if ((p1 == null) && (p2 == null))
            {
                return false;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Only High, Low and HighAndLow are searched, so an ID of 0 or any unlisted number reaches
        /// the fallback below.
        /// </summary>
        public static PressureSwitchSetPointControlType Parse(int id)
        {
            var items = GetPressureSwitchSetPointControlTypetems();

            foreach (var item in items)
            {
                if (item.ID == id)
                    return item;
            }
            // An unmatched ID gives back Unknown rather than throwing an exception.
            return Unknow;
        }
        #endregion
    }
}
