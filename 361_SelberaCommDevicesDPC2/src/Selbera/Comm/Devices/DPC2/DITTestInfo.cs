using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// The test settings of a task.
    /// </summary>
    public class DITTestInfo
    {
        /// <summary>
        /// Gets or sets the indication enable.
        /// </summary>
        public bool IndicationEnable { get; set; }

        /// <summary>
        /// Gets or sets the process setting.
        /// </summary>
        public DITProcessTestSettings ProcessSetting { get; set; }

        /// <summary>
        /// Gets or sets the contact enable.
        /// </summary>
        public bool ContactEnable { get; set; }

        /// <summary>
        /// Gets or sets the contact setting list.
        /// </summary>
        public List<DITContactTestSettings> ContactSettingList { get; set; }
    }
}
