using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain.Mechanics;
using Selbera.Domain;

namespace Selbera.Comm.Devices.APC2.Data
{
    /// <summary>
    /// The settings of a pressure switch test.
    /// </summary>
    public class SwitchMode
    {
        /// <summary>
        /// Gets or sets the state.
        /// </summary>
        public SwitchState State { get; set; }
    }
}
