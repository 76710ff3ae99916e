/*
 * Base of the template tag family. A tag marks template types with one category, and each category
 * class names itself through its FeatureFields strings. The base answers every member with the
 * UNKNOWN fallback. The static map links each category key to the tag class for that key, so code
 * holding only a category string can find the class to use. Feature fields travel as a single
 * string joined with the '|' separator and are split apart again the same way.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cal2.Wpf.ModuleBase.Configuration.UserTemplate
{
    public class TemplateTagBase
    {
        #region FailBack
        public const string UNKNOWN = "UNKNOWN";
        #endregion

        #region Features
        public const string TAGGED = "TaggedTemplates";
        public const string FEATURE_FIELDS_SEPARATOR = "|";

        public virtual string DocumentTagID { get; protected set; }
        public virtual List<string> FeatureFields
        {
            get
            {
                // A new list is built on each read, so callers can change it without affecting the
                // tag.
                return new List<string> { UNKNOWN };
            }
        }

        public virtual string NullField { get { return UNKNOWN; } }
        public virtual string TagName { get { return UNKNOWN; } }
        public static string FeatureFieldsToString(params string[] featureFields)
        {
            string fields = string.Join(FEATURE_FIELDS_SEPARATOR, featureFields);
            return fields;
        }
        public static IEnumerable<string> StringToFeatureFields(string featureFieldsInOneString)
        {
            // Empty pieces are dropped, so "A||B" gives two fields and a string made only of
            // separators gives none; a null argument throws NullReferenceException.
            IEnumerable<string> fields = featureFieldsInOneString.Split(new string[] { FEATURE_FIELDS_SEPARATOR }, StringSplitOptions.RemoveEmptyEntries);
            return fields;
        }
        #endregion

        #region Tags
        public const string TAG_CATEGORY = UNKNOWN;
        /// <summary>
        /// Five keys come from the classes' TAG_CATEGORY constants and two are literals; all seven
        /// category strings must be distinct or the initializer throws ArgumentException.
        /// </summary>
        public static readonly Dictionary<string, Type> TagCategory_TemplateTagType = new Dictionary<string, Type>()
        {
            { UNKNOWN,typeof(TemplateTagBase)},
            { TemplateTagCulture.TAG_CATEGORY,typeof(TemplateTagCulture)},
            { TemplateTagCertificateElement.TAG_CATEGORY,typeof(TemplateTagCertificateElement)},            
            { TemplateTagBusiness.TAG_CATEGORY,typeof(TemplateTagBusiness)},
            { TemplateTagCalibration.TAG_CATEGORY,typeof(TemplateTagCalibration)},
            { TemplateTagCategory.TAG_CATEGORY,typeof(TemplateTagCategory)},
            { "PrinterModel",typeof(TemplateTagPrinterModel)},
            { "SubType",typeof(TemplateTagSubType)}
        };
        #endregion
    }
}
