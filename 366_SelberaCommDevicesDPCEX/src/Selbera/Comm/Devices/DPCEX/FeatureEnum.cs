using System;
using System.Collections.Generic;
using Selbera.Domain;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// A feature whose diagnosis can be read.
    /// </summary>
    public enum FeatureEnum
    {
        /// <summary>
        /// Atmosph.
        /// </summary>
        Atmosph
    }
}
