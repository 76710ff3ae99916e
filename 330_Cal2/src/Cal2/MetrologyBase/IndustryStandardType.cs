/*
 * Defines a small fixed set of standard kinds, each a TypeID byte paired with a localized
 * description. They are exposed as static instances created once in the static constructor.
 * Equality, Parse and IsEquals all work on TypeID alone, so descriptions never affect comparisons.
 * GetData offers only JJG and ISO17025 for selection, while Unknown serves as the fallback
 * description.
 */
using System;
using System.Collections.Generic;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.MetrologyBase
{
    /// <summary>
    /// 工业标准
    /// </summary>
    [Serializable]
    public struct IndustryStandardType
    {
        private byte _TypeID;
        private string _Description;
        private static readonly IndustryStandardType _Unknown;
        private static readonly IndustryStandardType _JJG;
        private static readonly IndustryStandardType _ISO17025;


        /// <summary>
        /// Descriptions are looked up through LanguageHelper once, before the type is first used,
        /// so they keep the text returned at that moment.
        /// </summary>
        static IndustryStandardType()
        {
            _Unknown = new IndustryStandardType(0, "Unknown");
            _JJG = new IndustryStandardType(10, LanguageHelper.Instance.GetString("LANG_DOMAIN_INDUSTRYSTANDARDTYPE_JJG"));
            _ISO17025 = new IndustryStandardType(20, LanguageHelper.Instance.GetString("LANG_DOMAIN_INDUSTRYSTANDARDTYPE_ISO17025"));
        }

        public static List<IndustryStandardType> GetData()
        {
            List<IndustryStandardType> list = new List<IndustryStandardType> { JJG, ISO17025 };
            return list;
        }

        public byte TypeID
        {
            get { return this._TypeID; }
            set { this._TypeID = value; }
        }

        public string Description
        {
            get
            {
                // A default-constructed value has a null description and reports the Unknown text
                // instead.
                if (this._Description == null)
                    this._Description = Unknown.Description;
                return this._Description;
            }
            set { this._Description = value; }
        }

        private IndustryStandardType(byte typeID, string desc)
        {
            this._TypeID = typeID;
            this._Description = desc;
        }

        public static IndustryStandardType Unknown
        {
            get { return _Unknown; }
        }

        public static IndustryStandardType JJG
        {
            get { return _JJG; }
        }

        public static IndustryStandardType ISO17025
        {
            get { return _ISO17025; }
        }

        public override string ToString()
        {
            return Description;
        }

        public static bool operator ==(IndustryStandardType s1, IndustryStandardType s2)
        {
            return s1.TypeID == s2.TypeID;
        }

        public static bool operator !=(IndustryStandardType s1, IndustryStandardType s2)
        {
            return !(s1.TypeID == s2.TypeID);
        }

        public  bool IsEquals(int value)
        {
            return value == TypeID;
        }

        /// <summary>
        /// Only 20 maps to ISO17025; every other number, including 0 and 10, returns JJG, so Parse
        /// never yields Unknown.
        /// </summary>
        public static IndustryStandardType Parse(int value)
        {
            if (_ISO17025.IsEquals(value))
                return _ISO17025;
            else
                return _JJG;
        }

        /// <summary>
        /// Unboxing a null or a different type throws and is caught, so those cases return false
        /// instead of an exception.
        /// </summary>
        public override bool Equals(object obj)
        {
            try
            {
                IndustryStandardType m = (IndustryStandardType)obj;
                return this == m;
            }
            catch
            {
                return false;
            }
        }
    }
}
