using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.DMM.Data;

namespace Selbera.Comm.Data.TAU
{
    /// <summary>
    /// The readings of the two reference thermometers.
    /// </summary>
    public class TFReferenceData
    {
        /// <summary>
        /// Gets or sets the ref1 value.
        /// </summary>
        public double Ref1Value { get; set; }

        /// <summary>
        /// Gets or sets the ref2 value.
        /// </summary>
        public double Ref2Value { get; set; }
    }
}
