/*
 * Models pressure switch regulation kinds as an enum-like struct. The static constructor builds
 * three shared values: unknown (ID 0), regulate (100) and unregulate (200), each with a fixed
 * TypeName and a localized description. GetRegulateTypeItems lists the two selectable kinds, and
 * Parse maps a stored ID back to one of them. Equality compares IDs only.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel
{
    [Serializable]
    public struct RegulateType
    {
        private int _ID;
        private string _TypeName;
        private string _Desc;

        private static RegulateType _Unknow;
        private static RegulateType _Regulate;
        private static RegulateType _UnRegulate;
        /// <summary>
        /// Runs once on first use, so the descriptions keep the language that was active at that
        /// moment.
        /// </summary>
        static RegulateType()
        {
            _Unknow = new RegulateType(0  , "Unknown" , LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));
            _Regulate = new RegulateType(100, "Regulate", LanguageHelper.Instance.GetString("LANG_DOMAIN_PRESSURESWITCHREGULATETYPE_REGULATE"));
            _UnRegulate = new RegulateType(200, "UnRegulate", LanguageHelper.Instance.GetString("LANG_DOMAIN_PRESSURESWITCHREGULATETYPE_UNREGULATE"));

            
        }


        /// <summary>
        /// Unknow is left out, so it never appears as a choice. A fresh list is built on each call.
        /// </summary>
        public static List<RegulateType> GetRegulateTypeItems()
        {
            return new List<RegulateType>() { Regulate, UnRegulate };
        }

        private RegulateType(int id, string typeName, string desc)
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

        /// <summary>
        /// A null description, as in default(RegulateType), falls back to the Unknow description.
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

        public static RegulateType Unknow
        {
            get { return _Unknow; }
        }

        public static RegulateType Regulate
        {
            get { return _Regulate; }
        }

        public static RegulateType UnRegulate
        {
            get { return _UnRegulate; }
        }

        public override string ToString()
        {
            return Description;
        }

        /// <summary>
        /// Only ID counts: a value with ID 200 equals UnRegulate whatever its TypeName or
        /// Description.
        /// </summary>
        public static bool operator ==(RegulateType r1 , RegulateType r2)
        {
            if (r1 != null && r2 != null)
                return r1.ID == r2.ID;
            else if (r1 == null && r2 == null)
                return true;
            else
                return false;
            
        }

        public static bool operator !=(RegulateType r1, RegulateType r2)
        {
            if (r1 != null && r2 != null)
                return r1.ID != r2.ID;
            else if (r1 == null && r2 == null)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Parse(100) returns Regulate and Parse(200) returns UnRegulate; 0 and every unlisted ID
        /// fall through to Unknow.
        /// </summary>
        public static  RegulateType Parse(int id)
        {
            List<RegulateType> regulateTypes = GetRegulateTypeItems();
            foreach (RegulateType r in regulateTypes)
            {
                if (r.ID == id)
                    return r;
            }
            return Unknow;
        }

    }
}
