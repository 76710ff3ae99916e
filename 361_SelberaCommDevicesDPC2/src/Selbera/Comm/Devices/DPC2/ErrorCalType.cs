using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// How the error of an instrument is worked out.
    /// </summary>
    public enum ErrorCalType
    {
        /// <summary>
        /// Type a.
        /// </summary>
        TypeA,
        /// <summary>
        /// Type b.
        /// </summary>
        TypeB,
        /// <summary>
        /// Span.
        /// </summary>
        Span,
        /// <summary>
        /// By calibrator.
        /// </summary>
        ByCalibrator
    }
}
