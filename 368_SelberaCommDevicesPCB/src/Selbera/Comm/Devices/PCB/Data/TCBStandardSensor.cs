using System;
using System.Collections.Generic;
using System.ComponentModel;
using Selbera.Domain;

namespace Selbera.Comm.Devices.PCB.Data
{
    /// <summary>
    /// A standard type B thermocouple.
    /// </summary>
    public class TCBStandardSensor : TCStandardSensor
    {
        /// <summary>
        /// Gets or sets the base tc name.
        /// </summary>
        public string BaseTCName { get; set; }
    }
}
