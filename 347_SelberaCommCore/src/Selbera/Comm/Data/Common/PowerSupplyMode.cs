using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// How a loop is powered.
    /// </summary>
    [Serializable]
    public enum PowerSupplyMode
    {
        Inner,
        External,
    }
}
