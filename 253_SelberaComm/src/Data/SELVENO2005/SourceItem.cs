/*
 * Enumerates source choices; UnKnown is zero, the default for any unassigned field.
 */
using System;

namespace Selbera.Comm.Data.SELVENO2005
{
    [Serializable]
    public enum SourceItem
    {
        UnKnown = 0,
        MA24V = 1,
        MA = 2,
        V = 3,
    }
}
