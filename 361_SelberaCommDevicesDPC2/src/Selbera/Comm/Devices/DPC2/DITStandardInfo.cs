using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// A standard (calibrator module) used for a result.
    /// </summary>
    public class DITStandardInfo
    {
        /// <summary>
        /// Gets or sets the sensor info.
        /// </summary>
        public string SensorInfo { get; set; }

        /// <summary>
        /// Gets or sets the calibrator sn.
        /// </summary>
        public string CalibratorSN { get; set; }

        /// <summary>
        /// Gets or sets the module sn.
        /// </summary>
        public string ModuleSN { get; set; }

        /// <summary>
        /// Gets or sets the module range.
        /// </summary>
        public string ModuleRange { get; set; }
    }
}
