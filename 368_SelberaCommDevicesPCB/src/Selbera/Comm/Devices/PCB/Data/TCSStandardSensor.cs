using System;
using System.Collections.Generic;
using System.ComponentModel;
using Selbera.Domain;

namespace Selbera.Comm.Devices.PCB.Data
{
    /// <summary>
    /// A standard type S thermocouple.
    /// </summary>
    public class TCSStandardSensor : TCStandardSensor
    {
        /// <summary>
        /// Gets or sets the param type.
        /// </summary>
        public StandardTCType ParamType { get; set; }

        /// <summary>
        /// Gets or sets the base tc name.
        /// </summary>
        public string BaseTCName { get; set; }
    }
}
