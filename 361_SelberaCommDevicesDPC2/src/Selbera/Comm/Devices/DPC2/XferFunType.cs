using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// A transfer function.
    /// </summary>
    public enum XferFunType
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
        /// Cube.
        /// </summary>
        Cube,
        /// <summary>
        /// Fifths power.
        /// </summary>
        FifthsPower,
        /// <summary>
        /// Spline.
        /// </summary>
        Spline,
        /// <summary>
        /// Custom.
        /// </summary>
        Custom,
        /// <summary>
        /// Cubic.
        /// </summary>
        Cubic,
        /// <summary>
        /// Quadratic.
        /// </summary>
        Quadratic
    }
}
