using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// The settings of the pulse output.
    /// </summary>
    public class PluseConfig
    {
        /// <summary>
        /// Gets or sets the amplitude.
        /// </summary>
        public double Amplitude { get; set; }

        /// <summary>
        /// Gets or sets the amplitude unit.
        /// </summary>
        public Unit AmplitudeUnit { get; set; }

        /// <summary>
        /// Gets or sets the herz.
        /// </summary>
        public double Herz { get; set; }

        /// <summary>
        /// Gets or sets the herz unit.
        /// </summary>
        public Unit HerzUnit { get; set; }

        /// <summary>
        /// Gets or sets the set value.
        /// </summary>
        public double SetValue { get; set; }
    }
}
