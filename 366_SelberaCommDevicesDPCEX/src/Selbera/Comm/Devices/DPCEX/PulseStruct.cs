using System;
using System.Collections.Generic;
using Selbera.Domain;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// The settings of the pulse output.
    /// </summary>
    public class PulseStruct
    {
        /// <summary>
        /// Gets or sets the amplitude.
        /// </summary>
        public Selbera.Domain.Electricity.Voltage Amplitude { get; set; }

        /// <summary>
        /// Gets or sets the frequency.
        /// </summary>
        public Selbera.Domain.Electricity.Frequency Frequency { get; set; }

        /// <summary>
        /// Gets or sets the pulse edge.
        /// </summary>
        public Selbera.Comm.Data.Common.PulseEdge PulseEdge { get; set; }

        /// <summary>
        /// Gets or sets the pulse value.
        /// </summary>
        public double PulseValue { get; set; }
    }
}
