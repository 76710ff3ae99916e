/*
 * Names the two edge types of a pulse signal, rising or falling.
 */
using System;

namespace Selbera.Comm.Data.DPC
{
    /// <summary>
    ///     DPS脉冲信号边沿类型
    /// </summary>
    [Serializable]
    public enum PulseEdge
    {
        RisingEdge = 1,
        /// <summary>
        /// Being zero, FallingEdge is the default value of this enum.
        /// </summary>
        FallingEdge = 0,
    }
}
