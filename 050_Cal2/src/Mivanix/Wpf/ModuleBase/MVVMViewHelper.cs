/*
 * Searches the WPF visual tree under a given element for elements of type T, walking children
 * through VisualTreeHelper. One method returns matching direct children, two return a single match
 * from a depth-first walk, and one collects the outermost matches at any depth. Every method
 * returns null when the starting element has no visual children.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Cal2.Wpf.ModuleBase
{
    public class MVVMViewHelper
    {
        /// <summary>
        /// Looks at direct children only, with no recursion; returns an empty list when children
        /// exist but none is a T.
        /// </summary>
        public static List<T> FindElementInVisualTree<T>(DependencyObject parentElement) where T : DependencyObject
        {
            int count = VisualTreeHelper.GetChildrenCount(parentElement);
            if (count == 0)
                return null;
            List<T> results = new List<T>();
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parentElement, i);

                if (child != null && child is T)
                {
                    results.Add(child as T);
                }
            }
            return results;
        }
        public static T FindFirstElementInVisualTree<T>(DependencyObject parentElement) where T : DependencyObject
        {
            int count = VisualTreeHelper.GetChildrenCount(parentElement);
            if (count == 0)
                return null;
            // Depth-first in pre-order: a matching child is returned before its own descendants
            // are checked, and a non-matching child's whole subtree is searched before the next
            // sibling is looked at.
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parentElement, i);

                if (child != null && child is T)
                {
                    return (T)child;
                }

                T finalChild = FindFirstElementInVisualTree<T>(child);
                if (finalChild != null)
                    return finalChild;
            }
            return null;
        }
        public static T FindLastElementInVisualTree<T>(DependencyObject parentElement) where T : DependencyObject
        {
            int count = VisualTreeHelper.GetChildrenCount(parentElement);
            if (count == 0)
                return null;
            // Direct children are visited from last to first; the subtree under each one is
            // searched with FindFirstElementInVisualTree.
            for (int i = count - 1; i >= 0; i--)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parentElement, i);

                if (child != null && child is T)
                {
                    return (T)child;
                }

                T finalChild = FindFirstElementInVisualTree<T>(child);
                if (finalChild != null)
                    return finalChild;
            }
            return null;
        }

        public static List<T> FindElementInVisualTree_Overall<T>(DependencyObject parentElement) where T : DependencyObject
        {
            int count = VisualTreeHelper.GetChildrenCount(parentElement);
            if (count == 0)
                return null;
            List<T> results = new List<T>();
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parentElement, i);

                // A matching element is not searched further, so a T nested inside another T is
                // left out; for a Grid holding a Button and a StackPanel with a Button, both
                // Buttons are returned.
                if (child != null && child is T)
                {
                    results.Add(child as T);
                }
                else
                {
                    List<T> subContent = FindElementInVisualTree_Overall<T>(child);
                    if (subContent != null && subContent.Count > 0)
                        results.AddRange(subContent);
                }
            }
            return results;
        }
    }
}
