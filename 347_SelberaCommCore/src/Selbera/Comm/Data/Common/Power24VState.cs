using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// The state of the 24 V loop supply.
    /// </summary>
    [Serializable]
    public enum Power24VState
    {
        Open,
        Close,
    }
}
