using System;
using System.Collections.Generic;
using Selbera.Domain;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// A range of a signal.
    /// </summary>
    public class TRange
    {
        /// <summary>
        /// Gets or sets the l rv.
        /// </summary>
        public double lRV { get; set; }

        /// <summary>
        /// Gets or sets the u rv.
        /// </summary>
        public double uRV { get; set; }

        /// <summary>
        /// Gets or sets the unit (the id of a Selbera.Domain.Unit).
        /// </summary>
        public int Unit { get; set; }

        /// <summary>
        /// Gets or sets the decimals.
        /// </summary>
        public int Decimals { get; set; }

        /// <summary>
        /// Gets or sets the digits.
        /// </summary>
        public int Digits { get; set; }
    }
}
