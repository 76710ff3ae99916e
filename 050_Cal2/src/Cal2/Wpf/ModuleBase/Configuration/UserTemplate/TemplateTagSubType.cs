/*
 * Defines the sub-type tags that describe extra template kinds (common covers, brief reports and
 * barcodes) and finds one from stored database values. Each instance adds itself to Tags through
 * the protected constructor while the static field initializers run. The static constructor then
 * groups the instances into CoverCommonTags, ReportTags and BarcodeTags. A tag is identified by
 * its Encoding and, for the cover tags, by a Tag3 copied from a calibration tag; FitTagForFields
 * matches on these two values. CombineFullNameString builds the cover title text from two names.
 */
using Cal2.Wpf.ModuleBase.Localization;
using System.Collections.Generic;
using System.Linq;

namespace Cal2.Wpf.ModuleBase.Configuration.UserTemplate
{
    /// <summary>
    /// CertTemplate Tag: Extra, 通过下面的CheckBox选择
    /// </summary>
    public class TemplateTagSubType : TemplateTagBase
    {
        #region class consts

        public const string TAG_CATEGORY = "SubType";//CertificateMaster.ElectronicSignVersion字段记录的标签类型

        /// <summary>
        /// 所有的SubType
        /// </summary>
        public static readonly List<TemplateTagSubType> Tags = new List<TemplateTagSubType>();




        /// <summary>
        /// 封面通用类型
        /// </summary>
        public static readonly List<TemplateTagSubType> CoverCommonTags;
        /// <summary>
        /// All four cover tags share the Encoding "Cover_Common" and differ only by Tag3, the
        /// Tag3 of their calibration tag.
        /// </summary>
        public static readonly TemplateTagSubType CoverCommon = new TemplateTagSubType()
        {
            Encoding = "Cover_Common",
            Tag3 = TemplateTagCalibration.Common.Tag3,
            NameStringResx = "LANG_MODULE_CERTIFICATE_UNIFORMCOVER",
            ValidTemplateFileNameResx = "LANG_MODULE_USERTEMPLATECENTER_TEMPLATETAG_SUBTYPE_COVERCOMMONFILENAME",
        };
        /// <summary>
        /// Tag3 is read from TemplateTagCalibration's static instances, so initializing this class
        /// also initializes that one. Only this Tag3 value lets a two-field lookup tell the four
        /// Cover_Common tags apart.
        /// </summary>
        public static readonly TemplateTagSubType CoverCommonPressure = new TemplateTagSubType()
        {
            Encoding = "Cover_Common",
            Tag3 = TemplateTagCalibration.Pressure.Tag3,
            NameStringResx = "LANG_MODULE_USERTEMPLATECENTER_TEMPLATETAG_SUBTYPE_COVERCOMMONPRESSURE",
            ValidTemplateFileNameResx = "LANG_MODULE_USERTEMPLATECENTER_TEMPLATETAG_SUBTYPE_COVERCOMMONFILENAME",
        };
        public static readonly TemplateTagSubType CoverCommonTemperature = new TemplateTagSubType()
        {
            Encoding = "Cover_Common",
            Tag3 = TemplateTagCalibration.Temperature.Tag3,
            NameStringResx = "LANG_MODULE_USERTEMPLATECENTER_TEMPLATETAG_SUBTYPE_COVERCOMMONTEMPERATURE",
            ValidTemplateFileNameResx = "LANG_MODULE_USERTEMPLATECENTER_TEMPLATETAG_SUBTYPE_COVERCOMMONFILENAME",
        };
        public static readonly TemplateTagSubType CoverCommonSpaceTemperatureField = new TemplateTagSubType()
        {
            Encoding = "Cover_Common",
            Tag3 = TemplateTagCalibration.TempField.Tag3,
            NameStringResx = "LANG_MODULE_USERTEMPLATECENTER_TEMPLATETAG_SUBTYPE_COVERCOMMONSPACETEMPERATUREFIELD",
            ValidTemplateFileNameResx = "LANG_MODULE_USERTEMPLATECENTER_TEMPLATETAG_SUBTYPE_COVERCOMMONFILENAME",
        };

        /// <summary>
        /// 简报类型
        /// </summary>
        public static readonly List<TemplateTagSubType> ReportTags;
        /// <summary>
        /// Report and barcode tags leave Tag3 null. A two-field lookup therefore finds them only
        /// when the second field is null or is not a string.
        /// </summary>
        public static readonly TemplateTagSubType ReportRecord = new TemplateTagSubType()
        {
            Encoding = "Report_Record",
            NameStringResx = "LANG_MODULE_USERTEMPLATECENTER_TEMPLATETAG_SUBTYPE_REPORTRECORD",
            ValidTemplateFileNameResx = "LANG_MODULE_USERTEMPLATECENTER_TEMPLATETAG_SUBTYPE_REPORTRECORDFILENAME",
            DocumentTagID = "490C276504D3459681ECDFE5974AB341"
        };
        public static readonly TemplateTagSubType ReportCertificate = new TemplateTagSubType()
        {
            Encoding = "Report_Certificate",
            NameStringResx = "LANG_MODULE_USERTEMPLATECENTER_TEMPLATETAG_SUBTYPE_REPORTCERTIFICATE",
            ValidTemplateFileNameResx = "LANG_MODULE_USERTEMPLATECENTER_TEMPLATETAG_SUBTYPE_REPORTCERTIFICATEFILENAME",
            DocumentTagID = "D5B37967CACD40FCAA0C659A1E1F96CC"
        };

        /// <summary>
        /// 条码类型
        /// </summary>
        public static readonly List<TemplateTagSubType> BarcodeTags;
        public static readonly TemplateTagSubType BarcodeDUT = new TemplateTagSubType()
        {
            Encoding = "Barcode_DUT",
            NameStringResx = "LANG_MODULE_USERTEMPLATECENTER_TEMPLATETAG_SUBTYPE_BARCODEDUT",
            ValidTemplateFileNameResx = "LANG_MODULE_USERTEMPLATECENTER_TEMPLATETAG_SUBTYPE_BARCODEDUTFILENAME",
            DocumentTagID = "A5FB74DAC331440EA6918BCE45D4D531"
        };
        public static readonly TemplateTagSubType BarcodeREF = new TemplateTagSubType()
        {
            Encoding = "Barcode_REF",
            NameStringResx = "LANG_MODULE_USERTEMPLATECENTER_TEMPLATETAG_SUBTYPE_BARCODEREF",
            ValidTemplateFileNameResx = "LANG_MODULE_USERTEMPLATECENTER_TEMPLATETAG_SUBTYPE_BARCODEREFFILENAME",
            DocumentTagID = "EC5C2C7169E047F695DD190C7B038F0C"
        };
        public static readonly TemplateTagSubType BarcodeCERT = new TemplateTagSubType()
        {
            Encoding = "Barcode_CERT",
            NameStringResx = "LANG_MODULE_USERTEMPLATECENTER_TEMPLATETAG_SUBTYPE_BARCODECERT",
            ValidTemplateFileNameResx = "LANG_MODULE_USERTEMPLATECENTER_TEMPLATETAG_SUBTYPE_BARCODECERTFILENAME",
            DocumentTagID = "758681CF08F84377BA9F5285CC51DF32"
        };
        public static readonly TemplateTagSubType BarcodeCHANNEL = new TemplateTagSubType()
        {
            Encoding = "Barcode_CHANNEL",
            NameStringResx = "LANG_MODULE_USERTEMPLATECENTER_TEMPLATETAG_SUBTYPE_BARCODECHANNEL",
            ValidTemplateFileNameResx = "LANG_MODULE_USERTEMPLATECENTER_TEMPLATETAG_SUBTYPE_BARCODECHANNELFILENAME",
            DocumentTagID = "867DAC66A7204144828F4169705349D4"
        };
        #endregion

        /// <summary>
        /// Runs after every static field initializer above, so all instances already exist and are
        /// in Tags when the group lists are built. Tags holds them in declaration order, from
        /// CoverCommon through BarcodeCHANNEL, and that order decides FirstOrDefault results.
        /// </summary>
        static TemplateTagSubType()
        {
            CoverCommonTags = new List<TemplateTagSubType>() { CoverCommon, CoverCommonPressure, CoverCommonTemperature, CoverCommonSpaceTemperatureField };

            // ReportTags is assigned only for the two company values handled here. Any other value
            // leaves it null, so its contents depend on ACalProductInfo.Company.
            switch (ACalProductInfo.Company)
            {
                case CompanyName.ConST:
                    {
                        ReportTags = new List<TemplateTagSubType>() { ReportRecord, ReportCertificate };

                        break;
                    }

                case CompanyName.Telveria:
                    {
                        ReportTags = new List<TemplateTagSubType>() { ReportCertificate };

                        break;
                    }
            }

            BarcodeTags = new List<TemplateTagSubType>() { BarcodeDUT, BarcodeREF, BarcodeCERT };
        }

        /// <summary>
        /// Any construction, including one through a subclass, appends to Tags, which is the only
        /// list FitTagForFields searches.
        /// </summary>
        protected TemplateTagSubType()
        {
            Tags.Add(this);
        }

        #region public override List<string> FeatureFields

        public override List<string> FeatureFields
        {
            get
            {
                // For report and barcode tags the second entry is null, because their Tag3 is
                // never set.
                return new List<string>() { this.Encoding, this.Tag3 };
            }
        } 
        #endregion

        #region public string Encoding + Tag3

        public string Encoding { get; private set; }

        public string Tag3 { get; private set; } 
        #endregion

        #region public string NameString

        private string _NameString = null;
        public string NameString
        {
            get
            {
                // Resolved on first read and cached in _NameString. A null result from GetString
                // makes the next read look it up again.
                if (_NameString == null)
                    _NameString = LanguageHelper.Instance.GetString(this.NameStringResx);
                return _NameString;
            }
            private set
            {
                _NameString = value;
            }
        }

        public string NameStringResx { get; private set; }

        #endregion

        #region public string ValidTemplateFileName

        private string _ValidTemplateFileName = null;
        public string ValidTemplateFileName
        {
            get
            {
                // Same lazy lookup and caching as NameString, keyed by ValidTemplateFileNameResx.
                if (_ValidTemplateFileName == null)
                    _ValidTemplateFileName = LanguageHelper.Instance.GetString(this.ValidTemplateFileNameResx);
                return _ValidTemplateFileName;
            }
            private set
            {
                _ValidTemplateFileName = value;
            }
        }

        public string ValidTemplateFileNameResx { get; private set; } 

        #endregion

        #region 动态取得Tag: FitTagForFields(object[] field)

        /// <summary>
        /// 根据DB的Tag字段，选择合适的Tag对象
        /// </summary>
        /// <returns>返回合适的模板Tag</returns>
        internal static TemplateTagSubType FitTagForFields(params object[] fields)
        {
            TemplateTagSubType tag = null;

            //2个参数
            if (fields.Length >= 2)
            {
                // With two or more fields, both Encoding and Tag3 must match, and fields after the
                // second are ignored. For example, ("Cover_Common",
                // TemplateTagCalibration.Pressure.Tag3) gives CoverCommonPressure. The as cast
                // turns any non-string field into null.
                string fieldValue1 = fields[0] as string;
                string fieldValue2 = fields[1] as string;
                tag = Tags.FirstOrDefault(t => t.Encoding == fieldValue1 && t.Tag3 == fieldValue2);
            }
            //1个参数
            else if (fields.Length >= 1)
            {
                // With one field only Encoding is compared. "Cover_Common" therefore returns
                // CoverCommon, the first of the four cover tags to be registered.
                string fieldValue1 = fields[0] as string;
                tag = Tags.FirstOrDefault(t => t.Encoding == fieldValue1);
            }

            // An empty array, or values that match no tag, give null.
            return tag;
        }

        /// <summary>
        /// 结合送检单位和送检单位类型的名称，作为封面总标题的内容。
        /// </summary>
        public static string CombineFullNameString(string uutConfigurationName, string uutTypeName)
        {
            var result = string.Empty;
            // Examples: ("Unit", "Type") gives "Unit(Type)"; (null, "Type") gives "Type"; ("Unit",
            // "") gives "Unit"; when both are null or empty the result is the empty string.
            if (!string.IsNullOrEmpty(uutConfigurationName) && !string.IsNullOrEmpty(uutTypeName))
            {
                result = string.Format("{0}({1})", uutConfigurationName, uutTypeName);
            }
            else if (!string.IsNullOrEmpty(uutTypeName))
            {
                result = uutTypeName;
            }
            else if (!string.IsNullOrEmpty(uutConfigurationName))
            {
                result = uutConfigurationName;
            }

            return result;
        }
        #endregion


    }
}
