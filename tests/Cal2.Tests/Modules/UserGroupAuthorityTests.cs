/*
 * Checks that GetSetModuleAuthority ticks exactly the tree nodes whose ids the group holds, at any
 * depth. The editor is created without its constructor, and a small tree is built by hand with
 * Node.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Cal2.DomainModel;
using Cal2.Wpf.Modules.Users.ViewModels;
using Xunit;

namespace Cal2.Tests.Modules
{
    /// <summary>
    /// The user-group editor (177) ticks, in the program's permission tree, the permissions the
    /// group holds.
    /// </summary>
    public class UserGroupAuthorityTests
    {
        /// <summary>
        /// Builds a node with the given id and appends the children in order.
        /// </summary>
        private static ModuleAuthority Node(long id, params ModuleAuthority[] children)
        {
            ModuleAuthority node = new ModuleAuthority { AuthorityID = id };
            foreach (ModuleAuthority child in children)
                node.ChildModuleAuthorities.Add(child);
            return node;
        }

        [Fact]
        public void OnlyTheNodesTheGroupHoldsAreTicked()
        {
            // The editor's constructor loads the tree from the database; the rule needs none of it.
            NewUserGroupManagementViewModel editor = (NewUserGroupManagementViewModel)
                FormatterServices.GetUninitializedObject(typeof(NewUserGroupManagementViewModel));
            ModuleAuthority records = Node(10, Node(11), Node(12, Node(121), Node(122)));
            ModuleAuthority devices = Node(20);
            List<ModuleAuthority> tree = new List<ModuleAuthority> { records, devices, Node(30) };
            // The group's nodes are separate objects with ids matching tree nodes, so only a match
            // by id can tick the tree.
            List<ModuleAuthority> group = new List<ModuleAuthority> { Node(122), Node(20) };

            editor.GetSetModuleAuthority(tree, group);

            ModuleAuthority[] all = Flatten(tree).ToArray();
            // Depth-first order puts 122, under 12 under 10, before 20; parents 10 and 12 stay
            // unticked even though a descendant is ticked.
            Assert.Equal(new long[] { 122, 20 }, all.Where(n => n.IsChecked).Select(n => n.AuthorityID));
        }

        /// <summary>
        /// Depth-first, each node before its children.
        /// </summary>
        private static IEnumerable<ModuleAuthority> Flatten(IEnumerable<ModuleAuthority> nodes)
        {
            return nodes.SelectMany(n => new[] { n }.Concat(Flatten(n.ChildModuleAuthorities)));
        }
    }
}
