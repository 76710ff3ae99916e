using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// A measuring range of an instrument.
    /// </summary>
    public class DITRange
    {
        /// <summary>
        /// Gets or sets the span.
        /// </summary>
        public double Span { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the lrv.
        /// </summary>
        public double LRV { get; set; }

        /// <summary>
        /// Gets or sets the urv.
        /// </summary>
        public double URV { get; set; }

        /// <summary>
        /// Gets or sets the unit.
        /// </summary>
        public DIUnit Unit { get; set; }

        /// <summary>
        /// Gets or sets the digits.
        /// </summary>
        public int Digits { get; set; }

        /// <summary>
        /// Gets or sets the accuracy.
        /// </summary>
        public string Accuracy { get; set; }

        /// <summary>
        /// Gets or sets the decimals.
        /// </summary>
        public int Decimals { get; set; }

        /// <summary>
        /// Gets or sets the setting.
        /// </summary>
        public DITRangeSetting Setting { get; set; }
    }
}
