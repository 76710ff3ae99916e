/*
 * Category tags identify a template by a file-type string plus a Tag2 string; the only built-in
 * one is Barcode. Instances register themselves in Tags when constructed. FitTagForFields looks up
 * a registered tag from one or two stored fields.
 */
using Cal2.Wpf.CommonResx.Treeview;
using System.Collections.Generic;
using System.Linq;

namespace Cal2.Wpf.ModuleBase.Configuration.UserTemplate
{
    public class TemplateTagCategory : TemplateTagBase
    {
        #region Feature
        public override List<string> FeatureFields
        {
            get
            {
                // There are two feature fields, in the order FileType then Tag2, e.g.
                // "BarcodeTemplates" then "UNKNOWN".
                return new List<string>() { this.FileType, this.Tag2 };
            }
        }
        #endregion

        #region Tag
        public const string TAG_CATEGORY = "Category";
        public static readonly List<TemplateTagCategory> Tags;
        public static readonly TemplateTagCategory Barcode;
        static TemplateTagCategory()
        {
            TemplateTagCategory.Tags = new List<TemplateTagCategory>();
            // Barcode's Tag2 is the UNKNOWN fallback text, so a two-field lookup finds Barcode
            // only when the second field is literally "UNKNOWN".
            TemplateTagCategory.Barcode = new TemplateTagCategory()
            {
                FileType = "BarcodeTemplates",
                Tag2 = TemplateTagBase.UNKNOWN
            };
        }

        protected TemplateTagCategory()
        {
            TemplateTagCategory.Tags.Add(this);
        }

        public string FileType { get; private set; }
        public string Tag2 { get; private set; }

        #endregion
        #region Create by field
        /// <summary>
        /// return null indicate can't find,return value indicate find or Failback
        /// </summary>
        /// <param name="fields">fileType,tag2</param>
        /// <returns></returns>
        internal static TemplateTagCategory FitTagForFields(params object[] fields)
        {
            TemplateTagCategory category = null;
            // With two or more fields, both FileType and Tag2 must match and extra fields are
            // ignored. With one field, only FileType is compared. An empty array gives null.
            // Values that are not strings become null via as.
            if (fields.Length >= 2)
            {
                string fieldValue1 = fields[0] as string;
                string fieldValue2 = fields[1] as string;
                category = TemplateTagCategory.Tags.FirstOrDefault(t => t.FileType == fieldValue1 && t.Tag2 == fieldValue2);
            }
            else if (fields.Length >= 1)
            {
                string fieldValue1 = fields[0] as string;
                category = TemplateTagCategory.Tags.FirstOrDefault(t => t.FileType == fieldValue1);
            }
            return category;
        }
        #endregion
    }
}
