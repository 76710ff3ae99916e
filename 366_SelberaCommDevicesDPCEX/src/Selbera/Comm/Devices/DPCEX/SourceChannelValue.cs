using System;
using System.Collections.Generic;
using Selbera.Domain;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// The source function and the value put out.
    /// </summary>
    public class SourceChannelValue
    {
        /// <summary>
        /// Gets or sets the output unit1.
        /// </summary>
        public Selbera.Domain.Unit OutputUnit1 { get; set; }

        /// <summary>
        /// Gets or sets the output unit2.
        /// </summary>
        public Selbera.Domain.Unit OutputUnit2 { get; set; }

        /// <summary>
        /// Gets or sets the output value1.
        /// </summary>
        public double OutputValue1 { get; set; }

        /// <summary>
        /// Gets or sets the output value2.
        /// </summary>
        public double OutputValue2 { get; set; }

        /// <summary>
        /// Gets or sets the output value3.
        /// </summary>
        public double OutputValue3 { get; set; }

        /// <summary>
        /// Gets or sets the channel type.
        /// </summary>
        public ChannelType ChannelType { get; set; }

        /// <summary>
        /// Gets or sets the output value.
        /// </summary>
        public double OutputValue { get; set; }

        /// <summary>
        /// Gets or sets the output unit.
        /// </summary>
        public Selbera.Domain.Unit OutputUnit { get; set; }
    }
}
