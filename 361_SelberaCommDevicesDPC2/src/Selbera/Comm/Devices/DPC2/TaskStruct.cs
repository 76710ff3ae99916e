using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// The parts of a task.
    /// </summary>
    public enum TaskStruct
    {

    }
}
