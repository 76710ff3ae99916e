// Stand-in for the MVVM framework that is not in the first commit, written from its callers.
using System;
using System.Collections.Generic;

namespace Cal2.Core.Interfaces
{
    /// <summary>
    /// A node of a tree built over objects by AsHierarchical; enumerating it gives the node and
    /// all nodes below it, depth first.
    /// </summary>
    public interface IHierarchical<T> : IEnumerable<IHierarchical<T>>
    {
        /// <summary>
        /// The object at this node.
        /// </summary>
        T Current { get; }

        /// <summary>
        /// The nodes directly below this one.
        /// </summary>
        IEnumerable<IHierarchical<T>> Children { get; }

        /// <summary>
        /// The depth of the node; the root is 0.
        /// </summary>
        int Depth { get; }

        /// <summary>
        /// One line per node, depth first, each the formatter's text for the node's object;
        /// with indent, nested nodes are indented two spaces per level.
        /// </summary>
        string ToString(Func<T, string> formatter, bool indent = true);
    }
}
