/*
 * Lists the measured quantities, with UnKnown as the zero default.
 */
using System;

namespace Selbera.Comm.Data.SELVENO2003
{
    [Serializable]
    public enum MeasureItem
    {
        UnKnown,
        I,
        V,
        S
    }
}
