using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// A contact point of an electric contact gauge.
    /// </summary>
    public class DIElectricContactPoint
    {
        /// <summary>
        /// Gets or sets the contact lower.
        /// </summary>
        public double ContactLower { get; set; }

        /// <summary>
        /// Gets or sets the contact upper.
        /// </summary>
        public double ContactUpper { get; set; }

        /// <summary>
        /// Gets or sets the contact value.
        /// </summary>
        public double ContactValue { get; set; }
    }
}
