using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain.Mechanics;
using Selbera.Domain;

namespace Selbera.Comm.Devices.APC2.Data
{
    /// <summary>
    /// A pressure module of the APC2.
    /// </summary>
    public class PressureModuleInfo
    {
        /// <summary>
        /// Gets or sets the lower value.
        /// </summary>
        public double LowerValue { get; set; }

        /// <summary>
        /// Gets or sets the upper value.
        /// </summary>
        public double UpperValue { get; set; }

        /// <summary>
        /// Gets or sets the unit.
        /// </summary>
        public Unit Unit { get; set; }

        /// <summary>
        /// Gets or sets the is auto.
        /// </summary>
        public bool IsAuto { get; set; }

        /// <summary>
        /// Gets or sets the position.
        /// </summary>
        public PressureModel Position { get; set; }

        /// <summary>
        /// Gets or sets the pressure range.
        /// </summary>
        public PressureRange PressureRange { get; set; }

        /// <summary>
        /// Gets or sets the pressure type.
        /// </summary>
        public PressureType PressureType { get; set; }

        /// <summary>
        /// Gets or sets the range index.
        /// </summary>
        public int RangeIndex { get; set; }
    }
}
