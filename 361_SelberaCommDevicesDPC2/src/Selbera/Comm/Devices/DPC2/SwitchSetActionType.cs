using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// How a switch acts at its set point.
    /// </summary>
    public enum SwitchSetActionType
    {
        /// <summary>
        /// High.
        /// </summary>
        High,
        /// <summary>
        /// Low.
        /// </summary>
        Low,
        /// <summary>
        /// Rise over.
        /// </summary>
        RiseOver,
        /// <summary>
        /// Fall under.
        /// </summary>
        FallUnder,
        /// <summary>
        /// Open.
        /// </summary>
        OPEN,
        /// <summary>
        /// Close.
        /// </summary>
        CLOSE,
        /// <summary>
        /// Keep.
        /// </summary>
        KEEP,
        /// <summary>
        /// Normally close.
        /// </summary>
        NormallyClose,
        /// <summary>
        /// Decrease.
        /// </summary>
        Decrease,
        /// <summary>
        /// Increase.
        /// </summary>
        Increase,
        /// <summary>
        /// Rising.
        /// </summary>
        Rising
    }
}
