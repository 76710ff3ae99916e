using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.ATC.Task.Types;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments;
using Selbera.Comm.Devices.ATC.Task.Serialization.DITasks;

namespace Selbera.Comm.Devices.ATC.Task.Serialization.DIResults
{
    /// <summary>
    /// A measured switch contact point.
    /// </summary>
    public class DIContactResultPoint
    {
        /// <summary>
        /// Gets or sets the sw state.
        /// </summary>
        public SwitchStatus SWState { get; set; }

        /// <summary>
        /// Gets or sets the action value.
        /// </summary>
        public double ActionValue { get; set; }

        /// <summary>
        /// Gets or sets the process direction.
        /// </summary>
        public ProcessDirection ProcessDirection { get; set; }

        /// <summary>
        /// Gets or sets the repeat index.
        /// </summary>
        public int RepeatIndex { get; set; }

        /// <summary>
        /// Gets or sets the process index.
        /// </summary>
        public int ProcessIndex { get; set; }
    }
}
