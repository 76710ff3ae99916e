using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// Whether a device or module is on line.
    /// </summary>
    [Serializable]
    public enum OnOFFLineState
    {
        /// <summary>On line.</summary>
        OnLine,
        /// <summary>Off line.</summary>
        OffLine,
        /// <summary>Not known.</summary>
        UnKnown,
        /// <summary>Connected to the host (hooked).</summary>
        OnHook,
        /// <summary>Disconnected from the host.</summary>
        OffHook,
        /// <summary>Same as <see cref="OnLine"/>.</summary>
        Online = OnLine,
        /// <summary>Same as <see cref="OffLine"/>.</summary>
        Offline = OffLine,
        /// <summary>Same as <see cref="UnKnown"/>.</summary>
        Unknown = UnKnown,
        /// <summary>Same as <see cref="OnLine"/>.</summary>
        On = OnLine,
        /// <summary>Same as <see cref="OffLine"/>.</summary>
        Off = OffLine,
    }
}
