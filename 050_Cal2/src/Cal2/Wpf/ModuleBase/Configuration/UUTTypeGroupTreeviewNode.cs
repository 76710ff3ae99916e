/*
 * Represents a group of UUT types as a tree node. A static helper walks a group's subtree and
 * collects the IDs of the UUT types found inside it.
 */
using Cal2.Wpf.CommonResx.Treeview;
using System.Collections.Generic;

namespace Cal2.Wpf.ModuleBase.Configuration
{
    public class UUTTypeGroupTreeviewNode : TreeViewNode
    {
        string _GroupID;
        public string GroupID
        {
            get { return _GroupID; }
            set { SetPropertyValue(ref _GroupID, value, "GroupID"); }
        }

        public UUTTypeGroupTreeviewNode(string groupID, string groupName, TreeViewNode parentNode)
            : base(groupName, parentNode)
        {
            GroupID = groupID;
            // Every group node gets the icon the helper returns for 0, whatever the group.
            Icon = UUTTypeHelper.GetUUTTypeIconString(0);
        }

        public static void GetUUTTypeIDList(UUTTypeGroupTreeviewNode groupNode, List<long> uutTypeIDList)
        {
            // Walks depth-first in node order and appends to the caller's list, never clearing it
            // or removing duplicates. Nested groups are searched recursively, and type nodes whose
            // DataContext is not a UUTType are skipped. Any other kind of node is ignored together
            // with its children.
            if (groupNode.Nodes == null || groupNode.Nodes.Count == 0)
                return;
            foreach (TreeViewNode node in groupNode.Nodes)
            {
                if (node is UUTTypeGroupTreeviewNode)
                {
                    GetUUTTypeIDList(node as UUTTypeGroupTreeviewNode, uutTypeIDList);
                }
                else if (node is UUTTypeTreeviewNode)
                {
                    UUTType uutType = node.DataContext as UUTType;
                    if (uutType != null)
                        uutTypeIDList.Add(uutType.UUTTypeID);
                }
            }
        }
    }
}
