using System;
using System.Collections.Generic;
using Selbera.Domain;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// A flow instrument.
    /// </summary>
    public class FlowInstrument : Instrument
    {
        /// <summary>
        /// Gets or sets the total flow unit name.
        /// </summary>
        public string totalFlowUnitName { get; set; }

        /// <summary>
        /// Gets or sets the amplitude.
        /// </summary>
        public float Amplitude { get; set; }

        /// <summary>
        /// Gets or sets the decimals.
        /// </summary>
        public int Decimals { get; set; }

        /// <summary>
        /// Gets or sets the edge.
        /// </summary>
        public int Edge { get; set; }

        /// <summary>
        /// Gets or sets the frequency.
        /// </summary>
        public float Frequency { get; set; }

        /// <summary>
        /// Gets or sets the k parameter.
        /// </summary>
        public float kParameter { get; set; }

        /// <summary>
        /// Gets or sets the total flow.
        /// </summary>
        public float totalFlow { get; set; }
    }
}
