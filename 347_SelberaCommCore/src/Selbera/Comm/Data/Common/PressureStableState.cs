using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// Whether the pressure is stable.
    /// </summary>
    [Serializable]
    public enum PressureStableState
    {
        /// <summary>Stable.</summary>
        Stable,
        /// <summary>Not stable.</summary>
        Unstable,
        /// <summary>Not known.</summary>
        UnKnown,
        /// <summary>Same as <see cref="Stable"/>.</summary>
        Stable_PSS = Stable,
        /// <summary>Same as <see cref="Stable"/>.</summary>
        Steady = Stable,
        /// <summary>Same as <see cref="Stable"/>.</summary>
        Yes = Stable,
        /// <summary>Same as <see cref="Unstable"/>.</summary>
        UnStable = Unstable,
        /// <summary>Same as <see cref="Unstable"/>.</summary>
        UnStable_PSS = Unstable,
        /// <summary>Same as <see cref="Unstable"/>.</summary>
        Unsteady = Unstable,
        /// <summary>Same as <see cref="Unstable"/>.</summary>
        No = Unstable,
        /// <summary>Same as <see cref="Unstable"/>.</summary>
        DisStable = Unstable,
        /// <summary>Same as <see cref="UnKnown"/>.</summary>
        Unknown = UnKnown,
        /// <summary>Same as <see cref="UnKnown"/>.</summary>
        Unkown = UnKnown,
        /// <summary>Same as <see cref="UnKnown"/>.</summary>
        unknown = UnKnown,
        /// <summary>Same as <see cref="Stable"/>.</summary>
        stable = Stable,
        /// <summary>Same as <see cref="Unstable"/>.</summary>
        NoStable = Unstable,
        /// <summary>Same as <see cref="UnKnown"/>: the reply gave no state.</summary>
        Unavailable = UnKnown,
        /// <summary>Same as <see cref="Stable"/>.</summary>
        STABLE = Stable,
        /// <summary>Same as <see cref="Stable"/>.</summary>
        STABLED = Stable,
    }
}
