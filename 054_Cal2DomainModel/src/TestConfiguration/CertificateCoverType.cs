/*
 * Value type listing certificate cover kinds, each pairing a numeric TypeID with a display name
 * from LanguageHelper. Five static instances are built once in the static constructor and exposed
 * through properties. Equality uses TypeID, and the two Parse overloads match either the ID or the
 * display name. Besides the localized TypeName, the type keeps fixed English keys ("Verification",
 * "Calibration", "Test", "Uniform"); GetBusinessTypeName produces them and
 * ParseTypeNameToCurrentLanguage turns them back into localized text.
 */
using System;
using System.Text;
using System.Collections.ObjectModel;

namespace Cal2.DomainModel.TestConfiguration
{
    /// <summary>
    /// 证书封面类别
    /// </summary>
    [Serializable]
    public struct CertificateCoverType
    {
        public int TypeID
        {
            get { return _TypeID; }
            set { _TypeID = value; }
        }
        /// <summary>
        /// A default-constructed value has a null name, so the getter substitutes Unknow's
        /// localized name and caches it. Because this is a struct, the cached name lands only in
        /// the value being read.
        /// </summary>
        public string TypeName
        {
            get 
            {
                if (_TypeName == null)
                    _TypeName = Unknow.TypeName;
                return _TypeName; 
            }
            set { _TypeName = value; }
        }

        private int _TypeID;
        private string _TypeName;
        private static readonly CertificateCoverType _Unknow;
        private static CertificateCoverType _VerificationCover;
        private static CertificateCoverType _CalibrationCover;
        private static CertificateCoverType _TestCover;
        private static CertificateCoverType _UniformCover;

        /// <summary>
        /// Names are fetched once, when the type is first used, and are not refreshed if the
        /// current language changes later.
        /// </summary>
        static CertificateCoverType()
        {
            _Unknow = new CertificateCoverType(0, "Unknow", Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_DOMAIN_BUSINESSTYPE_UNKNOWN"));
            _VerificationCover = new CertificateCoverType(400, "Verification", Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_VERIFICATIONCOVER"));
            _CalibrationCover = new CertificateCoverType(200, "Calibration", Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_CALIBRATIONCOVER"));
            _TestCover = new CertificateCoverType(300, "Test", Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_TESTCOVER"));
            _UniformCover = new CertificateCoverType(100, "Uniform", Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UNIFORMCOVER"));
        }
        /// <summary>
        /// The type argument only decides whether resxValue is used. For any non-empty key,
        /// TypeName ends up as the localized text and the English key itself is not kept.
        /// </summary>
        private CertificateCoverType(int typeID, string type, string resxValue)
        {
            _TypeID = typeID;
            _TypeName = type;
            if (!string.IsNullOrEmpty(type))
                _TypeName = resxValue;
        }

        /// <summary>
        /// Compares by TypeID through Equals, so any value with TypeID 0, including
        /// default(CertificateCoverType), counts as unknown.
        /// </summary>
        public bool IsUnknown()
        {
            return this.Equals(Unknow);
        }

        /// <summary>
        /// 获得全部的证书封面类别（不含未知）
        /// </summary>
        public static ObservableCollection<CertificateCoverType> GetAllTypes()
        {
            // Returns a fresh collection on each call, ordered Uniform, Verification, Calibration,
            // Test, with Unknow left out.
            return new ObservableCollection<CertificateCoverType>
                {
                    UniformCover,
                    VerificationCover,
                    CalibrationCover,
                    TestCover
                };
        }

        /// <summary>
        /// 未知类型
        /// </summary>
        public static CertificateCoverType Unknow
        {
            get { return _Unknow; }
        }

        /// <summary>
        /// 校验证书类型
        /// </summary>
        public static CertificateCoverType VerificationCover
        {
            get { return _VerificationCover; ; }
        }

        /// <summary>
        /// 检定证书类型
        /// </summary>
        public static CertificateCoverType CalibrationCover
        {
            get { return _CalibrationCover; }
        }

        /// <summary>
        /// 检测证书类型
        /// </summary>
        public static CertificateCoverType TestCover
        {
            get { return _TestCover; }
        }

        /// <summary>
        /// 通用证书类型
        /// </summary>
        public static CertificateCoverType UniformCover
        {
            get { return _UniformCover; }
        }

        public override string ToString()
        {
            return this._TypeName;
        }

        /// <summary>
        /// Only TypeID is compared, so two values with the same ID and different names are equal.
        /// </summary>
        public static bool operator ==(CertificateCoverType r1, CertificateCoverType r2)
        {
            return r1.TypeID == r2.TypeID;
        }
        public static bool operator !=(CertificateCoverType r1, CertificateCoverType r2)
        {
            return !(r1.TypeID == r2.TypeID);
        }

        public override bool Equals(object obj)
        {
            if (obj is CertificateCoverType)
            {
                CertificateCoverType o = (CertificateCoverType)obj;
                return o == this;
            }
            return false;
        }

        /// <summary>
        /// 校验是否等于 TypeName
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool IsEquals(string value)
        {
            // Case-insensitive comparison against the stored TypeName, which is the localized
            // display text and not the English key. The argument must not be null.
            string v = value.ToUpper();
            return v == this.TypeName.ToUpper();
        }

        /// <summary>
        /// 校验是否等于 TypeID
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool IsEquals(int value)
        {
            return value == this.TypeID;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Matches the input case-insensitively against each cover's localized name, so it parses
        /// text as shown in the current language. English keys from GetBusinessTypeName match only
        /// when they equal a localized name. Null, empty or unmatched input gives Unknow.
        /// </summary>
        public static CertificateCoverType Parse(string value)
        {
            if (string.IsNullOrEmpty(value))
                return Unknow;

            if (VerificationCover.IsEquals(value.ToUpper()))
                return VerificationCover;
            if (CalibrationCover.IsEquals(value.ToUpper()))
                return CalibrationCover;
            if (TestCover.IsEquals(value.ToUpper()))
                return TestCover;
            if (UniformCover.IsEquals(value.ToUpper()))
                return UniformCover;

            return Unknow;
        }

        /// <summary>
        /// Maps 400, 200, 300 and 100 to their covers; any other ID, including 0, returns Unknow.
        /// For example, Parse(300) gives TestCover.
        /// </summary>
        public static CertificateCoverType Parse(int value)
        {
            if (VerificationCover.IsEquals(value))
                return VerificationCover;
            if (CalibrationCover.IsEquals(value))
                return CalibrationCover;
            if (TestCover.IsEquals(value))
                return TestCover;
            if (UniformCover.IsEquals(value))
                return UniformCover;

            return Unknow;
        }

        /// <summary>
        /// 根据TypeID返回业务类型的字符串。
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public string GetBusinessTypeName(int value)
        {
            // Ignores the instance's own fields and maps the given ID to its fixed English key.
            // For example, 200 yields "Calibration", and unknown IDs yield "Unknow".
            if (VerificationCover.IsEquals(value))
                return "Verification";
            if (CalibrationCover.IsEquals(value))
                return "Calibration";
            if (TestCover.IsEquals(value))
                return "Test";
            if (UniformCover.IsEquals(value))
                return "Uniform";

            return "Unknow"; 
        }

        /// <summary>
        /// 根据type字符返回多语言字符串
        /// </summary>
        public static string ParseTypeNameToCurrentLanguage(string value)
        {
            // Reverses GetBusinessTypeName: the English key, compared case-insensitively, selects
            // the localization resource. Empty input gives an empty string, and any unrecognised
            // text, including "Unknow", gives the localized unknown name.
            if (string.IsNullOrEmpty(value))
                return string.Empty;

            var v = value.ToUpper();
            if (v == "VERIFICATION")
                return Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_VERIFICATIONCOVER");
            if (v == "CALIBRATION")
                return Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_CALIBRATIONCOVER");
            if (v == "TEST")
                return Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_TESTCOVER");
            if (v == "UNIFORM")
                return Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_CERTIFICATE_UNIFORMCOVER");

            return Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_DOMAIN_BUSINESSTYPE_UNKNOWN");            
        }
    }
}
