// Stand-in for the MVVM framework that is not in the first commit, written from its callers.
using System;
using System.Collections.Generic;

namespace Cal2.Core.Extensions
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// Runs the action for each item, in order.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            if (action == null)
                throw new ArgumentNullException("action");
            foreach (T item in source)
                action(item);
        }

        /// <summary>
        /// Adds the items to the collection, in order.
        /// </summary>
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            if (items == null)
                throw new ArgumentNullException("items");
            foreach (T item in items)
                collection.Add(item);
        }

        /// <summary>
        /// The position of the first item that matches, or -1.
        /// </summary>
        public static int IndexOf<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            int index = 0;
            foreach (T item in source)
            {
                if (predicate(item))
                    return index;
                index++;
            }
            return -1;
        }
    }
}
