using System;
using System.Collections.Generic;
using Selbera.Domain;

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
