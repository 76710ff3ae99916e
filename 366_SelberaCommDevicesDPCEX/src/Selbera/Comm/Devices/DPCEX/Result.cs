using System;
using System.Collections.Generic;
using Selbera.Domain;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// A result of a task.
    /// </summary>
    public class Result
    {
        /// <summary>
        /// Gets or sets the datas.
        /// </summary>
        public List<ResultData> Datas { get; set; }

        /// <summary>
        /// Gets or sets the input decimals.
        /// </summary>
        public uint inputDecimals { get; set; }

        /// <summary>
        /// Gets or sets the run info.
        /// </summary>
        public RunInfo runInfo { get; set; }

        /// <summary>
        /// Gets or sets the user msg.
        /// </summary>
        public UserMsg userMsg { get; set; }

        /// <summary>
        /// Gets or sets the pressure module infoes.
        /// </summary>
        public List<ModuleInfo> pressureModuleInfoes { get; set; }
    }
}
