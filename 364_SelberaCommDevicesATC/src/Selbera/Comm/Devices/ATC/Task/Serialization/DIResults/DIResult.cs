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
        /// Gets or sets the category.
        /// </summary>
        public InstrumentCategory Category { get; set; }

        /// <summary>
        /// Gets or sets the dut id.
        /// </summary>
        public string DUTId { get; set; }

        /// <summary>
        /// Gets or sets the dut name.
        /// </summary>
        public string DUTName { get; set; }

        /// <summary>
        /// Gets or sets the dutsn.
        /// </summary>
        public string DUTSN { get; set; }

        /// <summary>
        /// Gets or sets the task name.
        /// </summary>
        public string TaskName { get; set; }

        /// <summary>
        /// Gets or sets the execute date time.
        /// </summary>
        public DateTime ExecuteDateTime { get; set; }

        /// <summary>
        /// Gets or sets the is passed.
        /// </summary>
        public bool IsPassed { get; set; }

        /// <summary>
        /// Gets or sets the result type.
        /// </summary>
        public TResultType ResultType { get; set; }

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
