using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// A pressure range of an instrument.
    /// </summary>
    public class DIPressureRange : DITRange
    {
        /// <summary>
        /// Gets or sets the p type.
        /// </summary>
        public PressureType PType { get; set; }
    }
}
