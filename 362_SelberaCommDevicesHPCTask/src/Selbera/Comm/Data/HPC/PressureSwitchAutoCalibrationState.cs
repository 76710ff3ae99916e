using System;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Data.HPC
{
    /// <summary>
    /// A step of the automatic pressure switch test.
    /// </summary>
    public enum PressureSwitchAutoCalibrationState
    {
        /// <summary>
        /// Stop.
        /// </summary>
        Stop,
        /// <summary>
        /// Start.
        /// </summary>
        Start,
        /// <summary>
        /// Narrow down.
        /// </summary>
        NarrowDown
    }
}
