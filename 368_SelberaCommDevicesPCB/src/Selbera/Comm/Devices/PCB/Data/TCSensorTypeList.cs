using System;
using System.Collections.Generic;
using EnumDescription = Selbera.Comm.Devices.TCB_P.EnumDescription;
using Selbera.Domain;

namespace Selbera.Comm.Devices.PCB.Data
{
    /// <summary>
    /// A thermocouple type of the measuring board; the description is the name sent
    /// (<see cref="Selbera.Comm.Devices.TCB_P.EnumDescription.GetEnumDescription"/>).
    /// </summary>
    public enum TCSensorTypeList
    {
        /// <summary>
        /// K.
        /// </summary>
        [EnumDescription("Type K")]
        K,
        /// <summary>
        /// J.
        /// </summary>
        [EnumDescription("Type J")]
        J,
        /// <summary>
        /// N.
        /// </summary>
        [EnumDescription("Type N")]
        N,
        /// <summary>
        /// E.
        /// </summary>
        [EnumDescription("Type E")]
        E,
        /// <summary>
        /// T.
        /// </summary>
        [EnumDescription("Type T")]
        T,
        /// <summary>
        /// R.
        /// </summary>
        [EnumDescription("Type R")]
        R,
        /// <summary>
        /// S.
        /// </summary>
        [EnumDescription("Type S")]
        S,
        /// <summary>
        /// B.
        /// </summary>
        [EnumDescription("Type B")]
        B
    }
}
