using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Cal2.UserPlugs.UserPlugsBase
{
    public static class TreeHelper
    {
        #region Methods

        /// <summary>
        /// This method is an alternative to WPF's
        /// <see cref="VisualTreeHelper.GetParent" /> method, which also
        /// supports content elements. Keep in mind that for content element,
        /// this method falls back to the logical tree of the element.
        /// </summary>
        /// <param name="child">The item to be processed.</param>
        /// <returns>The submitted item's parent, if available. Otherwise null.</returns>
        public static DependencyObject GetParentObject(this DependencyObject child)
        {
            // A null child yields null, which also ends the upward walks in TryFindParent.
            if (child == null)
                return null;

            //handle content elements separately
            var contentElement = child as ContentElement;
            // Content elements are not Visuals, and VisualTreeHelper.GetParent throws for them, so
            // this branch must return before the last line is reached.
            if (contentElement != null)
            {
                var parent = ContentOperations.GetParent(contentElement);
                if (parent != null)
                    return parent;

                // Falls back to the logical parent; a plain ContentElement with no content parent
                // gets null.
                var fce = contentElement as FrameworkContentElement;
                return fce != null ? fce.Parent : null;
            }

            //also try searching for parent in framework elements (such as DockPanel, etc)
            var frameworkElement = child as FrameworkElement;
            // The logical parent is preferred for framework elements.
            if (frameworkElement != null)
            {
                var parent = frameworkElement.Parent;
                // Elements with no logical parent, e.g. parts created from a template, fall
                // through to their visual parent.
                if (parent != null)
                    return parent;
            }

            //if it's not a ContentElement/FrameworkElement, rely on VisualTreeHelper
            return VisualTreeHelper.GetParent(child);
        }

        /// <summary>
        /// Tries to locate a given item within the visual tree, starting with the dependency object
        /// at a given position.
        /// </summary>
        /// <typeparam name="T">The type of the element to be found
        /// on the visual tree of the element at the given location.</typeparam>
        /// <param name="reference">The main element which is used to perform
        /// hit testing.</param>
        /// <param name="point">The position to be evaluated on the origin.</param>
        public static T TryFindFromPoint<T>(UIElement reference, Point point)
            where T : DependencyObject
        {
            // InputHitTest returns null when nothing hit-testable is under the point, e.g. a
            // hidden or disabled element.
            var element = reference.InputHitTest(point) as DependencyObject;
            if (element == null)
                return null;
            // The hit element itself counts as a match before any parents are checked.
            if (element is T)
                return (T) element;
            return TryFindParent<T>(element);
        }

        /// <summary>
        /// This method tries to find a parent in the visual tree without using
        /// the logical tree as <see cref="TryFindParent{T}(DependencyObject)" />
        /// does in special cases.
        /// </summary>
        /// <typeparam name="T">The maximum type of the parent to be found.</typeparam>
        /// <param name="child">The child to be processed.</param>
        /// <returns>The first parent item that matches the submitted
        /// type parameter. If not matching item can be found, null
        /// will be returned.</returns>
        public static T TryFindParent<T>(this DependencyObject child)
            where T : DependencyObject
        {
            //get parent item
            DependencyObject parentObject = child.GetParentObject();

            //we've reached the end of the tree
            if (parentObject == null) return null;

            //check if the parent matches the type we're looking for
            var parent = parentObject as T;
            // Walks up through GetParentObject, so logical parents are used wherever they exist,
            // not only visual ones.
            if (parent != null)
                return parent;
            // Recursion depth equals the distance to the match or to the root.
            return TryFindParent<T>(parentObject);
        }

        /// <summary>
        /// Analyzes both visual and logical tree in order to find all elements of a given
        /// type that are descendants of the <paramref name="source" /> item.
        /// </summary>
        /// <typeparam name="T">The type of the queried items.</typeparam>
        /// <param name="source">The root element that marks the source of the search. If the
        /// source is already of the requested type, it will not be included in the result.</param>
        /// <param name="forceUsingTheVisualTreeHelper">Sometimes, when you already know that there are no
        /// logical children you can set this flag to true to enforce the VisualTreeHelper to be used for all elements.
        /// By default this method uses LogicalTreeHelper and VisualTreeHelper.</param>
        /// <returns>All descendants of <paramref name="source" /> that match the requested type.</returns>
        public static IEnumerable<T> FindChildren<T>(this DependencyObject source, bool forceUsingTheVisualTreeHelper = false)
            where T : DependencyObject
        {
            // Runs lazily: nothing is traversed until the result is enumerated. A null source
            // yields an empty sequence.
            if (source != null)
            {
                foreach (var childObject in source.GetChildObjects(forceUsingTheVisualTreeHelper))
                {
                    //analyze if children match the requested type
                    if (childObject != null && childObject is T)
                    {
                        var child = (T) childObject;
                        yield return child;
                    }

                    //recurse tree
                    foreach (var item in childObject.FindChildren<T>(forceUsingTheVisualTreeHelper))
                    {
                        yield return item;
                    }
                }
            }
        }


        /// <summary>
        /// This method is an alternative to WPF's
        /// <see cref="VisualTreeHelper.GetChild" /> method, which also
        /// supports content elements. Keep in mind that for content element,
        /// this method falls back to the logical tree of the element!
        /// </summary>
        /// <param name="parent">The item to be processed.</param>
        /// <param name="forceUsingTheVisualTreeHelper">Sometimes, when you already know that there are no
        /// logical children you can set this flag to true to enforce the VisualTreeHelper to be used for all elements.
        /// By default this method uses LogicalTreeHelper and VisualTreeHelper.</param>
        /// <returns>The submitted item's child elements, if available.</returns>
        public static IEnumerable<DependencyObject> GetChildObjects(this DependencyObject parent,
            bool forceUsingTheVisualTreeHelper = false)
        {
            if (parent == null)
                yield break;

            // Logical children do not include parts created from templates; pass true to reach
            // those through the visual tree.
            if (!forceUsingTheVisualTreeHelper && (parent is ContentElement || parent is FrameworkElement))
            //use the logical tree for content / framework elements
            {
                foreach (var obj in LogicalTreeHelper.GetChildren(parent))
                {
                    // Logical children can be plain objects such as string content, so only
                    // dependency objects are yielded.
                    var depObj = obj as DependencyObject;
                    if (depObj != null) yield return (DependencyObject) obj;
                }
            }
            else
            //use the visual tree per default
            {
                // Visual tree: used for every element other than framework or content elements, or
                // for all elements when forced.
                var count = VisualTreeHelper.GetChildrenCount(parent);
                for (var i = 0; i < count; i++)
                {
                    yield return VisualTreeHelper.GetChild(parent, i);
                }
            }
        }

        #endregion
    }
}
