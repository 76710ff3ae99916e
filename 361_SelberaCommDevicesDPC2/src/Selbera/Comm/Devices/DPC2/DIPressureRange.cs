using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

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
