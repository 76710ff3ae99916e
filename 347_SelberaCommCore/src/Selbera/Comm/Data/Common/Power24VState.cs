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
    }
}
