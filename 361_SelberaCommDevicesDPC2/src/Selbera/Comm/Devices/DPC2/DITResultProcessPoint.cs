using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// A measured process point.
    /// </summary>
    public class DITResultProcessPoint
    {
        /// <summary>
        /// Gets or sets the sequence number.
        /// </summary>
        public int SequenceNumber { get; set; }

        /// <summary>
        /// Gets or sets the stage.
        /// </summary>
        public TemperatureCollectorMode Stage { get; set; }

        /// <summary>
        /// Gets or sets the cycle index.
        /// </summary>
        public int CycleIndex { get; set; }

        /// <summary>
        /// Gets or sets the output value decimals.
        /// </summary>
        public int OutputValueDecimals { get; set; }

        /// <summary>
        /// Gets or sets the set value.
        /// </summary>
        public double SetValue { get; set; }

        /// <summary>
        /// Gets or sets the process direction.
        /// </summary>
        public ProcessDirection ProcessDirection { get; set; }

        /// <summary>
        /// Gets or sets the repeat index.
        /// </summary>
        public int RepeatIndex { get; set; }

        /// <summary>
        /// Gets or sets the input value.
        /// </summary>
        public double InputValue { get; set; }

        /// <summary>
        /// Gets or sets the input value decimals.
        /// </summary>
        public int InputValueDecimals { get; set; }

        /// <summary>
        /// Gets or sets the output value.
        /// </summary>
        public double OutputValue { get; set; }

        /// <summary>
        /// Gets or sets the output second value.
        /// </summary>
        public double OutputSecondValue { get; set; }

        /// <summary>
        /// Gets or sets the input process value.
        /// </summary>
        public List<double> InputProcessValue { get; set; }

        /// <summary>
        /// Gets or sets the output process value.
        /// </summary>
        public List<double> OutputProcessValue { get; set; }

        /// <summary>
        /// Gets or sets the sw status.
        /// </summary>
        public DISwitchStatus SwStatus { get; set; }
    }
}
