/*
 * Represents a business kind (unknown, test, verification, calibration) as a struct with a numeric
 * ID and a display name. The four fixed instances are built once in the static constructor, with
 * names looked up through LanguageHelper, and Default is picked from ACalProductInfo.Company.
 * Equality, the == and != operators and both Parse overloads compare by TypeID alone, so a value
 * read back by ID matches the fixed instance whatever its name. Other helpers filter the
 * selectable kinds by GlobalParam display flags and map between IDs, fixed code names and
 * localized text.
 */
using System;
using System.Collections.ObjectModel;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.ModuleBase;

namespace Cal2.DomainModel.TestConfiguration
{
    [Serializable]
    public struct BusinessType
    {
        private int _TypeID;
        private string _TypeName;

        /// <summary>
        /// When the company matches neither branch of the static constructor, this stays the
        /// zero-initialized struct (TypeID 0, null name), which compares equal to Unknow.
        /// </summary>
        private static readonly BusinessType _Unknow;
        private static readonly BusinessType _Default;
        private static BusinessType _Verification;
        private static BusinessType _Calibration;
        private static BusinessType _Test;

        public int TypeID
        {
            get { return _TypeID; }
            set { _TypeID = value; }
        }

        public string TypeName
        {
            get
            {
                // A default(BusinessType) has a null name, so the getter substitutes Unknow's
                // localized name instead of returning null.
                if (_TypeName == null)
                    _TypeName = Unknow.TypeName;
                return _TypeName;
            }
            set { _TypeName = value; }
        }

        /// <summary>
        /// Names are resolved once, on first use of the type, so they stay in the language active
        /// at that moment.
        /// </summary>
        static BusinessType()
        {
            _Unknow = new BusinessType(0, "Unknow", LanguageHelper.Instance.GetString("LANG_DOMAIN_BUSINESSTYPE_UNKNOWN"));
            _Verification = new BusinessType(200, "Verification", LanguageHelper.Instance.GetString("LANG_DOMAIN_BUSINESSTYPE_VERIFICATION"));
            _Calibration = new BusinessType(300, "Calibration", LanguageHelper.Instance.GetString("LANG_DOMAIN_BUSINESSTYPE_CALIBRATION"));
            _Test = new BusinessType(100, "Test", LanguageHelper.Instance.GetString("LANG_DOMAIN_BUSINESSTYPE_TEST"));

            if (ACalProductInfo.Company == CompanyName.DALREREX)
            {
                _Default = _Verification;
            }
            else if (ACalProductInfo.Company ==  CompanyName.XMAS)
            {
                _Default = _Calibration;
            }
        }
        /// <summary>
        /// The code name is kept only when it is null or empty; otherwise the localized resource
        /// text replaces it, so TypeName holds the translated text rather than e.g. "Verification".
        /// </summary>
        private BusinessType(int typeID,string type,string resxValue)
        {
            this._TypeID = typeID;
            this._TypeName = type;
            if(!string.IsNullOrEmpty(type))
                this._TypeName = resxValue;
        }

        public bool IsUnknown()
        {
            return Equals(Unknow);
        }

        /// <summary>
        /// Builds a new list on each call, in the order Verification, Calibration, Test. A kind is
        /// removed only when its flag is explicitly false; if ProfileParameterDisplay is null, null
        /// == false is false and all three stay. Remove matches through Equals, i.e. by TypeID.
        /// </summary>
        public static ObservableCollection<BusinessType> GetAllTypes()
        {
            ObservableCollection<BusinessType> TempList = new ObservableCollection<BusinessType>()
            {
                Verification,Calibration,Test
            };

            if(GlobalParam.Instance.ProfileParameterDisplay?.IsShowVerification == false)
            {
                TempList.Remove(Verification);
            }
            if (GlobalParam.Instance.ProfileParameterDisplay?.IsShowCalibration == false)
            {
                TempList.Remove(Calibration);
            }
            if (GlobalParam.Instance.ProfileParameterDisplay?.IsShowTest == false)
            {
                TempList.Remove(Test);
            }
            return TempList;
        }

        public static BusinessType Unknow
        {
            get { return BusinessType._Unknow; }
        }

        public static BusinessType Default
        {
            get { return BusinessType._Default; }
        }

        public static BusinessType Verification
        {
            get { return BusinessType._Verification; }
        }

        public static BusinessType Calibration
        {
            get { return BusinessType._Calibration; }
        }

        public static BusinessType Test
        {
            get { return BusinessType._Test; }
        }

        public override string ToString()
        {
            return _TypeName;
        }

        public static bool operator ==(BusinessType r1, BusinessType r2)
        {
            return (r1.TypeID == r2.TypeID);
        }

        public static bool operator !=(BusinessType r1, BusinessType r2)
        {
            return (r1.TypeID != r2.TypeID);
        }

        public override bool Equals(Object obj)
        {
            if (obj is BusinessType)
            {
                BusinessType objpt = (BusinessType)obj;
                return (objpt == this);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Compares against the localized TypeName, so matching code names such as "Verification"
        /// works only when the localized text matches. A null value throws.
        /// </summary>
        public bool IsEquals(string value)
        {
            String installbusiness = value.ToUpper();
            return installbusiness == this.TypeName.ToUpper();
        }
        public bool IsEquals(int value)
        {
            return value == this.TypeID;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Accepts the localized name or the code name in any letter case, checked in the order
        /// Verification, Calibration, Test; e.g. "calibration" uppercases to "CALIBRATION" and
        /// returns Calibration. Null, empty or unmatched text yields Unknow.
        /// </summary>
        public static BusinessType Parse(string value)
        {
            if (string.IsNullOrEmpty(value))
                return Unknow;

            if (Verification.IsEquals(value.ToUpper()) || value.ToUpper() == "VERIFICATION")
                return Verification;

            if (Calibration.IsEquals(value.ToUpper()) || value.ToUpper() == "CALIBRATION")
                return Calibration;

            if (Test.IsEquals(value.ToUpper()) || value.ToUpper() == "TEST")
                return Test;
            return Unknow;
        }
        /// <summary>
        /// Maps 200, 300 and 100 to Verification, Calibration and Test; any other number, 0
        /// included, yields Unknow.
        /// </summary>
        public static BusinessType Parse(int value)
        {
            if (Verification.IsEquals(value))
                return Verification;

            if (Calibration.IsEquals(value))
                return Calibration;

            if (Test.IsEquals(value))
                return Test;
            return Unknow;
        }

        /// <summary>
        /// Uses only the argument, not this instance, and returns the fixed code name; e.g. 100
        /// gives "Test".
        /// </summary>
        public string GetBusinessTypeName(int value)
        {

            if (Verification.IsEquals(value))
                return "Verification";

            if (Calibration.IsEquals(value))
                return "Calibration";

            if (Test.IsEquals(value))
                return "Test";
            return "Unknow";
        }

        /// <summary>
        /// Returns the untranslated code name for this value's ID, independent of the language
        /// TypeName was built in.
        /// </summary>
        public string GetTemplateTypeName()
        {
            if (Verification == this)
                return "Verification";

            if (Calibration == this)
                return "Calibration";

            if (Test == this)
                return "Test";
            return "Unknow";
        }


        /// <summary>
        /// Turns a stored code name into the current language's text, asking LanguageHelper on
        /// every call. Empty input gives an empty string; unmatched names give the localized
        /// unknown text.
        /// </summary>
        public static string ParseTypeNameToCurrentLanguage(string value)
        {
            if (string.IsNullOrEmpty(value))
                return string.Empty;
            string nameUpper = value.ToUpper();
            if (nameUpper == "VERIFICATION")
                return LanguageHelper.Instance.GetString("LANG_DOMAIN_BUSINESSTYPE_VERIFICATION");
            if (nameUpper == "CALIBRATION")
                return LanguageHelper.Instance.GetString("LANG_DOMAIN_BUSINESSTYPE_CALIBRATION");
            if (nameUpper == "TEST")
                return LanguageHelper.Instance.GetString("LANG_DOMAIN_BUSINESSTYPE_TEST");
            return LanguageHelper.Instance.GetString("LANG_DOMAIN_BUSINESSTYPE_UNKNOWN");
        }
    }
}
