using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.ATC.Task.Types;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments;
using Selbera.Comm.Devices.ATC.Task.Serialization.DITasks;

namespace Selbera.Comm.Devices.ATC.Task.Serialization.DIResults
{
    /// <summary>
    /// A measured point of a result.
    /// </summary>
    public class DIProcessResultPoint
    {
        /// <summary>
        /// Gets or sets the input process values.
        /// </summary>
        public List<double> InputProcessValues { get; set; }

        /// <summary>
        /// Gets or sets the output process values.
        /// </summary>
        public List<double> OutputProcessValues { get; set; }

        /// <summary>
        /// Gets or sets the second output process values.
        /// </summary>
        public List<double> SecondOutputProcessValues { get; set; }

        /// <summary>
        /// Gets or sets the third output process values.
        /// </summary>
        public List<double> ThirdOutputProcessValues { get; set; }

        /// <summary>
        /// Gets or sets the input decimals.
        /// </summary>
        public int InputDecimals { get; set; }

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the process direction.
        /// </summary>
        public ProcessDirection ProcessDirection { get; set; }

        /// <summary>
        /// Gets or sets the repeat index.
        /// </summary>
        public int RepeatIndex { get; set; }
    }
}
