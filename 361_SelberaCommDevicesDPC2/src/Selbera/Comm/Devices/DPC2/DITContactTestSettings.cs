using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// The test settings of a contact test.
    /// </summary>
    public class DITContactTestSettings : DITProcessTestSettings
    {
        /// <summary>
        /// Gets or sets the contact point lower.
        /// </summary>
        public double ContactPointLower { get; set; }

        /// <summary>
        /// Gets or sets the contact point upper.
        /// </summary>
        public double ContactPointUpper { get; set; }

        /// <summary>
        /// Gets or sets the slew rate.
        /// </summary>
        public double SlewRate { get; set; }
    }
}
