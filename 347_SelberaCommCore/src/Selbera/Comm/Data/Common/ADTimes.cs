using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// How many A/D samples a pressure gauge averages. The value is the sample count the gauge's
    /// A/D command takes and gives back.
    /// </summary>
    [Serializable]
    public enum ADTimes
    {
        /// <summary>Not known: no count to send.</summary>
        unknown = 0,
        AD1 = 1,
        AD2 = 2,
        AD4 = 4,
        AD8 = 8,
        AD16 = 16,
        AD32 = 32,
        AD64 = 64,
        AD128 = 128,
    }
}
