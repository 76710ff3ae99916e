/*
 * An entry in a list of template types: a display name and a database value, plus a valid file
 * name, a relation value and a checked flag that callers set afterwards.
 */
using System.Text;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.ModuleBase.Configuration.UserTemplate
{
    public class TemplateTypeListItem
    {
        public static readonly TemplateTypeListItem Empty = new TemplateTypeListItem(string.Empty, "UNKNOWN");

        /// <summary>
        /// Uses the localized "all template types" text and a null database value; the text is
        /// looked up once, when the type is first used.
        /// </summary>
        public static readonly TemplateTypeListItem All = new TemplateTypeListItem(LanguageHelper.Instance.GetString("LANG_MODULE_UUTPROFILE_ALLTEMPLATETYPES"), null);

        private string _NameString;
        public string _DBValue;
        private string _ValidTemplateFileName;
        private string _TypeRelationValue;

        public TemplateTypeListItem(string nameString, string dbValue)
        {
            _NameString = nameString;
            _DBValue = dbValue;
        }

        public string NameString { get { return _NameString; } }
        public string DBValue { get { return _DBValue; } }
        public string ValidTemplateFileName { get { return _ValidTemplateFileName; } set { _ValidTemplateFileName = value; } }
        public string TypeRelationValue { get { return _TypeRelationValue; } set { _TypeRelationValue = value; } }
        public bool IsCheckedItem { get; set; }
    }
}
