using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain.Mechanics;
using Selbera.Domain;

namespace Selbera.Comm.Devices.APC2.Data
{
    /// <summary>
    /// A pressure module position of the APC2.
    /// </summary>
    public enum PressureModel
    {
        /// <summary>
        /// All.
        /// </summary>
        All,
        /// <summary>
        /// Controller model.
        /// </summary>
        ControllerModel,
        /// <summary>
        /// Current.
        /// </summary>
        Current,
        /// <summary>
        /// External1.
        /// </summary>
        External1,
        /// <summary>
        /// External2.
        /// </summary>
        External2,
        /// <summary>
        /// External model.
        /// </summary>
        ExternalModel,
        /// <summary>
        /// External press.
        /// </summary>
        ExternalPress,
        /// <summary>
        /// External press1.
        /// </summary>
        ExternalPress1,
        /// <summary>
        /// External press2.
        /// </summary>
        ExternalPress2,
        /// <summary>
        /// High.
        /// </summary>
        High,
        /// <summary>
        /// Inner.
        /// </summary>
        Inner,
        /// <summary>
        /// Inside.
        /// </summary>
        Inside,
        /// <summary>
        /// Inter high pressure.
        /// </summary>
        InterHighPressure,
        /// <summary>
        /// Inter low pressure.
        /// </summary>
        InterLowPressure,
        /// <summary>
        /// Internal.
        /// </summary>
        Internal,
        /// <summary>
        /// Internal press.
        /// </summary>
        InternalPress,
        /// <summary>
        /// Internal press1.
        /// </summary>
        InternalPress1,
        /// <summary>
        /// Main.
        /// </summary>
        Main,
        /// <summary>
        /// Medium.
        /// </summary>
        Medium,
        /// <summary>
        /// Outside a.
        /// </summary>
        OutsideA,
        /// <summary>
        /// Outside b.
        /// </summary>
        OutsideB,
        /// <summary>
        /// Pressure1.
        /// </summary>
        Pressure1,
        /// <summary>
        /// Pressure31.
        /// </summary>
        Pressure31,
        /// <summary>
        /// Pressure32.
        /// </summary>
        Pressure32,
        /// <summary>
        /// Pressure4.
        /// </summary>
        Pressure4,
        /// <summary>
        /// Sub.
        /// </summary>
        Sub,
        /// <summary>
        /// Sub2.
        /// </summary>
        Sub2
    }
}
