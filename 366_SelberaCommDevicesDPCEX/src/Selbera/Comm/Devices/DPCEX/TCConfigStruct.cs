using System;
using System.Collections.Generic;
using Selbera.Domain;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// The thermocouple settings of a channel.
    /// </summary>
    public class TCConfigStruct
    {
        /// <summary>
        /// Gets or sets the cjc type.
        /// </summary>
        public Selbera.Comm.Data.Common.CJCType CJCType { get; set; }

        /// <summary>
        /// Gets or sets the cjc value.
        /// </summary>
        public double CJCValue { get; set; }

        /// <summary>
        /// Gets or sets the decimal digits.
        /// </summary>
        public int DecimalDigits { get; set; }

        /// <summary>
        /// Gets or sets the tc sensor types.
        /// </summary>
        public TCSensorTypes TCSensorTypes { get; set; }

        /// <summary>
        /// Gets or sets the tc uint.
        /// </summary>
        public Unit TCUint { get; set; }
    }
}
