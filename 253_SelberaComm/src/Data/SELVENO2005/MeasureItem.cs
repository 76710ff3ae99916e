/*
 * Enumerates measurement choices; UnKnown is zero, so an unset value reads as UnKnown.
 */
using System;

namespace Selbera.Comm.Data.SELVENO2005
{
    [Serializable]
    public enum MeasureItem
    {
        UnKnown = 0,
        MA = 1,
        _150MV = 2,
        _30V = 3,
        SW = 4,
    }
}
