using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// An open or closed state (a valve, a keyboard lock, a switch, a supply).
    /// </summary>
    [Serializable]
    public enum OpenCloseState
    {
        Open,
        Close,
        /// <summary>Same as <see cref="Open"/>.</summary>
        OPEN = Open,
        /// <summary>Same as <see cref="Close"/>.</summary>
        CLOSE = Close,
    }
}
