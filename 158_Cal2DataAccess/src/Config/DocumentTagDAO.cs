/*
 * Stores document tags, which form a tree through ParentID, and turns them into tree-view nodes.
 * Save and Delete each open their own context and finish with a single SaveChanges, returning
 * whether anything was written. Deleting a tag cascades through its descendants and the
 * tag-relation rows of each of them, all inside that one context. Tree building reads every tag
 * once, groups the tags by ParentID, and recurses downward from the parent ID "-1", wiring up each
 * node's ParentNode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Core;
using System.Collections.ObjectModel;
using Cal2.Wpf.ModuleBase.Configuration.UserTemplate;

namespace Cal2.DataAccess.Config
{
    public class DocumentTagDAO
    {
        /// <summary>
        /// An empty ID marks a new tag, which gets a fresh Cal2Guid and is added; any other tag is
        /// passed to ctx.Update with its ID.
        /// </summary>
        public static bool Save(DocumentTag data)
        {
            using (var ctx = Cal2Context.CreateInstance())
            {
                if (string.IsNullOrEmpty(data.ID))
                {
                    data.ID = Cal2Guid.NewGuid();
                    ctx.DocumentTags.Add(data);
                }
                else
                {
                    ctx.Update(data.ID, data);
                }
                return ctx.SaveChanges() > 0;
            }           
        }
        /// <summary>
        /// Applies the same new-or-update rule to each item and saves them all with one
        /// SaveChanges, so an empty collection returns false.
        /// </summary>
        public static bool Save(IEnumerable<DocumentTag> dataCollection)
        {
            using (var ctx = Cal2Context.CreateInstance())
            {
                foreach (var data in dataCollection)
                {
                    if (string.IsNullOrEmpty(data.ID))
                    {
                        data.ID = Cal2Guid.NewGuid();
                        ctx.DocumentTags.Add(data);
                    }
                    else
                    {
                        ctx.Update(data.ID, data);
                    }
                }
                return ctx.SaveChanges() > 0;
            }
        }

        public static bool Delete(DocumentTag data)
        {
            using (var ctx = Cal2Context.CreateInstance())
            {
                DocumentTagDAO.Delete(ctx, data);
                return ctx.SaveChanges() > 0;
            }
        }

        /// <summary>
        /// Works depth-first: children are removed before their parent, and each tag's relation
        /// rows are removed before the tag itself. A tag that is not found in the store is skipped,
        /// which leaves the public Delete returning false.
        /// </summary>
        private static void Delete(Cal2Context ctx,DocumentTag parentTag)
        {
            DocumentTag parentData = ctx.DocumentTags.FirstOrDefault(t => t.ID == parentTag.ID);

            if (parentData != null)
            {
                List<DocumentTag> childrenTags = ctx.DocumentTags.Where(t => t.ParentID == parentData.ID).ToList();
                if (childrenTags.Count > 0)
                {
                    foreach (DocumentTag tag in childrenTags)
                    {
                        DocumentTagDAO.Delete(ctx,tag);
                    }
                }
                //delete all relations of this tag
                DocumentDataTagRelationDAO.DeleteWhere(ctx,(r) => r.DocumentTagID == parentData.ID);

                ctx.DocumentTags.Remove(parentData);
            }
        }

        public static List<DocumentTag> Where(Func<DocumentTag, bool> predicate)
        {
            using (var ctx = Cal2Context.CreateInstance())
            {
                // The predicate is a Func, so the whole table is read and filtered in memory; the
                // list is materialized before the context is disposed.
                return ctx.DocumentTags.Where(predicate).ToList();
            }
        }

        public static ObservableCollection<TemplateTagTreeViewNode> BuildRootTreeNodes()
        {
            return BuildTreeNodes("-1");
        }

        public static ObservableCollection<TemplateTagTreeViewNode> BuildTreeNodes(string parentID)
        {
            var result = new ObservableCollection<TemplateTagTreeViewNode>();
            var tagList = DocumentTagDAO.Where(t => true);
            // Ordering before grouping keeps each sibling list sorted by UpdateDate, oldest first,
            // because GroupBy preserves source order. For example, tags A (ParentID "-1") and B
            // (ParentID A.ID) give {"-1": [A], A.ID: [B]}, so A becomes a root whose Nodes hold B.
            var tagsGroup = tagList.OrderBy(t=>t.UpdateDate).GroupBy(t => t.ParentID).ToDictionary(tg => tg.Key, tg => tg.ToList());
            List<DocumentTag> tags = null;
            if (tagsGroup.TryGetValue(parentID, out tags))
            {
                foreach (var item in tags)
                {
                    var treeNode = new TemplateTagTreeViewNode();
                    treeNode.DataContext = item;
                    treeNode.Name = item.Name;
                    var childNodes = BuildChildTreeNodes(treeNode, tagsGroup);
                    if (childNodes.Count > 0)
                    {
                        // Nodes is replaced only when children exist; a leaf keeps whatever value
                        // the constructor set.
                        treeNode.Nodes = new System.Collections.ObjectModel.ObservableCollection<Wpf.CommonResx.Treeview.TreeViewNode>(childNodes);
                    }
                    treeNode.ParentNode = null;
                    result.Add(treeNode);
                }
            }
                
            return result;
        }

        /// <summary>
        /// Mirrors BuildTreeNodes for the deeper levels, keyed on the parent node's tag ID and
        /// setting ParentNode to that node; recursion stops at any tag with no group entry.
        /// </summary>
        private static ObservableCollection<TemplateTagTreeViewNode> BuildChildTreeNodes(TemplateTagTreeViewNode parentTreeNode, Dictionary<string, List<DocumentTag>> tagsGroup)
        {
            var result = new ObservableCollection<TemplateTagTreeViewNode>();

            var parentTag = parentTreeNode.DataContext as DocumentTag;
            string parentTagID = parentTag.ID;
            List<DocumentTag> tags = null;
            if (tagsGroup.TryGetValue(parentTagID, out tags))
            {
                foreach (var item in tags)
                {
                    var treeNode = new TemplateTagTreeViewNode();
                    treeNode.DataContext = item;
                    treeNode.Name = item.Name;
                    var childNodes = BuildChildTreeNodes(treeNode, tagsGroup);
                    if (childNodes.Count > 0)
                    {
                        treeNode.Nodes = new System.Collections.ObjectModel.ObservableCollection<Wpf.CommonResx.Treeview.TreeViewNode>(childNodes);
                    }
                    treeNode.ParentNode = parentTreeNode;
                    result.Add(treeNode);
                }

            }

            return result;
        }
    }
}
