using System;
using System.Collections.Generic;
using Selbera.Domain;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// How the error of an instrument is worked out.
    /// </summary>
    public enum ErrorCalType
    {
        /// <summary>
        /// A1.
        /// </summary>
        A1
    }
}
