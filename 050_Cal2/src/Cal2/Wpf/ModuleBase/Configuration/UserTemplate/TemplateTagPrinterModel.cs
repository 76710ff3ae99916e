/*
 * Defines the fixed set of printer-model tags a barcode template can carry, and finds one from a
 * stored database value. Each instance is created once during static initialization and adds
 * itself to the shared Tags list through the protected constructor. That list is what
 * FitTagForField searches, either by the Tag3 string or by the integer MakerTypeID. Display texts
 * are kept as resource keys and resolved lazily through LanguageHelper.
 */
using Cal2.SpreadSheet.Utils;
using Cal2.Wpf.ModuleBase.Localization;
using System.Collections.Generic;
using System.Linq;

namespace Cal2.Wpf.ModuleBase.Configuration.UserTemplate
{
    /// <summary>
    /// CertTemplate Tag: PrinterModel, 通过下面的ComboBox选择
    /// </summary>
    public class TemplateTagPrinterModel : TemplateTagBase
    {
        #region class consts

        public const string TAG_CATEGORY = "PrinterModel";

        /// <summary>
        /// Must stay declared before Brother, because static field initializers run in text order
        /// and Brother's constructor adds to this list. The resulting order is Brother, then
        /// ACalLabelPlus, then GodexEZ1100Plus, since the static constructor runs after all field
        /// initializers. That order decides which entry FirstOrDefault returns if two instances
        /// share a key.
        /// </summary>
        public static readonly List<TemplateTagPrinterModel> Tags = new List<TemplateTagPrinterModel>();
        public static readonly TemplateTagPrinterModel Brother = new TemplateTagPrinterModel()
        {
            Tag3 = "PrinterModel_Brother",
            NameStringResx = "LANG_MAKERTYPE_BROTHER",
            ValidTemplateFileNameResx = "LANG_MODULE_USERTEMPLATECENTER_TEMPLATETAG_PRINTERMODEL_BROTHER",
            DocumentTagID = "14105504AFDD4394856FB921BCDAF669",
            ValidTemplateExtensions = new List<string>() { ".lbx" },
            MakerTypeID = 40
        };
        public static readonly TemplateTagPrinterModel GodexEZ1100Plus;
        public static readonly TemplateTagPrinterModel ACalLabelPlus;

        #endregion
        
        static TemplateTagPrinterModel()
        {
            // ToList copies the supported extension keys into this tag's own list when the type is
            // initialized, so later changes to that dictionary do not reach
            // ValidTemplateExtensions.
            var acalLabelPlusExtenstions = System.Linq.Enumerable.ToList(ExcelBuildingTool.SupportedCertificateExtensionExcelFormats.Keys);
            ACalLabelPlus = new TemplateTagPrinterModel() 
            {
                Tag3 = "PrinterModel_ACalLabelPlus",
                NameStringResx = "LANG_MAKERTYPE_ACALLABELPLUS",
                ValidTemplateFileNameResx = "LANG_MODULE_USERTEMPLATECENTER_TEMPLATETAG_PRINTERMODEL_ACALLABELPLUS",
                DocumentTagID = "BA49DCA05A4844C991615F26C98E15D2",
                ValidTemplateExtensions = acalLabelPlusExtenstions,
                MakerTypeID = 60
            };

            GodexEZ1100Plus = new TemplateTagPrinterModel() 
            {
                Tag3 = "PrinterModel_GodexEZ1100Plus",
                NameStringResx = "LANG_MAKERTYPE_GODEXEZ1100PLUS",
                ValidTemplateFileNameResx = "LANG_MODULE_USERTEMPLATECENTER_TEMPLATETAG_PRINTERMODEL_GODEXEZ1100PLUS",
                DocumentTagID = "3BB3A6C3AAC9475BA20527B853359009",
                ValidTemplateExtensions = new List<string>() { ".cmd" },
                MakerTypeID = 50
            };
        }

        /// <summary>
        /// Every construction, including one through a subclass, appends the new instance to Tags.
        /// Creating another instance with the same keys would add a second entry, and lookups would
        /// keep returning the earlier one.
        /// </summary>
        protected TemplateTagPrinterModel()
        {
            Tags.Add(this);
        }

        #region public override List<string> FeatureFields

        /// <summary>
        /// Tag3 is the only feature field of this tag type, and each read builds a new list.
        /// </summary>
        public override List<string> FeatureFields
        {
            get
            {
                return new List<string>() { this.Tag3 };
            }
        }
        #endregion

        #region public string Tag3

        public string Tag3 { get; private set; }

        #endregion

        #region public string NameString

        private string _NameString = null;
        public string NameString
        {
            get
            {
                // Resolved on first read and cached in _NameString. If GetString returns null, the
                // lookup is repeated on the next read.
                if(_NameString == null)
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

        #region public List<string> ValidTemplateExtensions { get; private set; }

        public List<string> ValidTemplateExtensions { get; private set; }

        #endregion

        #region public int MakerTypeID { get; private set; }

        /// <summary>
        /// 这个值和DB中的DCS.MakerTypes的EnumID字段对应
        /// </summary>
        public int MakerTypeID { get; private set; }

        #endregion

        #region 动态取得Tag: FitTagForField(object field)

        /// <summary>
        /// 根据DB的Tag字段，选择合适的Tag对象
        /// </summary>
        /// <returns>返回合适的模板Tag</returns>
        internal static TemplateTagPrinterModel FitTagForField(object field)
        {
            TemplateTagPrinterModel tag = null;
            // A string is matched against Tag3, so "PrinterModel_Brother" gives Brother. A boxed
            // int is matched against MakerTypeID, so 50 gives GodexEZ1100Plus. Null, other numeric
            // types such as long, and values with no match all return null.
            if (field is string)
            {
                string fieldValue = field as string;
                tag = Tags.FirstOrDefault(t => t.Tag3 == fieldValue);
            }
            else if (field is int)
            {
                int fieldValue = System.Convert.ToInt32(field);
                tag = Tags.FirstOrDefault(t => t.MakerTypeID == fieldValue);
            }
            return tag;
        }
        #endregion
    }

}
