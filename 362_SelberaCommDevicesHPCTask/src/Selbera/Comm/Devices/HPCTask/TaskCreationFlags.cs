using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.HPCTask
{
    /// <summary>
    /// Who created a task.
    /// </summary>
    public enum TaskCreationFlags
    {
        /// <summary>
        /// Normal.
        /// </summary>
        Normal,
        /// <summary>
        /// Computer.
        /// </summary>
        Computer,
        /// <summary>
        /// Calibrator.
        /// </summary>
        Calibrator
    }
}
