using System;
using System.Collections.Generic;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// How the range is divided into segments.
    /// </summary>
    public enum ErrorDivideType
    {
        /// <summary>
        /// Manual.
        /// </summary>
        Manual
    }
}
