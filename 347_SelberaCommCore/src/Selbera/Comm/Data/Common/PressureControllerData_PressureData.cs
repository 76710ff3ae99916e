using System;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// The pressure part of a pressure controller reading.
    /// </summary>
    [Serializable]
    public class PressureControllerData_PressureData
    {
        /// <summary>
        /// The measured pressure.
        /// </summary>
        public Pressure CurrentPressure { get; set; } = Pressure.Empty;

        /// <summary>
        /// The pressure the controller is set to.
        /// </summary>
        public Pressure TargetPressure { get; set; } = Pressure.Empty;

        /// <summary>
        /// Whether the pressure is stable.
        /// </summary>
        public PressureStableState StableState { get; set; }

        /// <summary>
        /// Whether the controller measures, controls or vents.
        /// </summary>
        public PressureControlMode ControlMode { get; set; }

        /// <summary>
        /// The pressure reading as one value.
        /// </summary>
        public Pressure Pressure { get; set; } = Pressure.Empty;

        /// <summary>
        /// Whether the pressure is stable.
        /// </summary>
        public PressureStableState PressureStableState { get; set; }

        /// <summary>
        /// No reading.
        /// </summary>
        public static PressureControllerData_PressureData Empty
        {
            get { return new PressureControllerData_PressureData(); }
        }
    }
}
