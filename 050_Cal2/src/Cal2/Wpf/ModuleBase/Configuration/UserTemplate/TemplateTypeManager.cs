/*
 * Loads the user-template type tree from the system template-type XML config and keeps it, with an
 * ID-to-type map, in static properties. The static constructor runs the first load. Loading reads
 * the XML recursively into TemplateTypeTreeviewNode objects and flattens them. It then filters out
 * types whose calibration classification the installation lacks (and, for Telveria, some
 * certificate covers) and prunes the dropped nodes from the tree. SelectIDWithAllTags answers
 * which type IDs carry a set of tags. MatchTreeNodeIDWithDocumentDataView turns stored database
 * fields into tags and picks the first matching ID.
 */
using Cal2.Wpf.CommonResx.Treeview;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Cal2.Wpf.ModuleBase.Configuration.UserTemplate
{
  public  class TemplateTypeManager
    {
        #region Private Constant
        private const string NODE_ROOT = "UserTemplateTypeConfig";
        private const string NODE_USERTEMPLATE_TREE = "UserTemplateTypeExTreeViewConfig";
        #endregion

        #region Constructor
        /// <summary>
        /// The first use of any member triggers the load; an exception thrown while reading the
        /// config surfaces as TypeInitializationException.
        /// </summary>
        static TemplateTypeManager() 
        {
            TemplateTypeManager.UserTemplateTypeTree = LoadUserTemplateTypeTree(true);
        }
        #endregion

        #region Loads
        #region Load Tree
        public static TemplateTypeTreeviewNode UserTemplateTypeTree { get; private set; }
        /// <summary>
        /// This is null during the first load, so CreateInstanceFromXmlNode builds fresh types
        /// then; on later reloads it supplies existing instances by ID.
        /// </summary>
        public static Dictionary<string, TemplateTypeBase> ID_TemplateType { get; private set; }


        /// <summary>
        /// This is read only while loading, so a change takes effect only on a
        /// LoadUserTemplateTypeTree(true) call.
        /// </summary>
        public static bool IsShowUncertainty { get; set; }
        /// <summary>
        /// Returns the cached tree without rereading the file unless no tree has been loaded yet.
        /// </summary>
        public static TemplateTypeTreeviewNode LoadUserTemplateTypeTree()
        {
            return LoadUserTemplateTypeTree(false);
        }

        /// <summary>
        /// A reload returns a new root and replaces ID_TemplateType, but only the static
        /// constructor stores a root into UserTemplateTypeTree.
        /// </summary>
        public static TemplateTypeTreeviewNode LoadUserTemplateTypeTree(bool reload)
        {
            if (reload || TemplateTypeManager.UserTemplateTypeTree == null)
            {
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.Load(Cal2FileSystem.Instance.SysTemplateTypeConfigFile);
                // The XPath
                // "/UserTemplateTypeConfig/UserTemplateTypeExTreeViewConfig/ExTreeViewNode"
                // selects the first top-level tree node, which becomes the root.
                string nodeDescription = String.Format("/{0}/{1}/{2}", NODE_ROOT, NODE_USERTEMPLATE_TREE, "ExTreeViewNode");
                XmlNode node = xmldoc.SelectSingleNode(nodeDescription);
                TemplateTypeTreeviewNode root = CreateUserTemplateTypeTreeNodeRecursively(node, null, null);
                // The flat list is taken before pruning, so the loop below can visit every node
                // even while removing some of them from their parents' collections.
                List<TreeViewNode> nodes = root.GetChildrenDepthFirst(true);
                IEnumerable<TemplateTypeBase> templateTypes = nodes.Select(n => n.DataContext as TemplateTypeBase);
                // ToDictionary throws ArgumentException if two available types share an ID. Only
                // types that pass the availability filter get an entry.
                TemplateTypeManager.ID_TemplateType = RemoveNotAvailableTemplateType(templateTypes).ToDictionary(t => t.ID, t => t);

                foreach (TreeViewNode node1 in nodes)
                {
                    TemplateTypeBase type = node1.DataContext as TemplateTypeBase;
                    // A node is pruned if its type was filtered out, or if uncertainty display is
                    // off and its Description is exactly "Uncertainty Template". Removing a node
                    // takes its subtree with it, but descendants that passed the filter keep their
                    // entries in ID_TemplateType.
                    if (!TemplateTypeManager.ID_TemplateType.Keys.Contains(type.ID)||!TemplateTypeManager.IsShowUncertainty&&type.Description=="Uncertainty Template")
                    {
                        TreeViewNode parentNode = node1.ParentNode;
                        // The root has no parent, so it is never removed even if its own type is
                        // filtered out.
                        if (parentNode!=null)
                        {
                            node1.ParentNode.Nodes.Remove(node1);
                        }
                    }
                }
                return root;
            }
            return TemplateTypeManager.UserTemplateTypeTree;
        }
        #endregion
        #endregion

        #region Selects
        #region CreateInstanceFromXmlNode
        /// <summary>
        /// An already-loaded instance with the same ID attribute is reused, so a reload keeps the
        /// existing objects; otherwise a new one is built from the XML.
        /// </summary>
        public static TemplateTypeBase CreateInstanceFromXmlNode(XmlNode xmlNode)
        {
            TemplateTypeBase templateTypeBase = null;
            string id = Cal2.Util.XmlHelper.GetAttributeStringValue(xmlNode, "ID");
            if (TemplateTypeManager.ID_TemplateType == null || !TemplateTypeManager.ID_TemplateType.TryGetValue(id, out templateTypeBase))
            {
                templateTypeBase = TemplateTypeBase.CreateTreeviewNodeDataContextFromXmlNode(xmlNode);
            }

            return templateTypeBase;
        }
        #endregion

        #region Select IDs with tags
        /// <summary>
        /// Returns null for a null or empty argument; otherwise returns the IDs of types holding
        /// every non-null tag given. If all given tags are null, every ID matches, because an empty
        /// set passes WithAllTags.
        /// </summary>
        public static List<string> SelectIDWithAllTags(params TemplateTagBase[] tags)
        {
            List<string> ids = null;
            if (tags != null && tags.Length > 0)
            {
                List<TemplateTagBase> notNullTags = RemoveAllNullItem(tags);
                ids = (from i in
                           (from t in TemplateTypeManager.ID_TemplateType.Values
                            select new NodeInfo(t.ID, t.Tags))
                       where i.WithAllTags(notNullTags)
                       select i.ID).ToList();
            }
            return ids;
        }
        #endregion

        #region MatchTreeNodeIDWithDataBaseView
        /// <summary>
        /// A category tag takes precedence and is paired with the printer model; otherwise the
        /// calibration, business and certificate-element tags are matched together. Any tag that
        /// resolves to null simply drops out of the match, because RemoveAllNullItem strips it.
        /// </summary>
        public static string MatchTreeNodeIDWithDocumentDataView(string fileType, string tag2, string tag3)
        {
            string id = null;
            TemplateTagCategory category = TemplateTagManager.FitTagForDBFields<TemplateTagCategory>(fileType, tag2);
            TemplateTagPrinterModel printerModel = TemplateTagManager.FitTagForDBFields<TemplateTagPrinterModel>(tag3);
            TemplateTagCalibration tagCalibration = TemplateTagManager.FitTagForDBFields<TemplateTagCalibration>(tag3);
            TemplateTagBusiness tagBusiness = TemplateTagManager.FitTagForDBFields<TemplateTagBusiness>(tag2);
            TemplateTagCertificateElement tagCertificateElement = TemplateTagManager.FitTagForDBFields<TemplateTagCertificateElement>(fileType);
            List<string> ids = null;
            if (category != null)
            {
                ids = TemplateTypeManager.SelectIDWithAllTags(category, printerModel);
            }
            else if (tagCalibration != null || tagBusiness != null || tagCertificateElement != null)
            {
                ids = TemplateTypeManager.SelectIDWithAllTags(tagCalibration, tagBusiness, tagCertificateElement);
            }

            // With several matches, the first in dictionary enumeration order is used; with no
            // match, or when no tag resolved, null is returned.
            if (ids != null && ids.Count > 0)
            {
                id = ids.FirstOrDefault();
            }
            return id;
        }
        #endregion
		# endregion

		#region Other methods
		/// <summary>
		/// Starting from all types, each non-Common calibration tag whose UUTClassID the helper
		/// reports as absent removes every type carrying that tag. The chained Where filters are
		/// deferred and run once, in ToList.
		/// </summary>
		private static List<TemplateTypeBase> RemoveNotAvailableTemplateType(IEnumerable<TemplateTypeBase> templateTypes)
		{
            IEnumerable<TemplateTypeBase> remain = new List<TemplateTypeBase>(templateTypes);
            IEnumerable<TemplateTagCalibration> clsTags = TemplateTagCalibration.Tags.Where(t => t != TemplateTagCalibration.Common);
            foreach (TemplateTagCalibration dutClassificationTag in clsTags)
            {
                bool isContain = UUTTypeHelper.IsContainClassification(dutClassificationTag.UUTClassID);
                if (!isContain)
                {
                    remain = remain.Where(t => !t.Tags.Contains(dutClassificationTag));
                }
            }
            if (ACalProductInfo.Company == CompanyName.Telveria)
            {
                // For Telveria, certificate-cover types are dropped when their
                // VisualSystemTemplatePath ends with "Certificate\", compared case-insensitively;
                // all other types pass untouched.
                remain = remain.Where(t => !(t is TemplateTypeCertificateCover) || !t.VisualSystemTemplatePath.EndsWith(@"Certificate\", StringComparison.InvariantCultureIgnoreCase));
            }
            return remain.ToList();
        }

		/// <summary>
		/// Returns false for null. It also returns false for a type tagged with a missing
		/// classification's tag, or, for Telveria, a type tagged Verification, Test or Cover.
		/// Otherwise it returns true.
		/// </summary>
		private static bool CheckTemplateTypeNodeIsAvailable(TemplateTypeBase templateTypeNodeToCheck)
		{
			bool isAvailable = false;
			if (templateTypeNodeToCheck != null)
			{
                IEnumerable<TemplateTagCalibration> clsTags = TemplateTagCalibration.Tags.Where(t => t != TemplateTagCalibration.Common);
                foreach (TemplateTagCalibration dutClassificationTag in clsTags)
                {
                    bool isContain = UUTTypeHelper.IsContainClassification(dutClassificationTag.UUTClassID);
                    if (!isContain)
                    {
                        isAvailable = templateTypeNodeToCheck.Tags.Contains(dutClassificationTag);
                        if (isAvailable)
                        {
                            return false;
                        }
                    }
                }

                if (ACalProductInfo.Company == CompanyName.Telveria)
                {
                    isAvailable = templateTypeNodeToCheck.Tags.Contains(TemplateTagBusiness.Verification);
                    if (isAvailable)
                    {
                        return false;
                    }
                    isAvailable = templateTypeNodeToCheck.Tags.Contains(TemplateTagBusiness.Test);
                    if (isAvailable)
                    {
                        return false;
                    }
                    isAvailable = templateTypeNodeToCheck.Tags.Contains(TemplateTagCertificateElement.Cover);
                    if (isAvailable)
                    {
                        return false;
                    }
                }

                return true;
			}
			return isAvailable;
		}

		/// <summary>
		/// Depth-first build: each node is created before its children, so every child receives it
		/// as parent. A child whose XML yields no type returns null and is skipped. The callback,
		/// when given, runs on each type before its node is made.
		/// </summary>
		private static TemplateTypeTreeviewNode CreateUserTemplateTypeTreeNodeRecursively(XmlNode xmlNode, TemplateTypeTreeviewNode parent, Action<TemplateTypeBase> initializeTemplateTypeCallback)
		{
			if (xmlNode == null) return null;

            TemplateTypeTreeviewNode node = null;
			TemplateTypeBase typeObj = CreateInstanceFromXmlNode(xmlNode);
			if (typeObj != null)
			{
				if (initializeTemplateTypeCallback != null) initializeTemplateTypeCallback(typeObj);

                node = new TemplateTypeTreeviewNode(typeObj, parent);
                XmlNodeList children = xmlNode.SelectNodes("ExTreeViewNode");
                // The relative path selects only direct ExTreeViewNode children; deeper levels are
                // reached through the recursion.
                foreach (XmlElement child in children)
				{
                    TemplateTypeTreeviewNode childNode = CreateUserTemplateTypeTreeNodeRecursively(child, node, initializeTemplateTypeCallback);
                    if(childNode!=null)
                        node.Nodes.Add(childNode);
				}
			}
			return node;
		}

        private static List<TemplateTagBase> RemoveAllNullItem(IEnumerable<TemplateTagBase> tags)
        {
            // Non-null tags keep their original order.
            List<TemplateTagBase> notNullTags = new List<TemplateTagBase>();
            //传入的是params参数，可能包含空值
            foreach (TemplateTagBase tagBase in tags)
            {
                if (tagBase != null)
                    notNullTags.Add(tagBase);
            }
            return notNullTags;
        }
        #endregion

        #region Sub Class
        /// <summary>
        /// Pairs a template type's ID with its tag list so the ID can be selected by tag tests.
        /// </summary>
        class NodeInfo
        {
            public NodeInfo(string id, List<TemplateTagBase> tags)
            {
                this.ID = id;
                this.Tags = tags;
            }

            public string ID { get; private set; }
            public List<TemplateTagBase> Tags { get; private set; }

            public bool WithID(string id)
            {
                return this.ID == id;
            }

            public bool WithAllTags(IEnumerable<TemplateTagBase> tags)
            {
                // Intersect yields distinct items, so a tag passed twice counts once on the left
                // but twice in tags.Count(). For example, [A, A] against [A] gives 1 versus 2, and
                // the test fails.
                return tags.Intersect(this.Tags).Count() == tags.Count();
            }

            public bool WithAnyTags(IEnumerable<TemplateTagBase> tags)
            {
                // True when at least one given tag is in this node's list; an empty argument gives
                // false.
                return tags.Intersect(this.Tags).Count() > 0;
            }
        }
        #endregion
    }
}
