using System;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Data.HPC
{
    /// <summary>
    /// How the automatic pressure switch test runs.
    /// </summary>
    public enum PressureSwitchAutoCalibrationMode
    {
        /// <summary>
        /// Normal.
        /// </summary>
        Normal
    }
}
