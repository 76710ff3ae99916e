using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// A process value of a Foundation Fieldbus device.
    /// </summary>
    public enum FFProcessItem
    {
        /// <summary>
        /// Pv.
        /// </summary>
        PV,
        /// <summary>
        /// Primary value.
        /// </summary>
        PRIMARY_VALUE,
        /// <summary>
        /// Out.
        /// </summary>
        OUT,
        /// <summary>
        /// Field val.
        /// </summary>
        FIELD_VAL,
        /// <summary>
        /// Ai block out.
        /// </summary>
        AI_BLOCK_OUT,
        /// <summary>
        /// Ai block primary value.
        /// </summary>
        AI_BLOCK_PRIMARY_VALUE,
        /// <summary>
        /// Transducer block field.
        /// </summary>
        TRANSDUCER_BLOCK_FIELD,
        /// <summary>
        /// Transducer block pv.
        /// </summary>
        TRANSDUCER_BLOCK_PV
    }
}
