using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// A pressure instrument.
    /// </summary>
    public class DIPressureInstrument : DIInstrument
    {
        /// <summary>
        /// Gets or sets the p type.
        /// </summary>
        public DIPressureType PType { get; set; }
    }
}
