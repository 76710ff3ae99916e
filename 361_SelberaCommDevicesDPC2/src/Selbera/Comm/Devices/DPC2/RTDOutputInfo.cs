using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// The resistance thermometer source settings and the value put out.
    /// </summary>
    public class RTDOutputInfo
    {
        /// <summary>
        /// Gets or sets the config.
        /// </summary>
        public RTDConfig Config { get; set; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public RTDValue Value { get; set; }
    }
}
