/*
 * Defines a serializable value type for the adjustment kind of an electric contact pressure gauge,
 * with fixed Unknown, Two Adjustment and Three Adjustment instances. These are built once by the
 * static constructor, with descriptions taken from LanguageHelper string keys. Parse maps an
 * integer ID back to one of these instances. The equality operators compare instances by ID, and
 * ToString shows the localized description.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Cal2.DomainModel
{
    /// <summary>
    /// electric contact pressure gauge 구조에 관하여.
    /// </summary>
    [Serializable]
    public struct ElectricContactPressureGaugeAdjustType
    {
        #region Field
        /// <summary>
        /// The ID is what Parse and the equality operators match on; TypeName and the description
        /// play no part in either.
        /// </summary>
        int _ID;
        string _TypeName;
        string _Desc;

        /// <summary>
        /// These shared instances are created in the static constructor before any member of the
        /// type is used.
        /// </summary>
        static ElectricContactPressureGaugeAdjustType _Unknow;
        static ElectricContactPressureGaugeAdjustType _TwoAdjustment;
        static ElectricContactPressureGaugeAdjustType _ThreeAdjustment;
        #endregion

        #region Initialize
        /// <summary>
        /// _Unknow is built first because the Description fallback of the other values reads it.
        /// The IDs 0, 100 and 200 are the values Parse accepts.
        /// </summary>
        static ElectricContactPressureGaugeAdjustType()
        {
            _Unknow = new ElectricContactPressureGaugeAdjustType(0, "Unknown", Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));
            _TwoAdjustment = new ElectricContactPressureGaugeAdjustType(100, "Two Adjustment", Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_DOMAIN_ELECTRICCONTACTPRESSUREGAUGEADJUSTTYPE_TWOADJUSTMENT"));
            _ThreeAdjustment = new ElectricContactPressureGaugeAdjustType(200, "Three Adjustment", Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_DOMAIN_ELECTRICCONTACTPRESSUREGAUGEADJUSTTYPE_THREEADJUSTMENT"));
        }

        /// <summary>
        /// Leaves out Unknown, so the list holds only the two real choices, and each call returns a
        /// new list.
        /// </summary>
        public static List<ElectricContactPressureGaugeAdjustType> GetElectricContactPressureGaugeAdjustTypeItems()
        {
            return new List<ElectricContactPressureGaugeAdjustType>() { TwoAdjustment, ThreeAdjustment };
        }
        #endregion

        /// <summary>
        /// XMas 정의 : 4 : Contact for red scale, 3 : Contact for highpressure adjust, 2 : Contact for normal pressure adjust, 1 : Yes, 0 : No
        /// XMas 전송법 : 기종,P/A 표시단위,최대치/ Div,Yes/No,Contact for High pressure adjust,Contact for normal pressure adjust,Contact for red scale
        /// </summary>        
        #region Property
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
                // A default-constructed value has a null description, so the getter substitutes
                // the Unknown description and caches it in the field.
                if (_Desc == null)
                    _Desc = Unknow.Description;
                return _Desc;
            }
            set { _Desc = value; }
        }

        public static ElectricContactPressureGaugeAdjustType Unknow { get { return _Unknow; } }
        public static ElectricContactPressureGaugeAdjustType TwoAdjustment { get { return _TwoAdjustment; } }
        public static ElectricContactPressureGaugeAdjustType ThreeAdjustment { get { return _ThreeAdjustment; } }
        #endregion

        #region Constructor
        private ElectricContactPressureGaugeAdjustType(int id, string typeName, string desc)
        {
            _ID = id;
            _TypeName = typeName;
            _Desc = desc;
        }
        #endregion

        #region Method
        public override string ToString()
        {
            return Description;
        }

        /// <summary>
        /// Two values are equal when their IDs match, even if TypeName or Description differ.
        /// </summary>
        public static bool operator == (ElectricContactPressureGaugeAdjustType r1, ElectricContactPressureGaugeAdjustType r2)
        {
            if ((r1 != null) && (r2 != null))
            {
                return (r1.ID == r2.ID);
            }
            else if ((r1 == null) && (r2 == null))
                return true;
            else
                return false;
        }
        public static bool operator != (ElectricContactPressureGaugeAdjustType r1, ElectricContactPressureGaugeAdjustType r2)
        {
            if ((r1 != null) && (r2 != null))
            {
                return !(r1.ID == r2.ID);
            }
            else if ((r1 == null) && (r2 == null))
                return false;
            else
                return true;
        }

        /// <summary>
        /// Searches only the Two and Three Adjustment instances. Any other ID, including 0, falls
        /// through and returns Unknow.
        /// </summary>
        public static ElectricContactPressureGaugeAdjustType Parse(int id)
        {
            var items = GetElectricContactPressureGaugeAdjustTypeItems();

            foreach (var item in items)
            {
                if (item.ID == id)
                    return item;
            }
            return Unknow;
        }

        #endregion
    }
}
