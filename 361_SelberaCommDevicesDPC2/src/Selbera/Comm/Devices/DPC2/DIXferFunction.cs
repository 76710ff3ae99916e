using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// The transfer function of an instrument.
    /// </summary>
    public class DIXferFunction
    {
        /// <summary>
        /// Gets or sets the fun type.
        /// </summary>
        public XferFunType FunType { get; set; }
    }
}
