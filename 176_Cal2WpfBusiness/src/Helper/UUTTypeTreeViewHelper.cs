/*
 * Builds the WPF tree of instrument types used across several modules: an optional all-instruments
 * root, one node per classification from UUTTypeHelper.UUTClassificationList, optional nested
 * group nodes taken from each type's slash-separated GroupName and GroupResxName, and the type
 * nodes themselves. Each builder keeps types by a permission level or a fixed rule, sends every
 * kept type through AddUUTTypeNode to place it under its groups, and drops classifications that
 * end up empty. The main builder also shows licence state (trialing, expired) on type nodes and
 * widens the prefix column when such a state is shown. The other static methods walk a finished
 * tree recursively to pick a default type, expand or select nodes, and read or write the check
 * state of type nodes as ID lists. The class holds no fields; all results live in the collections
 * passed in or freshly built.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Wpf.CommonResx.Treeview;

using Cal2.Dongles.Client.Interfaces;
using Cal2.Wpf.CommonResx;
using System.Windows;
using Cal2.Core.Extensions;
using Cal2.Dongles.Client.RY1;
using System.IO;

namespace Cal2.Wpf.Business.Helper
{
    /// <summary>
    /// UUTType的TreeView帮助类
    /// </summary>
    public class UUTTypeTreeViewHelper
    {
        /// <summary>
        /// Shorthand for the two-argument overload with the all-instruments root included.
        /// </summary>
        public static ObservableCollection<TreeViewNode> GetUUTTypeNodeList(UUTTypePermissionLevel level)
        {
            return GetUUTTypeNodeList(level,true);
        }
        /// <summary>
        /// Returns either a single root with the classifications under it (addRootNode true) or the
        /// classification nodes themselves as top-level entries (false). Licence state is applied
        /// to each type node before the level filter decides whether it is added, so types that are
        /// filtered out still affect the prefix-width flag.
        /// </summary>
        public static ObservableCollection<TreeViewNode> GetUUTTypeNodeList(UUTTypePermissionLevel level,bool addRootNode)
        {
            // The root is created even when addRootNode is false, because classification nodes
            // take it as their parent; in that case it never appears in the returned collection.
            TreeViewNode node = new TreeViewNode(LanguageHelper.Instance.GetString("LANG_MODULE_UUT_ALLINSTRUMENT"), null, null);
            node.Icon = UUTTypeHelper.GetUUTTypeIconString(0);

            ObservableCollection<TreeViewNode> newTreeViewNodes = new ObservableCollection<TreeViewNode>();
            if (addRootNode)
            {
                newTreeViewNodes.Add(node);
            }
            
            UUTClassificationsTreeviewNode categoryNode;
            UUTTypeTreeviewNode uutTypeNode;

            // Only the Trialing and Expired branches assign this flag, so it holds whatever the
            // last trialing or expired type set; Granted and None leave it unchanged.
            bool isPlayYearLicensePrefixVisibility = false;
            foreach (var category in UUTTypeHelper.UUTClassificationList)
            {
                categoryNode = new UUTClassificationsTreeviewNode(category, node);
                foreach (UUTType uutType in category.UUTTypeList)
                {
                    uutTypeNode = new UUTTypeTreeviewNode(uutType, categoryNode);
                    // The type ID is mapped to a licence index, and that index to one of the
                    // LicenseModulePermission states switched on below.
                    int licenseUUTTypeIndex = UUTTypeConstant.GetLicenseUUTTypeIndex(uutType.UUTTypeID);
                    var permission = LicenseModuleHelper.GetLicenseModulePermission(licenseUUTTypeIndex);

                    // The preset flag file counts only when the company is Telveria. In that case
                    // the licence prefix stays hidden for every permission state.
                    bool isTelveriaLicenseValid = ACalProductInfo.Company == CompanyName.Telveria && System.IO.File.Exists(Cal2FileSystem.Instance.TelveriaPresetLicenseFlagFile);


                    // In the sales demo edition the switch is skipped, so type nodes keep their
                    // constructed defaults and the prefix-width flag stays false.
                    if (!ACalProductInfo.IsSalesDemoVersion)
                    {
                        switch (permission)
                        {
                            // A trialing type is not expired and shows the trial-state text; the
                            // prefix shows and the width flag is set only when the preset-flag
                            // condition above is false.
                            case LicenseModulePermission.Trialing:
                                uutTypeNode.IsExpired = false;
                                uutTypeNode.PrefixVisibility = isTelveriaLicenseValid ? Visibility.Hidden : Visibility.Visible; ;
                                uutTypeNode.TrialStateText = LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_TRIEDISTATE");
                                uutTypeNode.ForegroundColor = "#27E395"; //ACAL绿色
                                isPlayYearLicensePrefixVisibility = !isTelveriaLicenseValid ;
                                break;
                            // Both expired states mark the node expired and show the expired-state
                            // text, with the same prefix and width-flag rule as the trialing case.
                            case LicenseModulePermission.Expired:
                            case LicenseModulePermission.GrantedExpired:
                                uutTypeNode.IsExpired = true;
                                uutTypeNode.PrefixVisibility = isTelveriaLicenseValid ? Visibility.Hidden : Visibility.Visible;
                                uutTypeNode.TrialStateText = LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_EXPIREDSTATE");
                                uutTypeNode.ForegroundColor = "#F94430";
                                isPlayYearLicensePrefixVisibility = !isTelveriaLicenseValid;
                                break;
                            // Granted and None keep the prefix hidden in either branch and do not
                            // touch IsExpired, the state text, the colour or the width flag.
                            case LicenseModulePermission.Granted:
                            case LicenseModulePermission.None:
                                uutTypeNode.PrefixVisibility = isTelveriaLicenseValid ? Visibility.Hidden : Visibility.Hidden;
                                break;
                        }
                    }

                    // 添加过滤
                    if (level == UUTTypePermissionLevel.Calibration)
                    {
                        // A type passes the Calibration filter when it supports calibration and
                        // the edition is not limited to task management, or whenever it supports
                        // calibration task management; e.g. SupportCalibration true,
                        // SupportCalTaskMgr false and OnlyAccessTaskManagement true leaves it out.
                        if ((uutType.SupportCalibration
                            && !ACalProductInfo.OnlyAccessTaskManagement)
                            || uutType.SupportCalTaskMgr
                           )
                        {
                            AddUUTTypeNode(uutTypeNode, categoryNode, level);
                        }
                    }
                    else if (level == UUTTypePermissionLevel.TaskManagement)
                    {
                        if (uutType.SupportTaskManagement)
                        {
                            AddUUTTypeNode(uutTypeNode, categoryNode, level);
                        }
                    }
                    else if (level == UUTTypePermissionLevel.DataManagement)
                    {
                        if (uutType.SupportTestDataManagement)
                        {
                            AddUUTTypeNode(uutTypeNode, categoryNode, level);
                        }
                    }
                    else if (level == UUTTypePermissionLevel.UUTManagement)
                    {
                        if (uutType.SupportUUTManagement)
                        {
                            AddUUTTypeNode(uutTypeNode, categoryNode, level);
                        }
                    }
                    else
                    {
                        // Any level without its own branch keeps every type.
                        AddUUTTypeNode(uutTypeNode, categoryNode, level);
                    }
                }

                // Empty classifications are dropped; with addRootNode false the remaining ones
                // become top-level entries instead of children of the root.
                if (categoryNode.Nodes.Count > 0)
                {
                    if (addRootNode)
                    {
                        node.Nodes.Add(categoryNode);
                    }
                    else
                    {
                        newTreeViewNodes.Add(categoryNode);
                    }
                }
            }

            // 设置所有节点前缀的宽度
            if(isPlayYearLicensePrefixVisibility)
                newTreeViewNodes.ForEach(t => SetPrefixWidth(t));
            // When the width flag was set, every node in the result, the root included when
            // present, was given PrefixWidth 50 through SetPrefixWidth before this return.
            return newTreeViewNodes;
        }
        /// <summary>
        /// Sets the prefix width to 50 on the node and, recursively, on all its descendants;
        /// recursion stops at any node whose Nodes is null.
        /// </summary>
        private static void SetPrefixWidth(TreeViewNode viewNode)
        {
            viewNode.PrefixWidth = 50;
            var nodes = viewNode.Nodes;
            if (nodes is null)
            { return; }
            nodes.ForEach(t =>
            {
                SetPrefixWidth(t);
            });
        }
        /// <summary>
        /// Same level filtering as GetUUTTypeNodeList but with no licence state, plus one plain
        /// child node per sub-type under each type node.
        /// </summary>
        public static ObservableCollection<TreeViewNode> GetUUTTypeNodeListWithSubUUTType(UUTTypePermissionLevel level,bool addRootNode = true)
        {
            TreeViewNode node = new TreeViewNode(LanguageHelper.Instance.GetString("LANG_MODULE_UUT_ALLINSTRUMENT"), null, null);
            node.Icon = UUTTypeHelper.GetUUTTypeIconString(0);

            ObservableCollection<TreeViewNode> newTreeViewNodes = new ObservableCollection<TreeViewNode>();
            if (addRootNode)
            {
                newTreeViewNodes.Add(node);
            }

            foreach (var category in UUTTypeHelper.UUTClassificationList)
            {
                UUTClassificationsTreeviewNode categoryNode = new UUTClassificationsTreeviewNode(category, node);
                foreach (UUTType uutType in category.UUTTypeList)
                {
                    UUTTypeTreeviewNode uutTypeNode = new UUTTypeTreeviewNode(uutType, categoryNode);

                    #region 添加子仪器类型
                    // Sub-type children are built before the level filter runs, so a type that is
                    // filtered out discards them along with its own node.
                    if (uutType.SubUUTTypeList != null && uutType.SubUUTTypeList.Count > 0)
                    {
                        foreach (var subUUTType in uutType.SubUUTTypeList)
                        {
                            // Each child is a plain TreeViewNode, not a UUTTypeTreeviewNode, built
                            // from the sub-type's Name and object with the type node as parent;
                            // GetIsCheckedUUTSubTypeIDList matches these children back to
                            // sub-types by Name.
                            uutTypeNode.Nodes.Add(new TreeViewNode(subUUTType.Name, subUUTType, uutTypeNode));
                        }
                    }
                    #endregion

                    // 添加过滤
                    if (level == UUTTypePermissionLevel.Calibration)
                    {
                        // Same Calibration rule as in GetUUTTypeNodeList.
                        if ((uutType.SupportCalibration
                            && !ACalProductInfo.OnlyAccessTaskManagement)
                            ||  uutType.SupportCalTaskMgr
                           )
                        {
                            AddUUTTypeNode(uutTypeNode, categoryNode, level);
                        }
                    }
                    else if (level == UUTTypePermissionLevel.TaskManagement)
                    {
                        if (uutType.SupportTaskManagement)
                        {
                            AddUUTTypeNode(uutTypeNode, categoryNode, level);
                        }
                    }
                    else if (level == UUTTypePermissionLevel.DataManagement)
                    {
                        if (uutType.SupportTestDataManagement)
                        {
                            AddUUTTypeNode(uutTypeNode, categoryNode, level);
                        }
                    }
                    else if (level == UUTTypePermissionLevel.UUTManagement)
                    {
                        if (uutType.SupportUUTManagement)
                        {
                            AddUUTTypeNode(uutTypeNode, categoryNode, level);
                        }
                    }
                    else
                    {
                        AddUUTTypeNode(uutTypeNode, categoryNode, level);
                    }
                }

                if (categoryNode.Nodes.Count > 0)
                {
                    if (addRootNode)
                    {
                        node.Nodes.Add(categoryNode);
                    }
                    else
                    {
                        newTreeViewNodes.Add(categoryNode);
                    }
                }
            }

            return newTreeViewNodes;
        }

        /// <summary>
        /// 获取校准器的校准任务的仪器类型列表
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<TreeViewNode> GetCalibratorCalTaskUUTTypeNodeList()
        {
            // Always returns a one-element list holding the root; classifications with at least
            // one calibration-task type hang under it.
            ObservableCollection<TreeViewNode> newTreeViewNodes = new ObservableCollection<TreeViewNode>();
            TreeViewNode node = new TreeViewNode(LanguageHelper.Instance.GetString("LANG_MODULE_UUT_ALLINSTRUMENT"), null, null);
            node.Icon = UUTTypeHelper.GetUUTTypeIconString(0);

            newTreeViewNodes.Add(node);

            UUTClassificationsTreeviewNode categoryNode;
            UUTTypeTreeviewNode uutTypeNode;

            foreach (var category in UUTTypeHelper.UUTClassificationList)
            {
                // Classification nodes here are constructed with a null parent even though they
                // are added under the root.
                categoryNode = new UUTClassificationsTreeviewNode(category, null);
                foreach (UUTType uutType in category.UUTTypeList)
                {
                    // Only types with SupportCalTaskMgr are kept; placement still goes through
                    // AddUUTTypeNode, so group nesting applies.
                    if (!uutType.SupportCalTaskMgr)
                    {
                        continue;
                    }
                    uutTypeNode = new UUTTypeTreeviewNode(uutType, categoryNode);
                    AddUUTTypeNode(uutTypeNode, categoryNode, UUTTypePermissionLevel.Calibration);
                }

                if (categoryNode.Nodes.Count > 0)
                {
                    node.Nodes.Add(categoryNode);
                }
            }

            return newTreeViewNodes;
        }

        /// <summary>
        /// 获取校准器的校准数据的仪器类型列表
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<TreeViewNode> GetCalibratorCalDataUUTTypeNodeList()
        {
            ObservableCollection<TreeViewNode> newTreeViewNodes = new ObservableCollection<TreeViewNode>();
            TreeViewNode node = new TreeViewNode(LanguageHelper.Instance.GetString("LANG_MODULE_UUT_ALLINSTRUMENT"), null, null);
            node.Icon = UUTTypeHelper.GetUUTTypeIconString(0);

            newTreeViewNodes.Add(node);

            UUTClassificationsTreeviewNode categoryNode;
            UUTTypeTreeviewNode uutTypeNode;

            foreach (var category in UUTTypeHelper.UUTClassificationList)
            {
                categoryNode = new UUTClassificationsTreeviewNode(category, null);
                foreach (UUTType uutType in category.UUTTypeList)
                {
                    // Same shape as the calibration-task list, but the filter is
                    // SupportCalDataTaskMgr.
                    if (!uutType.SupportCalDataTaskMgr)
                    {
                        continue;
                    }
                    uutTypeNode = new UUTTypeTreeviewNode(uutType, categoryNode);
                    AddUUTTypeNode(uutTypeNode, categoryNode, UUTTypePermissionLevel.Calibration);
                }

                if (categoryNode.Nodes.Count > 0)
                {
                    node.Nodes.Add(categoryNode);
                }
            }

            return newTreeViewNodes;
        }

        /// <summary>
        /// 获取T01校准器的校准任务的仪器类型列表
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<TreeViewNode> GetT01CalibratorCalTaskUUTTypeNodeList()
        {
            // No root node here: the result is empty or holds just the temperature classification
            // with its calibration-task types.
            ObservableCollection<TreeViewNode> newTreeViewNodes = new ObservableCollection<TreeViewNode>();
            var category = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMPERATURE_INSTRUMENTS);
            UUTClassificationsTreeviewNode categoryNode = new UUTClassificationsTreeviewNode(category, null);
            foreach (var uutType in category.UUTTypeList)
            {
                if (!uutType.SupportCalTaskMgr)
                {
                    continue;
                }
                UUTTypeTreeviewNode uutTypeNode = new UUTTypeTreeviewNode(uutType, categoryNode);
                AddUUTTypeNode(uutTypeNode, categoryNode, UUTTypePermissionLevel.Calibration);
            }

            if (categoryNode.Nodes.Count > 0)
            {
                newTreeViewNodes.Add(categoryNode);
            }

            return newTreeViewNodes;
        }

        /// <summary>
        /// 获取ATC2校准器的校准任务的仪器类型列表
        /// </summary>
        /// <returns></returns>
        public static ObservableCollection<TreeViewNode> GetATC2CalibratorCalTaskUUTTypeNodeList(bool isUTC)
        {
            ObservableCollection<TreeViewNode> newTreeViewNodes = new ObservableCollection<TreeViewNode>();
            var category = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.TEMPERATURE_INSTRUMENTS);
            UUTClassificationsTreeviewNode categoryNode = new UUTClassificationsTreeviewNode(category, null);

            // Fixed whitelist of type IDs; a type in the temperature classification is shown only
            // when its UUTTypeID is listed here.
            var supportUUTTypeList = new List<int>
            {
                200000,
                200100,
                200200,
                200400,
                210000,
                210010,
                210020,
                210040,
                220010,
                220000,
                220020,
            };
            // UTC2不支持频率，体积流量功能
            if (isUTC)
            {
                // List.Remove drops the first matching entry and returns false if none exists, so
                // these two IDs leave the whitelist without error.
                supportUUTTypeList.Remove(200200);
                supportUUTTypeList.Remove(200400);
            }
            foreach (var uutType in category.UUTTypeList)
            {
                // Types whose ID is not whitelisted are skipped; node order follows
                // category.UUTTypeList, not the order of the whitelist.
                if (!supportUUTTypeList.Any(t => t == uutType.UUTTypeID))
                {
                    continue;
                }
                UUTTypeTreeviewNode uutTypeNode = new UUTTypeTreeviewNode(uutType, categoryNode);
                AddUUTTypeNode(uutTypeNode, categoryNode, UUTTypePermissionLevel.Calibration);
            }

            if (categoryNode.Nodes.Count > 0)
            {
                newTreeViewNodes.Add(categoryNode);
            }

            return newTreeViewNodes;
        }

        /// <summary>
        /// Places a type node under its classification, creating or reusing one group node per path
        /// segment on the way down.
        /// </summary>
        private static void AddUUTTypeNode(UUTTypeTreeviewNode typeNode, UUTClassificationsTreeviewNode categoryNode, UUTTypePermissionLevel level)
        {
            var uutType = typeNode.DataContext as UUTType;
            // Without both a group path and a resource-key path the type sits directly under the
            // classification.
            if (string.IsNullOrEmpty(uutType.GroupName) || string.IsNullOrEmpty(uutType.GroupResxName))
            {
                categoryNode.Nodes.Add(typeNode);
            }
            else
            {
                // In the grouped branch, a type with ClassID 500 is dropped entirely, with no node
                // added, when the licence's sub-system version check for the LicenseModuleType and
                // version named here succeeds.
                if (uutType.ClassID == 500 
                    && ACalProductInfo.SoftLicense.CheckSubSystemVersion(ACalProductInfo.SoftwareVersion, LicenseModuleType.ACal500Family_CT2_Series,
                        WelteNixwareVersion.ACalStandard))
                {
                    return;
                }
                // Both paths are split on '/', e.g. GroupName "A/B" with GroupResxName "KA/KB"
                // gives two group levels keyed KA then KB.
                var groupNames = uutType.GroupName.Split('/').ToList();
                var groupResxNames = uutType.GroupResxName.Split('/').ToList();
                // If the two paths have different segment counts the labels cannot be paired with
                // keys, so the type falls back to the classification level.
                if (groupNames.Count == 0 || groupNames.Count != groupResxNames.Count)
                {
                    categoryNode.Nodes.Add(typeNode);
                }
                else
                {
                    // Walks down one group level per segment, starting from the classification
                    // node.
                    TreeViewNode parentNode = categoryNode;

                    for (int i = 0; i < groupNames.Count; i++)
                    {
                        // The label comes from the resource key, but group identity is the key
                        // itself, so types sharing a key share the group node.
                        string groupName = LanguageHelper.Instance.GetString(groupResxNames[i]);
                        // company没有翻译的返回高级分类名
                        if (string.IsNullOrEmpty(groupName))
                            groupName = groupNames[i];
                        // Looks for an existing group with this key among the group nodes anywhere
                        // below parentNode; e.g. a first type with "KA/KB" creates KA and KB, and
                        // a later "KA/KC" reuses KA and creates KC under it.
                        var node = GetFirstUUTTypeGroupNode(parentNode.Nodes, groupResxNames[i]);
                        if (node == null)
                        {
                            node = new UUTTypeGroupTreeviewNode(groupResxNames[i], groupName, parentNode);
                            parentNode.Nodes.Add(node);
                        }
                        parentNode = node;
                    }

                    // The type node was constructed with the classification as parent; it is
                    // reparented to the innermost group before being added there.
                    typeNode.ParentNode = parentNode;

                    parentNode.Nodes.Add(typeNode);
                }
            }
        }

        /// <summary>
        /// Depth-first search for a UUTTypeGroupTreeviewNode whose GroupID equals groupID; it
        /// descends only through group nodes, skipping other node kinds and their subtrees, and
        /// returns null for a null or empty list.
        /// </summary>
        private static TreeViewNode GetFirstUUTTypeGroupNode(ObservableCollection<TreeViewNode> nodeList, string groupID)
        {
            if (nodeList == null || nodeList.Count == 0)
                return null;
            foreach (var n in nodeList)
            {
                var tagtNode = n as UUTTypeGroupTreeviewNode;
                if (tagtNode == null)
                    continue;
                if (tagtNode.GroupID == groupID)
                    return tagtNode;
                var findNode = GetFirstUUTTypeGroupNode(n.Nodes, groupID);
                if (findNode != null)
                    return findNode;
            }

            return null;
        }

        /// <summary>
        /// Descends through the first non-null node of each level and returns the first leaf it
        /// reaches, a node whose children are null or empty; only that first branch is examined,
        /// e.g. root, first classification, first group, first type node, or that type's first
        /// sub-type child when one exists.
        /// </summary>
        public static TreeViewNode GetFirstUUTTypeNode(IEnumerable<TreeViewNode> nodeList)
        {
            if (nodeList == null || nodeList.Count() == 0)
                return null;

            foreach (var n in nodeList)
            {
                if (n is null) continue;
                var findNode = GetFirstUUTTypeNode(n.Nodes);
                if (findNode != null)
                    return findNode;
                return n;
            }

            return null;
        }

        /// <summary>
        /// Resolves a selection to a UUTType: a type node gives its own, a group node gives the
        /// first leaf below it, a classification gives the first entry of its UUTTypeList, and
        /// anything else, including null or the all-instruments root, gives the first leaf of the
        /// whole tree.
        /// </summary>
        public static UUTType GetUUTTypeBySelectedNode(ObservableCollection<TreeViewNode> rootNodeList, TreeViewNode selectedNode)
        {
            UUTType uutType = null;

            if (selectedNode is UUTTypeTreeviewNode)
            {
                uutType = selectedNode.DataContext as UUTType;
            }
            else if (selectedNode is UUTTypeGroupTreeviewNode)
            {
                // The as-cast gives null when the leaf reached is not a UUTTypeTreeviewNode, and
                // the method then returns null.
                var typeNode = GetFirstUUTTypeNode(selectedNode.Nodes) as UUTTypeTreeviewNode;
                if (typeNode != null && typeNode.DataContext != null)
                    uutType = typeNode.DataContext as UUTType;
            }
            else if (selectedNode is UUTClassificationsTreeviewNode)
            {
                var category = (selectedNode.DataContext as UUTClassification);
                // Taken from the classification's own data rather than from the tree's children,
                // so level filtering does not change which type comes back.
                var list = category.UUTTypeList;
                if (list != null && list.Count > 0)
                    uutType = list[0];
            }
            else
            {
                var typeNode = GetFirstUUTTypeNode(rootNodeList) as UUTTypeTreeviewNode;
                if (typeNode != null && typeNode.DataContext != null)
                    uutType = typeNode.DataContext as UUTType;
            }
            return uutType;
        }

        /// <summary>
        /// Pre-order depth-first search for the type node with the given ID; unlike the group
        /// search it descends into every node kind, and returns the first match or null.
        /// </summary>
        public static TreeViewNode GetFirstUUTTypeNode(ObservableCollection<TreeViewNode> nodeList, int UUTTypeID)
        {
            if (nodeList == null || nodeList.Count == 0)
                return null;
            else
            {
                foreach (var n in nodeList)
                {
                    if (n is UUTTypeTreeviewNode)
                    {
                        var tagtNode = n as UUTTypeTreeviewNode;
                        if (tagtNode != null && tagtNode.DataContext != null && tagtNode.DataContext is UUTType && (tagtNode.DataContext as UUTType).UUTTypeID == UUTTypeID)
                            return n;
                    }

                    var findNode = GetFirstUUTTypeNode(n.Nodes, UUTTypeID);
                    if (findNode != null)
                        return findNode;
                }
                return null;
            }
        }

        /// <summary>
        /// Sets IsExpanded on every node in the list and all descendants; the top-level list must
        /// not be null, while null child lists deeper down are skipped.
        /// </summary>
        public static void ExpandAllNodes(ObservableCollection<TreeViewNode> nodeList)
        {
            foreach (var n in nodeList)
            {
                n.IsExpanded = true;
                if (n.Nodes != null)
                    ExpandAllNodes(n.Nodes);
            }
        }

        /// <summary>
        /// Only when the first node is flagged IsRootNode is it selected and the whole tree beneath
        /// it expanded; the first node, or null for an empty list, is returned either way.
        /// </summary>
        public static TreeViewNode SelectAndFullyRecursiveExpandUUTTypeRootNode(ObservableCollection<TreeViewNode> nodeList)
        {
            var rootNode = nodeList.FirstOrDefault();

            if (rootNode != null && rootNode.IsRootNode)
            {
                rootNode.IsSelected = true;
                rootNode.IsExpanded = true;

                if (rootNode.Nodes != null)
                {
                    ExpandAllNodes(rootNode.Nodes);
                }
            }

            return rootNode;
        }

        /// <summary>
        /// 展开并选择第一个选项
        /// </summary>
        /// <param name="treeViewNodeList"></param>
        /// <returns></returns>
        public static T SelectAndFullyRecursiveExpandTreeViewNode<T>(IEnumerable<T> treeViewNodeList) where T: TreeViewNode
        {
            // Nothing changes unless the first node is a root; then the root is selected and only
            // the first leaf below it, found by GetFirstUUTTypeNode, is marked expanded, leaving
            // every other node's expansion as it was.
            var rootNode = treeViewNodeList.FirstOrDefault();

            if (rootNode != null && rootNode.IsRootNode)
            {
                rootNode.IsSelected = true;
                var firstNode = GetFirstUUTTypeNode(treeViewNodeList);
                //不选中第一个
                if (firstNode != null)
                {
                    firstNode.IsExpanded = true;
                }
            }

            return rootNode;
        }

        /// <summary>
        /// Appends, never clears: adds the ID string of every type node whose IsChecked is exactly
        /// true; unchecked and indeterminate (null) nodes are skipped, and the walk visits all
        /// descendants.
        /// </summary>
        public static void GetIsCheckedUUTTypeIDList(ObservableCollection<TreeViewNode> nodeList, List<string> idList)
        {
            if (nodeList == null)
                return;
            foreach (var n in nodeList)
            {
                if (n.IsChecked == true && n is UUTTypeTreeviewNode)
                {
                    idList.Add((n.DataContext as UUTType).UUTTypeID.ToString());
                }
                if (n.Nodes != null)
                    GetIsCheckedUUTTypeIDList(n.Nodes, idList);
            }
        }

        /// <summary>
        /// Same walk as the string overload, collecting numeric IDs.
        /// </summary>
        public static void GetIsCheckedUUTTypeIDList(ObservableCollection<TreeViewNode> nodeList, List<long> idList)
        {
            if (nodeList == null)
                return;
            foreach (var n in nodeList)
            {
                if (n.IsChecked == true && n is UUTTypeTreeviewNode)
                {
                    idList.Add((n.DataContext as UUTType).UUTTypeID);
                }
                if (n.Nodes != null)
                    GetIsCheckedUUTTypeIDList(n.Nodes, idList);
            }
        }
        /// <summary>
        /// Same walk again, collecting the UUTType objects themselves.
        /// </summary>
        public static void GetIsCheckedUUTTypeIDList(ObservableCollection<TreeViewNode> nodeList, List<UUTType> idList)
        {
            if (nodeList == null)
                return;
            foreach (var n in nodeList)
            {
                if (n.IsChecked == true && n is UUTTypeTreeviewNode)
                {
                    idList.Add(n.DataContext as UUTType);
                }
                if (n.Nodes != null)
                    GetIsCheckedUUTTypeIDList(n.Nodes, idList);
            }
        }
        /// <summary>
        /// For a type with sub-types, each checked child node flags the first sub-type with the
        /// same Name, and the type is added when any of its sub-types is flagged; flags are only
        /// ever set to true, so one already true on the UUTType object still counts. A type without
        /// sub-types is added when its own node is checked.
        /// </summary>
        public static void GetIsCheckedUUTSubTypeIDList(ObservableCollection<TreeViewNode> nodeList, List<UUTType> idList)
        {
            if (nodeList == null)
                return;
            foreach (var n in nodeList)
            {
                if (n is UUTTypeTreeviewNode)
                {
                    var uutType = n.DataContext as UUTType;
                    if (uutType.SubUUTTypeList != null && uutType.SubUUTTypeList.Count > 0)
                    {
                        foreach (var item in n.Nodes)
                        {
                            if (item.IsChecked==true)
                            {
                                var sud = uutType.SubUUTTypeList.Where(t => t.Name == item.Name).FirstOrDefault();
                                if(sud!=null)
                                    sud.IsChecked = true;
                            }
                        }
                        if (uutType.SubUUTTypeList.Count(t=>t.IsChecked)>0)
                        {
                            idList.Add(n.DataContext as UUTType);
                        }
                    }
                    else
                    {
                        if ( n.IsChecked==true)
                        {
                            idList.Add(n.DataContext as UUTType);
                        }
                    }
                }
                // Recursion continues into every node's children; the sub-type children under a
                // type node are plain nodes and add nothing.
                if (n.Nodes != null)
                    GetIsCheckedUUTSubTypeIDList(n.Nodes, idList);
            }
        }

        /// <summary>
        /// Mirror of the checked reader: only IsChecked exactly false counts, so indeterminate
        /// nodes end up in neither list.
        /// </summary>
        public static void GetIsUnCheckedUUTTypeIDList(ObservableCollection<TreeViewNode> nodeList, List<string> idList)
        {
            if (nodeList == null)
                return;
            foreach (var n in nodeList)
            {
                if (n.IsChecked == false && n is UUTTypeTreeviewNode)
                {
                    idList.Add((n.DataContext as UUTType).UUTTypeID.ToString());
                }
                if (n.Nodes != null)
                    GetIsUnCheckedUUTTypeIDList(n.Nodes, idList);
            }
        }

        /// <summary>
        /// Children are set before their parent. With a null or empty idList every type node is
        /// checked; otherwise a type node is checked exactly when its ID string is in the list, so
        /// a one-ID list leaves that type alone checked. Other node kinds are not set here.
        /// </summary>
        public static void SetIsCheckedUUTTypeIDList(ObservableCollection<TreeViewNode> nodeList, List<string> idList)
        {
            if (nodeList == null)
                return;
            foreach (var n in nodeList)
            {
                if (n.Nodes != null)
                    SetIsCheckedUUTTypeIDList(n.Nodes, idList);
                if (n is UUTTypeTreeviewNode)
                {
                    if (idList != null && idList.Count > 0)
                        n.IsChecked = idList.Contains((n.DataContext as UUTType).UUTTypeID.ToString());
                    else
                        n.IsChecked = true;
                }
            }
        }

        /// <summary>
        /// Inverse of SetIsCheckedUUTTypeIDList: listed IDs are unchecked and every other type node
        /// checked, and a null or empty list checks all type nodes.
        /// </summary>
        public static void SetIsUnCheckedUUTTypeIDList(ObservableCollection<TreeViewNode> nodeList, List<string> idList)
        {
            if (nodeList == null)
                return;
            foreach (var n in nodeList)
            {
                if (n.Nodes != null)
                    SetIsUnCheckedUUTTypeIDList(n.Nodes, idList);
                if (n is UUTTypeTreeviewNode)
                {
                    if (idList != null && idList.Count > 0 && idList.Contains((n.DataContext as UUTType).UUTTypeID.ToString()))
                        n.IsChecked = false;
                    else
                        n.IsChecked = true;
                }
            }
        }


        /// <summary>
        /// Builds a rooted tree holding only the electrical, temperature and pressure
        /// classifications, keeping types that support test data management.
        /// </summary>
        public static ObservableCollection<TreeViewNode> GetUncertaintyUUTTypeNodeList()
        {
            TreeViewNode node = new TreeViewNode(LanguageHelper.Instance.GetString("LANG_MODULE_UUT_ALLINSTRUMENT"), null, null);
            node.Icon = UUTTypeHelper.GetUUTTypeIconString(0);

            ObservableCollection<TreeViewNode> newTreeViewNodes = new ObservableCollection<TreeViewNode>();
            newTreeViewNodes.Add(node);

            foreach (var category in UUTTypeHelper.UUTClassificationList)
            {
                UUTClassificationsTreeviewNode categoryNode = new UUTClassificationsTreeviewNode(category, node);
                // Any other classification reaches the continue below and is never added to the
                // root.
                if (category.ClassID == UUTClassificationConstant.ELECTRICAL_INSTRUMENTS)
                {
                    foreach (UUTType uutType in category.UUTTypeList)
                    {
                        if (uutType.SupportTestDataManagement)
                        {
                            UUTTypeTreeviewNode uutTypeNode = new UUTTypeTreeviewNode(uutType, categoryNode);
                            AddUUTTypeNode(uutTypeNode, categoryNode, UUTTypePermissionLevel.Calibration);
                        }
                    }
                }
                else if (category.ClassID == UUTClassificationConstant.TEMPERATURE_INSTRUMENTS)
                {
                    foreach (UUTType uutType in category.UUTTypeList)
                    {
                        // Temperature types additionally drop those for which
                        // IsLabDeviceTemperatureUUTType is true.
                        if (uutType.SupportTestDataManagement 
                            && !uutType.IsLabDeviceTemperatureUUTType())
                        {
                            UUTTypeTreeviewNode uutTypeNode = new UUTTypeTreeviewNode(uutType, categoryNode);
                            AddUUTTypeNode(uutTypeNode, categoryNode, UUTTypePermissionLevel.Calibration);
                        }
                    }
                }
                else if (category.ClassID == UUTClassificationConstant.PRESSURE_INSTRUMENTS)
                {
                    foreach (UUTType uutType in category.UUTTypeList)
                    {
                        if (uutType.SupportTestDataManagement)
                        {
                            UUTTypeTreeviewNode uutTypeNode = new UUTTypeTreeviewNode(uutType, categoryNode);
                            AddUUTTypeNode(uutTypeNode, categoryNode, UUTTypePermissionLevel.Calibration);
                        }
                    }
                }
                else
                {
                    continue;
                }

                // As in the other builders, a classification left without children is not attached
                // to the root.
                if (categoryNode.Nodes.Count > 0)
                {
                    node.Nodes.Add(categoryNode);
                }
            }

            return newTreeViewNodes;
        }
    }
}
