using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.ATC.Task.Types;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments;

namespace Selbera.Comm.Devices.ATC.Task.Serialization.DITxFunctions
{
    /// <summary>
    /// A transfer function.
    /// </summary>
    public class DIXferFunction
    {
        /// <summary>
        /// Gets or sets the fun type.
        /// </summary>
        public XferFunType FunType { get; set; }
    }
}
