/*
 * Value type for the template styles Unknow (0), General (100) and Blank (200), built once in the
 * static constructor with localized names. Equality, hashing and the == operator compare StyleID
 * only, so a default-constructed value equals Unknow. Parse maps a name or an ID back to one of
 * the three statics.
 */
using System;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;
using System.Collections.ObjectModel;

namespace Cal2.DomainModel.TestConfiguration
{
    public struct TemplateStyle
    {
        private int _StyleID;
        private string _Name;

        private static readonly TemplateStyle _Unknow;
        private static TemplateStyle _General;
        private static TemplateStyle _Blank;

        public int StyleID
        {
            get
            {
                return _StyleID;
            }
            set
            {
                _StyleID = value;
            }
        }

        public string Name
        {
            get
            {
                // A default struct has a null name, so the getter falls back to Unknow.Name and
                // stores it, but only in the copy being read.
                if (_Name == null)
                    _Name = Unknow.Name;
                return _Name;
            }
            set
            {
                _Name = value;
            }
        }

        #region TemplateStyle Common
        static TemplateStyle()
        {
            _Unknow = new TemplateStyle(0, "Unknow", LanguageHelper.Instance.GetString("LANG_COMMONTYPE_UNKNOWN"));
            _General = new TemplateStyle(100, "General Template", LanguageHelper.Instance.GetString("LANG_DOMAIN_TEMPLATESTYLE_GENERAL"));
            _Blank = new TemplateStyle(200, "Blank Template", LanguageHelper.Instance.GetString("LANG_DOMAIN_TEMPLATESTYLE_BLANK"));
        }

        private TemplateStyle (int typeID, string type, string resxValue)
        {
            _StyleID = typeID;
            _Name = type;
            // A non-empty localized string replaces the English name, so Name usually holds the
            // localized text.
            if (!string.IsNullOrEmpty(resxValue))
                _Name = resxValue;
        }

        /// <summary>
        /// Compares StyleID with 0, so default(TemplateStyle) also counts as unknown.
        /// </summary>
        public bool IsUnknown()
        {
            return Equals(Unknow);
        }

        public static ObservableCollection<TemplateStyle> GetAllTemplateStyles()
        {
            // Returns a new collection on each call and leaves out Unknow.
            return new ObservableCollection<TemplateStyle>() { General, Blank };
        }

        public static TemplateStyle Unknow
        {
            get
            {
                return _Unknow;
            }
        }

        public static TemplateStyle General
        {
            get
            {
                return _General;
            }
        }

        public static TemplateStyle Blank
        {
            get
            {
                return _Blank;
            }
        }

        public override string ToString()
        {
            return Name;
        }

        public static bool operator ==(TemplateStyle r1, TemplateStyle r2)
        {
            return r1.StyleID == r2.StyleID;
        }

        public static bool operator !=(TemplateStyle r1, TemplateStyle r2)
        {
            return !(r1.StyleID == r2.StyleID);
        }

        public override bool Equals(object obj)
        {
            if (obj is TemplateStyle)
            {
                TemplateStyle tempStyle = (TemplateStyle)obj;
                return tempStyle == this;
            }
            else
            {
                return false;
            }
        }

        public bool IsEquals(string value)
        {
            // Case-insensitive match against the current Name; a null value throws here.
            string temp = value.ToUpper();
            return temp == Name.ToUpper();
        }

        public bool IsEquals(int value)
        {
            return value == StyleID;
        }

        public override int GetHashCode()
        {
            return StyleID.GetHashCode();
        }

        public static TemplateStyle Parse(string value)
        {
            // Matches against the localized Name, so "General Template" maps to General only when
            // that resource string is empty; anything unmatched gives Unknow.
            if (string.IsNullOrEmpty(value))
                return Unknow;
            else if (General.IsEquals(value.ToUpper()))
                return General;
            else if (Blank.IsEquals(value.ToUpper()))
                return Blank;
            else
                return Unknow;
        }

        /// <summary>
        /// 100 gives General, 200 gives Blank, and any other ID, such as 0 or 150, gives Unknow.
        /// </summary>
        public static TemplateStyle Parse(int value)
        {
            if (General.IsEquals(value))
                return General;
            else if (Blank.IsEquals(value))
                return Blank;
            else
                return Unknow;
        }
        #endregion
    }
}
