using System;
using System.Collections.Generic;
using Selbera.Comm.Common.Data.DataEnumeration;
using Selbera.Comm.Data.APC.ChildData;
using Selbera.Comm.Data.Common;
using PressureType = Selbera.Comm.Data.Common.PressureType;

namespace Selbera.Comm.Data.APC
{
    /// <summary>
    /// A model of the APC (the majors the P07 driver tells apart).
    /// </summary>
    public enum DeviceModel
    {
        /// <summary>
        /// Not known.
        /// </summary>
        UnKnow,
        /// <summary>
        /// The BP model.
        /// </summary>
        BP,
        /// <summary>
        /// The low pressure model.
        /// </summary>
        LP,
        /// <summary>
        /// The high pressure model.
        /// </summary>
        HP,
        /// <summary>
        /// The very low pressure model; which has only one internal module.
        /// </summary>
        LLP
    }
}
