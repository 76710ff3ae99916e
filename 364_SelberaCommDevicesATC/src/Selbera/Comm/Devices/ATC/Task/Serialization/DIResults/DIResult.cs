using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.ATC.Task.Types;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments;
using Selbera.Comm.Devices.ATC.Task.Serialization.DITasks;

namespace Selbera.Comm.Devices.ATC.Task.Serialization.DIResults
{
    /// <summary>
    /// A result of a task.
    /// </summary>
    public class DIResult
    {
        /// <summary>
        /// Gets or sets the result data.
        /// </summary>
        public DIResultData ResultData { get; set; }

        /// <summary>
        /// Gets or sets the task.
        /// </summary>
        public DITask Task { get; set; }

        /// <summary>
        /// Gets or sets the dut instrument.
        /// </summary>
        public DIInstrument DUTInstrument { get; set; }

        /// <summary>
        /// Gets or sets the execution id.
        /// </summary>
        public Guid ExecutionId { get; set; }

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the standards.
        /// </summary>
        public List<DIStandard> Standards { get; set; }

        /// <summary>
        /// Gets or sets the task id.
        /// </summary>
        public Guid TaskId { get; set; }
    }
}
