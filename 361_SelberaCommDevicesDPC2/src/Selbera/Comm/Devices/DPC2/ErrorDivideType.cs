using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// How the range is divided into segments.
    /// </summary>
    public enum ErrorDivideType
    {
        /// <summary>
        /// None.
        /// </summary>
        None,
        /// <summary>
        /// Equal squares.
        /// </summary>
        EqualSquares,
        /// <summary>
        /// Fixed.
        /// </summary>
        Fixed
    }
}
