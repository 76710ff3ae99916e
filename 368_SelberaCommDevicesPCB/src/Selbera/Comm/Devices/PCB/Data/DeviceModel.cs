using System;
using System.Collections.Generic;
using System.ComponentModel;
using Selbera.Domain;

namespace Selbera.Comm.Devices.PCB.Data
{
    /// <summary>
    /// A model of the calibrator.
    /// </summary>
    public enum DeviceModel
    {
        /// <summary>
        /// Pcs t 05.
        /// </summary>
        PCS_T_05,
        /// <summary>
        /// Pcs t 06.
        /// </summary>
        PCS_T_06,
        /// <summary>
        /// Tc 3.
        /// </summary>
        TC_3,
        /// <summary>
        /// Tcs 3.
        /// </summary>
        TCS_3,
        /// <summary>
        /// Tcs 6.
        /// </summary>
        TCS_6,
        /// <summary>
        /// Tcs 10.
        /// </summary>
        TCS_10
    }
}
