using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// The state of a switch contact.
    /// </summary>
    public enum DISwitchStatus
    {
        /// <summary>
        /// Normal.
        /// </summary>
        Normal,
        /// <summary>
        /// Abnormal.
        /// </summary>
        Abnormal,
        /// <summary>
        /// Open.
        /// </summary>
        Open,
        /// <summary>
        /// Close.
        /// </summary>
        Close,
        /// <summary>
        /// Sw off.
        /// </summary>
        SwOff,
        /// <summary>
        /// Sw on.
        /// </summary>
        SwOn
    }
}
