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

        /// <summary>
        /// The value of the accuracy (the pressure modules give it in % of full span); NaN when none is given.
        /// </summary>
        public double Value { get; set; } = double.NaN;
    }
}
