/*
 * Culture tags are built from the language packages LanguageHelper reports, one tag per package,
 * with each tag's Tag equal to the package Name. A second pass links every tag to the tag of the
 * culture it is based on, whichever order the packages came in. Current resolves lazily to the tag
 * for LanguageHelper's current culture. FitTagForField maps a stored culture string, or the
 * special "Current" value, to a tag.
 */
using Cal2.Wpf.ModuleBase.Localization;
using System.Collections.Generic;
using System.Linq;

namespace Cal2.Wpf.ModuleBase.Configuration.UserTemplate
{
    public class TemplateTagCulture : TemplateTagBase
    {
        #region Current Culture
        private static TemplateTagCulture _Current;

        public const string CurrentFeatureField = "Current";
        #endregion
        #region Feature
        public override List<string> FeatureFields
        {
            get
            {
                return new List<string>() { this.Tag };
            }
        }
        #endregion

        #region Tag
        public const string TAG_CATEGORY = "Culture";
        public static readonly List<TemplateTagCulture> Tags;
        static TemplateTagCulture()
        {
            TemplateTagCulture._Current = null;
            TemplateTagCulture.Tags = new List<TemplateTagCulture>();
            List<ACalCultureInfo> cultures = LanguageHelper.GetAllLanguagePackages();
            if (cultures != null)
            {
                foreach (ACalCultureInfo cultureInfo in cultures)
                {
                    // The new instance is kept only through Tags, which the chained protected
                    // constructor adds it to.
                    new TemplateTagCulture(cultureInfo);
                }
                // The constructor can only link a parent that already exists. If culture A is
                // based on B and A comes first, A's Parent is still null here and is filled in
                // now. The Parent==null test keeps links the first pass already made.
                foreach (TemplateTagCulture tagCulture in TemplateTagCulture.Tags)
                {
                    if (tagCulture.ACalCultureInfo != null && tagCulture.ACalCultureInfo.BasedOn != null&&tagCulture.Parent==null)
                    {
                        string parentTag = tagCulture.ACalCultureInfo.BasedOn.Name;
                        tagCulture.Parent = TemplateTagCulture.Tags.FirstOrDefault(t => t.Tag == parentTag);
                    }
                }
            }
        }

        public static TemplateTagCulture Current
        {
            get
            {
                // The result is cached once it is non-null. FitTagForField matches only strings,
                // so if CurrentCulture is not a string the result is null and the lookup reruns on
                // every read.
                if (TemplateTagCulture._Current == null)
                    TemplateTagCulture._Current = TemplateTagCulture.FitTagForField(LanguageHelper.Instance.CurrentCulture);
                return TemplateTagCulture._Current;
            }
        }
        protected TemplateTagCulture()
        {
            TemplateTagCulture.Tags.Add(this);
        }

        /// <summary>
        /// A null cultureInfo still registers the tag, but leaves Tag and Parent null.
        /// </summary>
        protected TemplateTagCulture(ACalCultureInfo cultureInfo)
            : this()
        {
            this.ACalCultureInfo = cultureInfo;
            if (cultureInfo != null)
            {
                this.Tag = cultureInfo.Name;
                if (cultureInfo.BasedOn != null)
                {
                    string parentTag = cultureInfo.BasedOn.Name;
                    this.Parent = TemplateTagCulture.Tags.FirstOrDefault(t => t.Tag == parentTag);
                }
            }
        }

        public string Tag { get; private set; }
        public ACalCultureInfo ACalCultureInfo { get; private set; }
        public TemplateTagCulture Parent { get; private set; }
        #endregion
        #region Create by field
        internal static TemplateTagCulture FitTagForField(object field)
        {
            TemplateTagCulture cultureTag = null;
            if (field is string)
            {
                string fieldValue = field as string;
                // "Current" means the running culture's tag, not a tag literally named Current.
                if (fieldValue == TemplateTagCulture.CurrentFeatureField)
                {
                    cultureTag = TemplateTagCulture.Current;
                }
                else
                {
                    cultureTag = TemplateTagCulture.Tags.FirstOrDefault(t => t.Tag == fieldValue);
                }
            }
            return cultureTag;
        }
        #endregion
    }
}
