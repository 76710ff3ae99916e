using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.HPCTask
{
    /// <summary>
    /// A transfer function.
    /// </summary>
    public enum XferFunTypes
    {
        /// <summary>
        /// Linear.
        /// </summary>
        Linear,
        /// <summary>
        /// Square.
        /// </summary>
        Square,
        /// <summary>
        /// Square root.
        /// </summary>
        SquareRoot,
        /// <summary>
        /// X squared.
        /// </summary>
        XSquared
    }
}
