/*
 * Numbers a collection's items 1, 2, 3 and so on in enumeration order by setting each
 * SequenceNumber, and returns the same collection; an empty collection comes back unchanged. The
 * ObservableCollection overload is chosen for such arguments, so callers keep that type.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Cal2.Core.Interfaces;

namespace MimeZo.Utils.Utils
{
    public static class SequencingService
    {
        public static ObservableCollection<T> SetCollectionSequence<T>(ObservableCollection<T> targetCollection) where T : ISequencedObject
        {
            var index = 1;
            foreach (var next in targetCollection)
            {
                ISequencedObject seq = next;
                seq.SequenceNumber = index;
                index++;
            }
            return targetCollection;
        }

        public static ICollection<T> SetCollectionSequence<T>(ICollection<T> targetCollection) where T : ISequencedObject
        {
            var index = 1;
            foreach (var next in targetCollection)
            {
                ISequencedObject seq = next;
                seq.SequenceNumber = index;
                index++;
            }
            return targetCollection;
        }
    }
}
