using Cal2.Core.Interfaces;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Cal2.Core.Services
{
    /// <summary>
    /// Numbers items in place and returns the same collection, so calls can be chained.
    /// </summary>
    public static class SequencingService
    {
        /// <summary>
        /// set the sequenceNumber at ObservableCollection
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="targetCollection"></param>
        /// <returns></returns>
        public static ObservableCollection<T> SetCollectionSequence<T>(this ObservableCollection<T> targetCollection) where T : ISequencedObject
        {
            // One-based in enumeration order, e.g. three items get 1, 2, 3; an empty collection is
            // returned unchanged.
            int sequence = 1;
            foreach (var col in targetCollection)
            {
                var collectionItem = (ISequencedObject)col;
                collectionItem.SequenceNumber = sequence;
                sequence++;
            }
            return targetCollection;
        }

        /// <summary>
        /// set the sequenceNumber at Collection
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="targetCollection"></param>
        /// <returns></returns>
        public static ICollection<T> SetCollectionSequence<T>(this ICollection<T> targetCollection) where T : ISequencedObject
        {
            // Same one-based numbering as the ObservableCollection overload, following the
            // collection's own enumeration order.
            int sequence = 1;
            foreach (var col in targetCollection)
            {
                var collectionItem = (ISequencedObject)col;
                collectionItem.SequenceNumber = sequence;
                sequence++;
            }
            return targetCollection;
        }

        /// <summary>
        /// The items ordered by sequence number, highest first.
        /// </summary>
        public static IEnumerable<T> DescOrderBySequence<T>(IEnumerable<T> targetCollection) where T : ISequencedObject
        {
            return targetCollection.OrderByDescending(t => t.SequenceNumber);
        }
    }
}
