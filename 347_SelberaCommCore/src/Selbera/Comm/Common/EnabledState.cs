using System;

namespace Selbera.Comm.Common
{
    /// <summary>
    /// Whether a function of the instrument is turned on.
    /// </summary>
    [Serializable]
    public enum EnabledState
    {
        Disabled,
        Enabled,
    }
}
