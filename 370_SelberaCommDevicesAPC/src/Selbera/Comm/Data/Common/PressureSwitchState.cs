using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// The contact state of a pressure switch at a switching: open 0; closed 1 (the codes of the
    /// ConST 811 task record).
    /// </summary>
    public enum PressureSwitchState
    {
        /// <summary>
        /// The contact is open.
        /// </summary>
        Open = 0,
        /// <summary>
        /// The contact is closed.
        /// </summary>
        Closed = 1
    }
}
