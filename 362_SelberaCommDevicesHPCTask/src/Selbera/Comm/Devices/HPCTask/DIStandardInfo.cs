using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.HPCTask
{
    /// <summary>
    /// A standard (calibrator module) used for a result.
    /// </summary>
    public class DIStandardInfo
    {
        /// <summary>
        /// Gets or sets the module sn.
        /// </summary>
        public string ModuleSn { get; set; }
    }
}
