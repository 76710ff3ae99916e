using System;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Data.HPC
{
    /// <summary>
    /// A pressure module of the HPC.
    /// </summary>
    public class HPCModuleInfo
    {
        /// <summary>
        /// Gets or sets the is valid.
        /// </summary>
        public bool IsValid { get; set; }

        /// <summary>
        /// Gets or sets the sn.
        /// </summary>
        public string SN { get; set; }

        /// <summary>
        /// Gets or sets the module version.
        /// </summary>
        public string ModuleVersion { get; set; }

        /// <summary>
        /// Gets or sets the down.
        /// </summary>
        public double Down { get; set; }

        /// <summary>
        /// Gets or sets the up.
        /// </summary>
        public double Up { get; set; }

        /// <summary>
        /// Gets or sets the unit.
        /// </summary>
        public Selbera.Domain.Unit Unit { get; set; }
    }
}
