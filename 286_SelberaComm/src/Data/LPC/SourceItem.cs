/*
 * Lists source items with fixed codes, zero meaning unknown, splitting mA into two variants.
 */
using System;

namespace Selbera.Comm.Data.LPC
{
    /// <summary>
    /// 供电项目
    /// </summary>
    [Serializable()]
    public enum SourceItem
    {
        UnKnown = 0,
        mA_INT = 1,  //内测电
        mA_EXT = 2,
        mV = 3,
        V = 4
    }
}
