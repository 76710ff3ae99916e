using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// A test point.
    /// </summary>
    public class DITPoint
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DITPoint"/> class.
        /// </summary>
        public DITPoint()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DITPoint"/> class with its set value and its decimals.
        /// </summary>
        public DITPoint(double setValue, int setValueDecimals)
        {
            SetValue = setValue;
            SetValueDecimals = setValueDecimals;
        }

        /// <summary>
        /// Gets or sets the set value decimals.
        /// </summary>
        public int SetValueDecimals { get; set; }

        /// <summary>
        /// Gets or sets the stage.
        /// </summary>
        public DIPointStage Stage { get; set; }

        /// <summary>
        /// Gets or sets the set value.
        /// </summary>
        public double SetValue { get; set; }
    }
}
