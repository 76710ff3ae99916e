using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// The thermocouple source settings and the value put out.
    /// </summary>
    public class TCOutputInfo
    {
        /// <summary>
        /// Gets or sets the config.
        /// </summary>
        public TCConfig Config { get; set; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public TCValue Value { get; set; }
    }
}
