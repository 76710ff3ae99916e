using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// How the cold junction of a thermocouple is compensated.
    /// </summary>
    [Serializable]
    public enum CJCType
    {
        INT,
        EXT,
        FIX,
    }
}
