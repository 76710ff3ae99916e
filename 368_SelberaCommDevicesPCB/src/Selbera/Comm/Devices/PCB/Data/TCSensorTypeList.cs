using System;
using System.Collections.Generic;
using System.ComponentModel;
using Selbera.Domain;

namespace Selbera.Comm.Devices.PCB.Data
{
    /// <summary>
    /// A thermocouple type of the measuring board; the description is the name sent.
    /// </summary>
    public enum TCSensorTypeList
    {
        /// <summary>
        /// K.
        /// </summary>
        [Description("Type K")]
        K,
        /// <summary>
        /// J.
        /// </summary>
        [Description("Type J")]
        J,
        /// <summary>
        /// N.
        /// </summary>
        [Description("Type N")]
        N,
        /// <summary>
        /// E.
        /// </summary>
        [Description("Type E")]
        E,
        /// <summary>
        /// T.
        /// </summary>
        [Description("Type T")]
        T,
        /// <summary>
        /// R.
        /// </summary>
        [Description("Type R")]
        R,
        /// <summary>
        /// S.
        /// </summary>
        [Description("Type S")]
        S,
        /// <summary>
        /// B.
        /// </summary>
        [Description("Type B")]
        B
    }
}
