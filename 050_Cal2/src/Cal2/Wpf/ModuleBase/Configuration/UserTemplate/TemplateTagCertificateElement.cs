/*
 * Certificate-element tags tell the parts of a certificate apart (body, cover, brief report,
 * uncertainty) by their file-type string. All are built in the static constructor and register
 * themselves in Tags. FitTagForField maps a stored file-type string back to one of them.
 */
using Cal2.Wpf.CommonResx.Treeview;
using System.Collections.Generic;
using System.Linq;

namespace Cal2.Wpf.ModuleBase.Configuration.UserTemplate
{
    public class TemplateTagCertificateElement:TemplateTagBase
    {
        #region Feature
        public override List<string> FeatureFields
        {
            get
            {
                // FileType is the only feature field, e.g. "CertificateCoverTemplates".
                return new List<string>() { this.FileType };
            }
        }
        #endregion

        #region Tag
        public const string TAG_CATEGORY = "CertificateElement";
        public static readonly List<TemplateTagCertificateElement> Tags;
        public static readonly TemplateTagCertificateElement Body;
		public static readonly TemplateTagCertificateElement Cover;
        public static readonly TemplateTagCertificateElement Report;
        public static readonly TemplateTagCertificateElement Uncertainty;
        static TemplateTagCertificateElement()
        {
            // The list must exist before any instance, because the constructor appends to it.
            TemplateTagCertificateElement.Tags = new List<TemplateTagCertificateElement>();
            TemplateTagCertificateElement.Body = new TemplateTagCertificateElement()
            {
                FileType = "CertificateTemplates",
                DocumentTagID = "2DC1DA0141B24432A922E7690F3C3E89"
            };
            TemplateTagCertificateElement.Cover = new TemplateTagCertificateElement()
            {
                FileType = "CertificateCoverTemplates",
                DocumentTagID = "03ED3EB95FF340E39C5CA4C2B1FB3198"
            };
            // Report and Uncertainty set no DocumentTagID, so theirs stays null.
            TemplateTagCertificateElement.Report = new TemplateTagCertificateElement()
            {
                FileType = "BriefReportTemplates"
            };
            TemplateTagCertificateElement.Uncertainty = new TemplateTagCertificateElement()
            {
                FileType = "UncertaintyTemplates"
            };
        }

        /// <summary>
        /// Self-registration: each instance created is appended to Tags.
        /// </summary>
        protected TemplateTagCertificateElement()
        {
            TemplateTagCertificateElement.Tags.Add(this);
        }

        public string FileType { get; private set; }
        #endregion
        #region Create by field
        internal static TemplateTagCertificateElement FitTagForField(object field)
        {
            TemplateTagCertificateElement certificateElement = null;
            // Only strings are matched, against FileType. Any other type, null, or an unknown
            // string returns null.
            if (field is string)
            {
                string fieldValue = field as string;
                certificateElement = TemplateTagCertificateElement.Tags.FirstOrDefault(t => t.FileType == fieldValue);
            }
            return certificateElement;
        }
        #endregion
    }
}
