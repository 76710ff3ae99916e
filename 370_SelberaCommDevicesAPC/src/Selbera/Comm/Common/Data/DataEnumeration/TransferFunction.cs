using System;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Common.Data.DataEnumeration
{
    /// <summary>
    /// The transfer function of a transmitter in a task (codes of the ConST 811 task record).
    /// </summary>
    public enum TransferFunction
    {
        /// <summary>
        /// Linear.
        /// </summary>
        Linear = 0,
        /// <summary>
        /// Square root.
        /// </summary>
        Square = 1,
        /// <summary>
        /// Same as <see cref="Linear"/>.
        /// </summary>
        LINEAR = Linear,
        /// <summary>
        /// Same as <see cref="Linear"/>.
        /// </summary>
        LinearOut = Linear,
        /// <summary>
        /// Same as <see cref="Linear"/>.
        /// </summary>
        _Linear = Linear
    }
}
