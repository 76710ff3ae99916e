/*
 * Describes one template type read from an ExTreeViewNode element of a configuration file, and
 * finds its template files. CreateTreeviewNodeDataContextFromXmlNode picks the concrete class from
 * the TemplateType attribute, creates it and lets InitializeFromXmlNode read the ID, description,
 * localization key, four template paths and template tags. Path attributes are resolved in two
 * passes: *KEYWORD* tokens come from a fixed table, then *LANGS-CURRENT* becomes the current
 * culture tag. The raw system path is also expanded once per culture up the parent chain, which
 * gives ordered fallback folders. The export members list files from '|'-separated folders and
 * join visual paths onto a base folder the caller supplies.
 */
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Text.RegularExpressions;
using Cal2.Windows.Mvvm;

namespace Cal2.Wpf.ModuleBase.Configuration.UserTemplate
{
    public class TemplateTypeBase : SimpleViewModel, IEnableExportSystemTemplate, IEnableExportUserTemplate, ITemplateTagged, IAlternateSystemTemplate
    {
        /// <summary>
        /// Template type name.
        /// </summary>
        public const string TYPE_NAME = "TemplateTypeBase";

        #region Xml node name field.

        /// <summary>
        /// Template node in cfg file.
        /// </summary>
        public const string NODE_USERTEMPLATE_TREENODE = "ExTreeViewNode";

        #endregion Xml node name field.

        #region Xml attribute name field.

        /// <summary>
        /// Xml formater, attribute name : "ID".
        /// </summary>
        public const string ATTR_ID = "ID";

        /// <summary>
        /// Xml formater, attribute name : "TemplateType".
        /// </summary>
        public const string ATTR_TEMPLATETYPE = "TemplateType";

        /// <summary>
        /// Xml formater, attribute name : "Description".
        /// </summary>
        protected const string ATTR_DESCRIPTION = "Description";

        /// <summary>
        /// Xml formater, attribute name : "xKey".
        /// </summary>
        protected const string ATTR_XKEY = "xKey";

        /// <summary>
        /// Xml formater, attribute name : "SystemTemplatePath".
        /// </summary>
        protected const string ATTR_SYSTEMTEMPLATEPATH = "SystemTemplatePath";

        /// <summary>
        /// Xml formater, attribute name : "VisualSystemTemplatePath".
        /// </summary>
        protected const string ATTR_VISUALSYSTEMTEMPLATEPATH = "VisualSystemTemplatePath";

        /// <summary>
        /// Xml formater, attribute name : "UserTemplatePath".
        /// </summary>
        protected const string ATTR_USERTEMPLATEPATH = "UserTemplatePath";

        /// <summary>
        /// Xml formater, attribute name : "VisualUserTemplatePath".
        /// </summary>
        protected const string ATTR_VISUALUSERTEMPLATEPATH = "VisualUserTemplatePath";

        /// <summary>
        /// Xml formater, attribute name : "ExTreeViewNode.TemplateTags".
        /// </summary>
        protected const string NODE_USERTEMPLATE_TREENODE_TEMPLATETAGS = "ExTreeViewNode.TemplateTags";

        /// <summary>
        /// Xml formater, attribute name : "TemplateTag".
        /// </summary>
        protected const string NODE_TEMPLATETAG = "TemplateTag";

        /// <summary>
        /// Xml formater, attribute name : "TagCategory".
        /// </summary>
        protected const string ATTR_TAGCATEGORY = "TagCategory";

        /// <summary>
        /// Xml formater, attribute name : "FeatureField".
        /// </summary>
        protected const string ATTR_FEATUREFIELD = "FeatureField";

        #endregion Xml attribute name field.

        #region Reserved keyword pattern field.

        /// <summary>
        /// Regular expression pattern of reserved keyword.
        /// </summary>
        protected const string KEYWORD_PATTERN = @"\*.*?\*";

        /// <summary>
        /// Maps the TemplateType attribute value to the class to instantiate; a value missing from
        /// this table makes the factory return null. Each listed class is created through
        /// Activator.CreateInstance with no arguments, and the 'as' cast only succeeds for classes
        /// derived from TemplateTypeBase.
        /// </summary>
        protected static readonly Dictionary<string, Type> _TemplateTypeMapping = new Dictionary<string, Type>
        {
            { TYPE_NAME, typeof(TemplateTypeBase) },
            { "TemplateCertificateBody", typeof(TemplateTypeCertificateBody) },
            { "TemplateCertificateCover", typeof(TemplateTypeCertificateCover) },
            { "TemplateCertificateReport", typeof(TemplateTypeCertificateReport) },
            { "TemplateBarcode", typeof(TemplateTypeBarcode) },
        };

        /// <summary>
        /// Fixed replacements for path tokens. As a static initializer this table reads the
        /// application-bin and client-database paths once, when the type is first used.
        /// *LANGS-CURRENT* is not listed here, so the first replace pass leaves that token for the
        /// culture pass.
        /// </summary>
        protected static readonly Dictionary<string, string> _AttributePathKeywordReplaceMapping = new Dictionary<string, string>
        {
            { "*APPBIN*", Cal2FileSystem.Instance.AppBinPath },
            { "*CLIENTDATABASE*", Cal2FileSystem.Instance.ClientDataBasePath },
            { "*LANGS-GENERIC*", "generic" },
        };

        /// <summary>
        /// The asterisks are escaped here because in a regular expression they are quantifiers, not
        /// literal characters.
        /// </summary>
        protected const string _AttributePathKeywordReplacePattern_CurrentCulture = @"\*LANGS-CURRENT\*";

        /// <summary>
        /// Splits a path attribute into several folders; "A|B|" gives A and B because
        /// GetFilesFromAttributePath drops empty entries.
        /// </summary>
        protected static readonly char[] _AttributePathSeparators = new char[] { '|' };

        /// <summary>
        /// CombinePaths strips these from the start of each part. Path.Combine returns a rooted
        /// second part unchanged, which would throw away the base folder.
        /// </summary>
        protected static readonly char[] _DirectorySeparators = new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };

        #endregion Reserved keyword pattern field.

        public virtual string FileType { get { return TYPE_NAME; } }

        /// <summary>
        /// Used by TemplateTypeTreeviewNode as the node's icon; it is a WPF pack URI into the Cal2
        /// assembly's Images folder.
        /// </summary>
        public virtual string IconSourceUri { get { return @"pack://application:,,,/Cal2;component/Images/calProfile.png"; } }

        #region Property field.

        private string _ID;
        private string _XKey;
        private string _Name;
        private string _Description;
        /// <summary>
        /// The four path fields hold attribute values after token replacement; ParseAttributePath
        /// turns a null attribute value into null.
        /// </summary>
        private string _SystemTemplatePath;
        private string _VisualSystemTemplatePath;
        private string _UserTemplatePath;
        private string _VisualUserTemplatePath;

        /// <summary>
        /// Gets id.
        /// </summary>
        public string ID
        {
            get { return _ID; }

            private set
            {
                // Set only by InitializeFromXmlNode.
                SetPropertyValue(ref _ID, value, () => ID);
            }
        }

        /// <summary>
        /// Gets or sets xKey,notify Name to be changed as well.
        /// </summary>
        public string XKey
        {
            get { return _XKey; }

            set
            {
                // Name is looked up again only when SetPropertyValue reports a change, so setting
                // the same key twice does not reload the localized text.
                if (SetPropertyValue(ref _XKey, value, () => XKey))
                {
                    Name = LanguageHelper.Instance.GetString(XKey);
                }
            }
        }

        /// <summary>
        /// Gets name, by default it is the corresponding string of XKey in resource file.
        /// </summary>
        public string Name
        {
            get { return _Name; }

            private set
            {
                SetPropertyValue(ref _Name, value, () => Name);
            }
        }

        /// <summary>
        /// Gets or sets description.
        /// </summary>
        public string Description
        {
            get { return _Description; }

            set
            {
                SetPropertyValue(ref _Description, value, () => Description);
            }
        }

        /// <summary>
        /// A null node returns at once and leaves every property at null, Tags and
        /// AlternateSystemTemplatePaths included. All attributes are read before any property is
        /// set.
        /// </summary>
        public virtual void InitializeFromXmlNode(XmlNode xmlNode)
        {
            if (xmlNode == null)
                return;

            string id = XmlHelper.GetAttributeStringValue(xmlNode, ATTR_ID);
            string desc = XmlHelper.GetAttributeStringValue(xmlNode, ATTR_DESCRIPTION);
            string key = XmlHelper.GetAttributeStringValue(xmlNode, ATTR_XKEY);
            string sys = XmlHelper.GetAttributeStringValue(xmlNode, ATTR_SYSTEMTEMPLATEPATH);

            string sys_v = XmlHelper.GetAttributeStringValue(xmlNode, ATTR_VISUALSYSTEMTEMPLATEPATH);

            string user = XmlHelper.GetAttributeStringValue(xmlNode, ATTR_USERTEMPLATEPATH);

            string user_v = XmlHelper.GetAttributeStringValue(xmlNode, ATTR_VISUALUSERTEMPLATEPATH);

            ID = id;
            Description = desc;
            // Setting XKey also sets Name from the language resources.
            XKey = key;
            SystemTemplatePath = ParseAttributePath(sys);
            VisualSystemTemplatePath = ParseAttributePath(sys_v);
            UserTemplatePath = ParseAttributePath(user);
            VisualUserTemplatePath = ParseAttributePath(user_v);

            // The list may hold null entries; CreateTreeviewNodeDataContextFromXmlNode rejects a
            // node whose tags contain one.
            Tags = LoadTemplateTagsFromXmlNode(xmlNode);

            // Built from the raw system attribute rather than SystemTemplatePath, because
            // *LANGS-CURRENT* must still be present so each culture in the parent chain can be put
            // in its place. The first entry equals SystemTemplatePath, since both use the same two
            // passes with the current culture.
            AlternateSystemTemplatePaths = ParseAlternateSystemTemplatePaths(sys);
        }

        /// <summary>
        /// Looks the TemplateType attribute up in _TemplateTypeMapping, creates that class and
        /// calls its InitializeFromXmlNode, which is virtual, so a subclass override runs here.
        /// Returns null when the type is not mapped or when any loaded tag is null, so callers must
        /// check for null before building a tree node.
        /// </summary>
        public static TemplateTypeBase CreateTreeviewNodeDataContextFromXmlNode(XmlNode xmlNode)
        {
            TemplateTypeBase ret = null;

            string type = XmlHelper.GetAttributeStringValue(xmlNode, ATTR_TEMPLATETYPE);

            Type innerType = null;
            if (_TemplateTypeMapping.TryGetValue(type, out innerType))
            {
                ret = Activator.CreateInstance(innerType) as TemplateTypeBase;

                ret.InitializeFromXmlNode(xmlNode);

                // A null entry can only come from TemplateTagManager.FitTagForDBFields in
                // LoadTemplateTagsFromXmlNode. In that case the whole node is dropped instead of
                // being shown with a partial tag set.
                if (ret.Tags.Contains(null))
                {
                    ret = null;
                }
            }

            return ret;
        }

        /// <summary>
        /// Works in two passes: first each *...* token is replaced from the mapping table, then
        /// *LANGS-CURRENT* becomes the current culture tag. For example, "*LANGS-GENERIC*\Cover"
        /// becomes "generic\Cover", while "X\*LANGS-CURRENT*" keeps its token through pass one and
        /// gets the tag in pass two. Null stays null.
        /// </summary>
        private static string ParseAttributePath(string attributePath)
        {
            string ret = null;

            if (attributePath != null)
            {
                // The pattern is non-greedy, so "*A*\*B*" gives the two tokens *A* and *B*, not
                // one token spanning both.
                ret = Regex.Replace(attributePath, KEYWORD_PATTERN, new MatchEvaluator(ReplaceMatching));

                ret = Regex.Replace(ret, _AttributePathKeywordReplacePattern_CurrentCulture, TemplateTagCulture.Current.Tag);
            }

            return ret;
        }

        /// <summary>
        /// Returning the match itself for an unknown key keeps *LANGS-CURRENT*, and any other
        /// unlisted token, unchanged in the path.
        /// </summary>
        private static string ReplaceMatching(Match match)
        {
            string ret = null;

            string key = match.Value;
            if (!_AttributePathKeywordReplaceMapping.TryGetValue(key, out ret))
            {
                ret = key;
            }

            return ret;
        }

        /// <summary>
        /// Produces one candidate folder per culture, walking from the current culture through
        /// Parent until it reaches null. The walk stops at the first path already in the list.
        /// Without a *LANGS-CURRENT* token every culture gives the same path, so the list has a
        /// single entry. Null input gives null, not an empty list.
        /// </summary>
        private static List<string> ParseAlternateSystemTemplatePaths(string attributePath)
        {
            List<string> ret = null;

            if (attributePath != null)
            {
                ret = new List<string>();

                string path = Regex.Replace(attributePath, KEYWORD_PATTERN, new MatchEvaluator(ReplaceMatching));
                TemplateTagCulture currentCulture = TemplateTagCulture.Current;
                do
                {
                    string parsedPath = Regex.Replace(path, _AttributePathKeywordReplacePattern_CurrentCulture, currentCulture.Tag);
                    if (ret.Contains(parsedPath))
                    {
                        break;
                    }
                    else
                    {
                        ret.Add(parsedPath);
                    }
                    currentCulture = currentCulture.Parent;
                }
                while (currentCulture != null);
            }

            return ret;
        }

        /// <summary>
        /// Splits on '|', skips folders that do not exist and collects the files directly inside
        /// each remaining one; Directory.GetFiles with no search option does not go into
        /// subfolders. A folder listed twice contributes its files twice.
        /// </summary>
        private List<string> GetFilesFromAttributePath(string attributePath)
        {
            List<string> files = new List<string>();

            IEnumerable<string> paths = attributePath.Split(_AttributePathSeparators, StringSplitOptions.RemoveEmptyEntries);
            foreach (string path in paths)
            {
                if (Directory.Exists(path))
                    files.AddRange(Directory.GetFiles(path));
            }

            return files;
        }

        /// <summary>
        /// Null or empty parts are skipped, and each part loses its leading separators before
        /// Path.Combine. For example, ("C:\Base", "\Visual\Cert") gives "C:\Base\Visual\Cert". With
        /// no usable parts the result is the empty string.
        /// </summary>
        private string CombinePaths(params string[] pathChips)
        {
            string ret = string.Empty;

            foreach (string pathChip in pathChips)
            {
                if (!string.IsNullOrEmpty(pathChip))
                    ret = Path.Combine(ret, pathChip.TrimStart(_DirectorySeparators));
            }

            return ret;
        }

        /// <summary>
        /// xmlNode is non-null here because InitializeFromXmlNode returns early on null. A
        /// TemplateTag whose TagCategory is not a key of
        /// TemplateTagBase.TagCategory_TemplateTagType is skipped silently. For a known category,
        /// the FeatureField string is turned into fields by StringToFeatureFields and then into a
        /// tag by FitTagForDBFields, and the result is added even when it is null. With no tags
        /// element the result is an empty list.
        /// </summary>
        private List<TemplateTagBase> LoadTemplateTagsFromXmlNode(XmlNode xmlNode)
        {
            List<TemplateTagBase> ret = new List<TemplateTagBase>();

            XmlNode nodeTags = xmlNode.SelectSingleNode(NODE_USERTEMPLATE_TREENODE_TEMPLATETAGS);
            if (nodeTags != null)
            {
                XmlNodeList tags = nodeTags.SelectNodes(NODE_TEMPLATETAG);
                foreach (XmlNode tag in tags)
                {
                    string tagCategory = XmlHelper.GetAttributeStringValue(tag, ATTR_TAGCATEGORY);
                    Type tagType = null;
                    if (TemplateTagBase.TagCategory_TemplateTagType.TryGetValue(tagCategory, out tagType))
                    {
                        string str_fields = XmlHelper.GetAttributeStringValue(tag, ATTR_FEATUREFIELD);
                        IEnumerable<string> fields = TemplateTagBase.StringToFeatureFields(str_fields);
                        TemplateTagBase t = TemplateTagManager.FitTagForDBFields(tagType, fields.ToArray());
                        ret.Add(t);
                    }
                }
            }

            return ret;
        }

        #endregion

        #region IEnableExportSystemTemplate 成员

        public string SystemTemplatePath
        {
            get
            {
                return _SystemTemplatePath;
            }

            set
            {
                SetPropertyValue(ref _SystemTemplatePath, value, () => SystemTemplatePath);
            }
        }

        public string VisualSystemTemplatePath
        {
            get
            {
                return _VisualSystemTemplatePath;
            }

            set
            {
                SetPropertyValue(ref _VisualSystemTemplatePath, value, () => VisualSystemTemplatePath);
            }
        }

        /// <summary>
        /// Lists only the current culture's resolved folders; the culture fallbacks are searched by
        /// TryGetAlternateSystemTemplateFilePath.
        /// </summary>
        public List<string> GetSystemTemplateFiles()
        {
            List<string> paths = GetFilesFromAttributePath(SystemTemplatePath);

            return paths;
        }

        /// <summary>
        /// Joins the caller's base folder with VisualSystemTemplatePath; with a null base, the
        /// visual path alone comes back without its leading separators.
        /// </summary>
        public string CombineAbsoluteVisualSystemTemplatePath(string basicAbsolutePath)
        {
            string ret = CombinePaths(basicAbsolutePath, VisualSystemTemplatePath);

            return ret;
        }

        #endregion

        #region IEnableExportUserTemplate 成员

        public string UserTemplatePath
        {
            get
            {
                return _UserTemplatePath;
            }

            set
            {
                SetPropertyValue(ref _UserTemplatePath, value, () => UserTemplatePath);
            }
        }

        public string VisualUserTemplatePath
        {
            get
            {
                return _VisualUserTemplatePath;
            }

            set
            {
                SetPropertyValue(ref _VisualUserTemplatePath, value, () => VisualUserTemplatePath);
            }
        }

        public List<string> GetUserTemplateFiles()
        {
            List<string> paths = GetFilesFromAttributePath(UserTemplatePath);

            return paths;
        }

        /// <summary>
        /// Same joining rules as CombineAbsoluteVisualSystemTemplatePath, applied to
        /// VisualUserTemplatePath.
        /// </summary>
        public string CombineAbsoluteVisualUserTemplatePath(string basicAbsolutePath)
        {
            string ret = CombinePaths(basicAbsolutePath, VisualUserTemplatePath);

            return ret;
        }

        #endregion 

        #region ITemplateTagged 成员

        /// <summary>
        /// Stays null until InitializeFromXmlNode runs with a non-null node.
        /// </summary>
        public List<TemplateTagBase> Tags { get; private set; }

        #endregion 

        #region IAlternateSystemTemplate 成员

        /// <summary>
        /// Ordered from the current culture to its most general parent, with duplicates removed.
        /// </summary>
        public List<string> AlternateSystemTemplatePaths { get; private set; }

        /// <summary>
        /// Returns the first folder in culture order that holds templateFileName, so a
        /// culture-specific file wins over its parent's. The lambda stores each candidate in
        /// systemTemplateFilePath, and because FirstOrDefault stops at the first match, that
        /// variable then holds the matching file's path. When no folder has the file, the out value
        /// stays null and the method returns false.
        /// </summary>
        public bool TryGetAlternateSystemTemplateFilePath(string templateFileName, out string alternateSystemTemplateFilePath)
        {
            alternateSystemTemplateFilePath = null;

            string systemTemplateFilePath = null;
            string path = AlternateSystemTemplatePaths.FirstOrDefault(p =>
                {
                    systemTemplateFilePath = Path.Combine(p, templateFileName);
                    bool ret = File.Exists(systemTemplateFilePath);

                    return ret;
                }
            );

            if (path == null)
            {
                return false;
            }
            else 
            {
                alternateSystemTemplateFilePath = systemTemplateFilePath;
                return true;
            }
        }

        #endregion 
    }
}
