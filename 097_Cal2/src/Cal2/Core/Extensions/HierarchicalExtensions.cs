// Stand-in for the MVVM framework that is not in the first commit, written from its callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.Core.Interfaces;

namespace Cal2.Core.Extensions
{
    public static class HierarchicalExtensions
    {
        /// <summary>
        /// Views the object as the root of the tree that childrenSelector spans, e.g.
        /// exception.AsHierarchical(e => e.Children).
        /// </summary>
        public static IHierarchical<T> AsHierarchical<T>(this T root, Func<T, IEnumerable<T>> childrenSelector)
        {
            if (childrenSelector == null)
                throw new ArgumentNullException("childrenSelector");
            return new Hierarchical<T>(root, childrenSelector, 0);
        }

        private class Hierarchical<T> : IHierarchical<T>
        {
            private readonly Func<T, IEnumerable<T>> _childrenSelector;

            public Hierarchical(T current, Func<T, IEnumerable<T>> childrenSelector, int depth)
            {
                Current = current;
                Depth = depth;
                _childrenSelector = childrenSelector;
            }

            public T Current { get; private set; }

            public int Depth { get; private set; }

            /// <summary>
            /// Children calls the selector every time it is read and wraps each child anew, so
            /// enumerating a tree twice runs the selector twice for every node.
            /// </summary>
            public IEnumerable<IHierarchical<T>> Children
            {
                get
                {
                    // A null node has no children, and a null selector result counts as none, so
                    // leaf selectors may return null instead of an empty sequence.
                    IEnumerable<T> children = Current == null ? null : _childrenSelector(Current);
                    return (children ?? Enumerable.Empty<T>())
                        .Select(c => (IHierarchical<T>)new Hierarchical<T>(c, _childrenSelector, Depth + 1));
                }
            }

            public IEnumerator<IHierarchical<T>> GetEnumerator()
            {
                // The walk is pre-order and depth-first: a node comes first, then each child's
                // whole subtree in selector order. Example: A with children B (which has child C)
                // and D yields A, B, C, D.
                yield return this;
                foreach (IHierarchical<T> child in Children)
                    foreach (IHierarchical<T> node in child)
                        yield return node;
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            public string ToString(Func<T, string> formatter, bool indent = true)
            {
                var lines = new List<string>();
                foreach (IHierarchical<T> node in this)
                {
                    // Indentation is relative to the node this is called on, at two spaces per
                    // level below it. Example: called on a depth-1 node, a depth-3 descendant gets
                    // four spaces and the node itself gets none.
                    string prefix = indent ? new string(' ', 2 * (node.Depth - Depth)) : string.Empty;
                    string text = formatter(node.Current) ?? string.Empty;
                    // Continuation lines of a multi-line text get the same prefix, so a wrapped
                    // entry stays aligned under its node.
                    lines.Add(prefix + text.Replace(Environment.NewLine, Environment.NewLine + prefix));
                }
                return string.Join(Environment.NewLine, lines);
            }

            public override string ToString()
            {
                return ToString(c => Convert.ToString(c));
            }
        }
    }
}
