using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.ATC.Task.Types;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments;

namespace Selbera.Comm.Devices.ATC.Task.Serialization.DITasks
{
    /// <summary>
    /// A task of the calibrator.
    /// </summary>
    public class DITask
    {
        /// <summary>
        /// Gets or sets the category.
        /// </summary>
        public InstrumentCategory Category { get; set; }

        /// <summary>
        /// Gets or sets the create time.
        /// </summary>
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// Gets or sets the creation flag.
        /// </summary>
        public ushort CreationFlag { get; set; }

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the is executed.
        /// </summary>
        public bool IsExecuted { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the test info.
        /// </summary>
        public DITestInfo TestInfo { get; set; }

        /// <summary>
        /// Gets or sets the update time.
        /// </summary>
        public DateTime UpdateTime { get; set; }

        /// <summary>
        /// Gets or sets the uut i ds.
        /// </summary>
        public string UutIDs { get; set; }

        /// <summary>
        /// Gets or sets the uut names.
        /// </summary>
        public string UutNames { get; set; }

        /// <summary>
        /// Gets or sets the uut s ns.
        /// </summary>
        public string UutSNs { get; set; }
    }
}
