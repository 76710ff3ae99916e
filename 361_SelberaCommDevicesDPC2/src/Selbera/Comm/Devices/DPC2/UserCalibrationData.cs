using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// The user calibration of the barometer.
    /// </summary>
    public class UserCalibrationData
    {
        /// <summary>
        /// Gets or sets the cal datas.
        /// </summary>
        public List<UserCalibrationPoint> CalDatas { get; set; }

        /// <summary>
        /// Gets or sets the cal date.
        /// </summary>
        public DateTime CalDate { get; set; }
    }
}
