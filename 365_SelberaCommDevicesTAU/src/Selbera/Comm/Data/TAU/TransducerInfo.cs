using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.DMM.Data;

namespace Selbera.Comm.Data.TAU
{
    /// <summary>
    /// A transducer stored in the TAU.
    /// </summary>
    public class TransducerInfo
    {
        /// <summary>
        /// Gets or sets the input lrv.
        /// </summary>
        public double InputLRV { get; set; }

        /// <summary>
        /// Gets or sets the input urv.
        /// </summary>
        public double InputURV { get; set; }

        /// <summary>
        /// Gets or sets the output lrv.
        /// </summary>
        public double OutputLRV { get; set; }

        /// <summary>
        /// Gets or sets the output urv.
        /// </summary>
        public double OutputURV { get; set; }

        /// <summary>
        /// Gets or sets the output type.
        /// </summary>
        public OutputType OutputType { get; set; }

        /// <summary>
        /// Gets or sets the function type.
        /// </summary>
        public FuncType FunctionType { get; set; }
    }
}
