using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// Whether a device or module is on line.
    /// </summary>
    [Serializable]
    public enum OnOFFLineState
    {
        OnLine,
        OffLine,
    }
}
