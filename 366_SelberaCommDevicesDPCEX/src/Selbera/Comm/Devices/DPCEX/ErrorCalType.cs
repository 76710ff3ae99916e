using System;
using System.Collections.Generic;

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
