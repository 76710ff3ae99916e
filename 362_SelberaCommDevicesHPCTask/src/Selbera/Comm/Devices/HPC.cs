using System;
using System.Collections.Generic;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Data.HPC;
using Selbera.Comm.HartProtocal;
using Selbera.Comm.Devices.HPCTask;
using HartProcessItem = Selbera.Comm.HartProtocal.HartProcessItem;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// The HPC hand-held pressure calibrator.
    /// </summary>
    public class HPC : HPCBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HPC"/> class.
        /// </summary>
        public HPC(CommSettings settings)
            : base(settings)
        {
        }
    }
}
