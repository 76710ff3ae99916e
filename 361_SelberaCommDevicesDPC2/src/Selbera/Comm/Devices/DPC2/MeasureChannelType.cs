using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// A measure function of the calibrator.
    /// </summary>
    public enum MeasureChannelType
    {
        /// <summary>
        /// Vdc.
        /// </summary>
        VDC,
        /// <summary>
        /// Mvdc.
        /// </summary>
        MVDC,
        /// <summary>
        /// Idc.
        /// </summary>
        IDC,
        /// <summary>
        /// Frequency.
        /// </summary>
        Frequency,
        /// <summary>
        /// Frq cycle duty width switch.
        /// </summary>
        FrqCycleDutyWidthSwitch,
        /// <summary>
        /// Pressure.
        /// </summary>
        Pressure,
        /// <summary>
        /// Difference of pressure.
        /// </summary>
        DifferenceOfPressure,
        /// <summary>
        /// Hart.
        /// </summary>
        HART,
        /// <summary>
        /// Hart.
        /// </summary>
        Hart,
        /// <summary>
        /// Ff.
        /// </summary>
        FF,
        /// <summary>
        /// Ff fb.
        /// </summary>
        FF_FB,
        /// <summary>
        /// Pa profibus.
        /// </summary>
        PA_Profibus,
        /// <summary>
        /// Profi bus pa.
        /// </summary>
        ProfiBus_PA
    }
}
