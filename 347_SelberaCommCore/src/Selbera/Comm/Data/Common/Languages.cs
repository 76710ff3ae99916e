using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// The display language of an instrument.
    /// </summary>
    [Serializable]
    public enum Languages
    {
        Chinese,
        English,
        /// <summary>Not read.</summary>
        UnKnown,
    }
}
