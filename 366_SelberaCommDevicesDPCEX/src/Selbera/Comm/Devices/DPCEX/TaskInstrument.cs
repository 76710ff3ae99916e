using System;
using System.Collections.Generic;
using Selbera.Domain;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// The instrument settings a task is downloaded with.
    /// </summary>
    public class TaskInstrument
    {
        /// <summary>
        /// Gets or sets the as foud result.
        /// </summary>
        public Result AsFoudResult { get; set; }

        /// <summary>
        /// Gets or sets the as left result.
        /// </summary>
        public Result AsLeftResult { get; set; }

        /// <summary>
        /// Gets or sets the flow instrument.
        /// </summary>
        public FlowInstrument FlowInstrument { get; set; }

        /// <summary>
        /// Gets or sets the instrument.
        /// </summary>
        public Instrument Instrument { get; set; }

        /// <summary>
        /// Gets or sets the loop instrument.
        /// </summary>
        public LoopInstrument LoopInstrument { get; set; }

        /// <summary>
        /// Gets or sets the pressure instrument.
        /// </summary>
        public PressureInstrument PressureInstrument { get; set; }

        /// <summary>
        /// Gets or sets the t task.
        /// </summary>
        public TTask TTask { get; set; }

        /// <summary>
        /// Gets or sets the temp instrument.
        /// </summary>
        public TempInstrument TempInstrument { get; set; }
    }
}
