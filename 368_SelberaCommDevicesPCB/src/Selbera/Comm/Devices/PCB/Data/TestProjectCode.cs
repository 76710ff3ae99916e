using System;
using System.Collections.Generic;
using System.ComponentModel;
using Selbera.Domain;

namespace Selbera.Comm.Devices.PCB.Data
{
    /// <summary>
    /// A factory test item.
    /// </summary>
    public enum TestProjectCode
    {
        /// <summary>
        /// Ch1 mv measure.
        /// </summary>
        Ch1MVMeasure,
        /// <summary>
        /// Ch2 mv measure.
        /// </summary>
        Ch2MVMeasure,
        /// <summary>
        /// Ch atc cool end measure.
        /// </summary>
        ChATCCoolEndMeasure
    }
}
