using System;

namespace Selbera.Domain.Mathematics
{
    /// <summary>
    /// The accuracy of a range of an instrument.
    /// </summary>
    [Serializable]
    public class Accuracy
    {
        /// <summary>
        /// No accuracy given.
        /// </summary>
        public static Accuracy Empty
        {
            get { return new Accuracy(); }
        }
    }
}
