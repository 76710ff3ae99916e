using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// A flow integrator (volume totalizer).
    /// </summary>
    public class DIFlowIntegrator : DIFlowInstrument
    {
        /// <summary>
        /// Gets or sets the flow unit.
        /// </summary>
        public DIUnit FlowUnit { get; set; }

        /// <summary>
        /// Gets or sets the frequency unit.
        /// </summary>
        public DIUnit FrequencyUnit { get; set; }

        /// <summary>
        /// Gets or sets the frequency.
        /// </summary>
        public double Frequency { get; set; }

        /// <summary>
        /// Gets or sets the k param.
        /// </summary>
        public double KParam { get; set; }

        /// <summary>
        /// Gets or sets the permissiblee error.
        /// </summary>
        public double PermissibleeError { get; set; }

        /// <summary>
        /// Gets or sets the total flow.
        /// </summary>
        public double TotalFlow { get; set; }

        /// <summary>
        /// Gets or sets the voltage.
        /// </summary>
        public double Voltage { get; set; }
    }
}
