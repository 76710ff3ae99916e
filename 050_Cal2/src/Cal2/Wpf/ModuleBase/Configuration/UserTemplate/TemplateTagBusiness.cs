/*
 * Business-kind tags are fixed static instances. Common always exists; Verification, Calibration
 * and Test exist depending on the company the product info reports. Each instance registers itself
 * in Tags from its constructor, so Tags holds exactly the instances the static constructor built,
 * in creation order. FitTagForField maps a stored database field back to one of them, either by
 * its Tag2 text or by its TypeID number. The display name is read from the language resources on
 * first use and cached.
 */
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Cal2.Wpf.ModuleBase.Configuration.UserTemplate
{
    public class TemplateTagBusiness : TemplateTagBase
    {
        #region Feature 
        public override List<string> FeatureFields
        {
            get
            {
                // Tag2 is the only feature field, e.g. "Calibration".
                return new List<string> { this.Tag2 };
            }
        }
        #endregion

        #region Tag
        public const string TAG_CATEGORY = "Business";
        public static readonly List<TemplateTagBusiness> Tags;

        public static readonly TemplateTagBusiness Common;
        //enum未定义新增业务类型，需要改为类
        public static readonly TemplateTagBusiness Verification;
        public static readonly TemplateTagBusiness Calibration;
        public static readonly TemplateTagBusiness Test;

        static TemplateTagBusiness()
        {
            // This must run before any instance is created, because the constructor adds each
            // instance to this list.
            TemplateTagBusiness.Tags = new List<TemplateTagBusiness>();
            TemplateTagBusiness.Common = new TemplateTagBusiness()
            {
                Tag2 = "Common",
                TypeID = 0,
                NameStringResx = "LANG_MODULE_USERTEMPLATECENTER_USERTEMPLATEVIEWCOLUMN_BUSINESS_COMMON"
            };
            // ConST gets all four tags. Telveria gets Common and Calibration. Any other company
            // gets only Common, and the Verification, Calibration and Test fields stay null.
            if (ACalProductInfo.Company == CompanyName.ConST)
            {
                TemplateTagBusiness.Verification = new TemplateTagBusiness()
                {
                    Tag2 = "Verification",
                    TypeID = 200,
                    NameStringResx = "LANG_DOMAIN_BUSINESSTYPE_VERIFICATION",
                    DocumentTagID = "F11FA0AE2ECD4DDAA743BBD70E8D7FB9"
                };
                TemplateTagBusiness.Calibration = new TemplateTagBusiness()
                {
                    Tag2 = "Calibration",
                    TypeID = 300,
                    NameStringResx = "LANG_DOMAIN_BUSINESSTYPE_CALIBRATION",
                    DocumentTagID = "E37435B1C1324479926458B6D9909323"
                };
                TemplateTagBusiness.Test = new TemplateTagBusiness()
                {
                    Tag2 = "Test",
                    TypeID = 100,
                    NameStringResx = "LANG_DOMAIN_BUSINESSTYPE_TEST",
                    DocumentTagID = "0744E543F4A14F088C32ADBFE7FE7C66"
                };
            }
            else if (ACalProductInfo.Company == CompanyName.Telveria)
            {
                TemplateTagBusiness.Calibration = new TemplateTagBusiness()
                {
                    Tag2 = "Calibration",
                    TypeID = 300,
                    NameStringResx = "LANG_DOMAIN_BUSINESSTYPE_CALIBRATION",
                    DocumentTagID = "E37435B1C1324479926458B6D9909323"
                };
            }
        }

        /// <summary>
        /// Self-registration: every tag created, including one created by a subclass, is appended
        /// to Tags.
        /// </summary>
        protected TemplateTagBusiness()
        {
            TemplateTagBusiness.Tags.Add(this);
        }

        public string Tag2 { get; private set; }
        public int TypeID { get; private set; }
        private string _NameString;
        public string NameString
        {
            get
            {
                // A null cache triggers the lookup; if GetString returns null, the lookup runs
                // again on the next read.
                if (this._NameString == null)
                    this._NameString = LanguageHelper.Instance.GetString(this.NameStringResx);
                return this._NameString;
            }
            private set
            {
                this._NameString = value;
            }
        }
        public string NameStringResx { get; private set; }
        #endregion
        #region Create by field
        internal static TemplateTagBusiness FitTagForField(object field)
        {
            TemplateTagBusiness bizTag = null;
            // Strings match on Tag2 and integral numbers match on TypeID, so 300 finds Calibration
            // when it was created. Null, any other type, or no match gives null.
            if (field is string)
            {
                string fieldValue = field as string;
                bizTag = TemplateTagBusiness.Tags.FirstOrDefault(t => t.Tag2 == fieldValue);
            }
            else if (field is int || field is long || field is short || field is byte)
            {
                // A long outside the Int32 range makes Convert.ToInt32 throw OverflowException
                // rather than return null.
                int fieldValue = Convert.ToInt32(field);
                bizTag = TemplateTagBusiness.Tags.FirstOrDefault(t => t.TypeID == fieldValue);
            }
            return bizTag;
        }
        #endregion
    }
}
