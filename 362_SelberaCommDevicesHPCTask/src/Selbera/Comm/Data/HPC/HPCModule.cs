using System;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Data.HPC
{
    /// <summary>
    /// A pressure module (or the barometer) built into the HPC, as seen by the driver.
    /// </summary>
    public class HPCModule
    {
        /// <summary>
        /// Gets or sets the serial number.
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// Returns the serial number of the module.
        /// </summary>
        public string GetSN()
        {
            return SerialNumber;
        }
    }
}
