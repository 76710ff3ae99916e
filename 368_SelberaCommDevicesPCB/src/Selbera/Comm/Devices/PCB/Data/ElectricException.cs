using System;
using System.Collections.Generic;
using System.ComponentModel;
using Selbera.Domain;

namespace Selbera.Comm.Devices.PCB.Data
{
    /// <summary>
    /// The fault code the measuring board reports.
    /// </summary>
    public class ElectricException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ElectricException"/> class with the code as the
        /// board sends it.
        /// </summary>
        public ElectricException(string code)
        {
            Code = code;
        }

        /// <summary>
        /// Gets or sets the code.
        /// </summary>
        public string Code { get; set; }
    }
}
