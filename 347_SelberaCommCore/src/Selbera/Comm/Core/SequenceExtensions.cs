using System.Collections.Generic;

namespace Selbera.Comm.Core
{
    /// <summary>
    /// Finds byte sequences (frame heads and tails) in received data.
    /// </summary>
    public static class SequenceExtensions
    {
        /// <summary>
        /// The index of the first occurrence of <paramref name="sequence"/> in
        /// <paramref name="source"/> at or after <paramref name="startIndex"/>; -1 when there is
        /// none.
        /// </summary>
        public static int FirstIndexOfSequence<T>(this IList<T> source, IList<T> sequence, int startIndex = 0)
        {
            EqualityComparer<T> comparer = EqualityComparer<T>.Default;
            for (int i = startIndex < 0 ? 0 : startIndex; i + sequence.Count <= source.Count; i++)
            {
                int j = 0;
                while (j < sequence.Count && comparer.Equals(source[i + j], sequence[j]))
                    j++;
                if (j == sequence.Count)
                    return i;
            }
            return -1;
        }
    }
}
