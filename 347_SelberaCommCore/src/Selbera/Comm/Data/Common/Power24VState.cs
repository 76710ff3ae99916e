using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// The state of the 24 V loop supply.
    /// </summary>
    [Serializable]
    public enum Power24VState
    {
        /// <summary>On.</summary>
        Open,
        /// <summary>Off.</summary>
        Close,
        /// <summary>Powered from the bus.</summary>
        Bus,
        /// <summary>Switched off by an overload.</summary>
        OverLoad,
        /// <summary>Not read.</summary>
        UnChecked,
        Power = 5,
        Normal = 6,
        OffAndCharge = 7,
        /// <summary>Same as <see cref="Open"/>.</summary>
        OPEN = Open,
        /// <summary>Same as <see cref="Close"/>.</summary>
        CLOSE = Close,
        /// <summary>Same as <see cref="Close"/>.</summary>
        close = Close,
        /// <summary>Same as <see cref="Open"/>.</summary>
        Open24V = Open,
        /// <summary>Same as <see cref="Close"/>.</summary>
        Close24V = Close,
        /// <summary>Same as <see cref="Open"/>.</summary>
        On = Open,
        /// <summary>Same as <see cref="Close"/>.</summary>
        Off = Close,
        /// <summary>Same as <see cref="UnChecked"/>.</summary>
        UnKnown = UnChecked,
        /// <summary>Switched off: the current limit was exceeded (MPC state 2).</summary>
        ILOver = 8,
        /// <summary>Switched off: the output is shorted (MPC state 3).</summary>
        Short = 9,
        /// <summary>Switched off: the supply overheated (MPC state 4).</summary>
        OverHeat = 10,
    }
}
