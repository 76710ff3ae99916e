using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// An open or closed state (a valve, a keyboard lock, a switch, a supply).
    /// </summary>
    [Serializable]
    public enum OpenCloseState
    {
        /// <summary>Open (on, unlocked).</summary>
        Open,
        /// <summary>Closed (off, locked).</summary>
        Close,
        /// <summary>Not known.</summary>
        UnKnown,
        /// <summary>The state could not be read (the part failed).</summary>
        Fail,
        /// <summary>Same as <see cref="Open"/>.</summary>
        OPEN = Open,
        /// <summary>Same as <see cref="Open"/>.</summary>
        Opened = Open,
        /// <summary>Same as <see cref="Open"/>.</summary>
        Open_OCS = Open,
        /// <summary>Same as <see cref="Open"/>.</summary>
        打开 = Open,
        /// <summary>Same as <see cref="Close"/>.</summary>
        CLOSE = Close,
        /// <summary>Same as <see cref="Close"/>.</summary>
        Closed = Close,
        /// <summary>Same as <see cref="Close"/>.</summary>
        Closed_OCS = Close,
        /// <summary>Same as <see cref="UnKnown"/>.</summary>
        Unknown = UnKnown,
        /// <summary>Same as <see cref="UnKnown"/>.</summary>
        Unkonwn = UnKnown,
        /// <summary>Same as <see cref="UnKnown"/>.</summary>
        Empty = UnKnown,
        IllegalValue = 4,
        On = 5,
        Off = 6,
        /// <summary>Same as <see cref="UnKnown"/>.</summary>
        Unknow = UnKnown,
    }
}
