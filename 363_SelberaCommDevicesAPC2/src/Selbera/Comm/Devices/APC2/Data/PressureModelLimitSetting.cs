using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain.Mechanics;
using Selbera.Domain;

namespace Selbera.Comm.Devices.APC2.Data
{
    /// <summary>
    /// The limits of the pressure modules of the APC2.
    /// </summary>
    public class PressureModelLimitSetting
    {
        /// <summary>
        /// Gets or sets the device model.
        /// </summary>
        public DeviceModelEnum DeviceModel { get; set; }
    }
}
