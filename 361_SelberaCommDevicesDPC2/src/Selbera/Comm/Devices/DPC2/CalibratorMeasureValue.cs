using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// The measure function and the value the calibrator measures.
    /// </summary>
    public class CalibratorMeasureValue
    {
        /// <summary>
        /// Gets or sets the measure channel type.
        /// </summary>
        public MeasureChannelType MeasureChannelType { get; set; }

        /// <summary>
        /// Gets or sets the value and unit.
        /// </summary>
        public ValueAndUnit ValueAndUnit { get; set; }
    }
}
