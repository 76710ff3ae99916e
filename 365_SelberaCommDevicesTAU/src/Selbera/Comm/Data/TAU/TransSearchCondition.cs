using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.DMM.Data;

namespace Selbera.Comm.Data.TAU
{
    /// <summary>
    /// The conditions of a transducer search.
    /// </summary>
    public class TransSearchCondition
    {
        /// <summary>
        /// Gets or sets the about string.
        /// </summary>
        public string AboutString { get; set; }
    }
}
