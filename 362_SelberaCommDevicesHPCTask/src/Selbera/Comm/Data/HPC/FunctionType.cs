using System;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Data.HPC
{
    /// <summary>
    /// A function of the HPC.
    /// </summary>
    public enum FunctionType
    {
        /// <summary>
        /// Automation.
        /// </summary>
        Automation
    }
}
