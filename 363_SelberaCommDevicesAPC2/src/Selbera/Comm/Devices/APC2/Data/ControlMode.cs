using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.APC2.Data
{
    /// <summary>
    /// A control mode of the APC2.
    /// </summary>
    public enum ControlMode
    {
        /// <summary>
        /// Control.
        /// </summary>
        Control,
        /// <summary>
        /// Multi press.
        /// </summary>
        MultiPress,
        /// <summary>
        /// None zero.
        /// </summary>
        NoneZero,
        /// <summary>
        /// Standard.
        /// </summary>
        Standard,
        /// <summary>
        /// Standard high.
        /// </summary>
        StandardHigh,
        /// <summary>
        /// Zero.
        /// </summary>
        Zero
    }
}
