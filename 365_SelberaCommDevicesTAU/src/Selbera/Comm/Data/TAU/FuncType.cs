using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.DMM.Data;

namespace Selbera.Comm.Data.TAU
{
    /// <summary>
    /// The transfer function of a transducer.
    /// </summary>
    public enum FuncType
    {
        /// <summary>
        /// Linear.
        /// </summary>
        Linear,
        /// <summary>
        /// Square.
        /// </summary>
        Square
    }
}
