using System;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// Everything a pressure controller reports in one reading: pressure, target, state and the electrical reading.
    /// </summary>
    [Serializable]
    public class PressureControllerData_AllData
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
        /// True while the controller is busy.
        /// </summary>
        public bool IsBusy { get; set; }

        /// <summary>
        /// True when the controller reports an error.
        /// </summary>
        public bool IsError { get; set; }

        /// <summary>
        /// The electrical reading (e.g. of a transmitter under test).
        /// </summary>
        public double ElectricalValue { get; set; } = double.NaN;

        /// <summary>
        /// The unit of the electrical reading.
        /// </summary>
        public string ElectricalUnit { get; set; } = string.Empty;

        /// <summary>
        /// The state of the switch under test and the pressures at which it last acted.
        /// </summary>
        public SwitchValue SwitchValue { get; set; }

        /// <summary>
        /// Whether venting was ordered.
        /// </summary>
        public OpenCloseState VentCmdState { get; set; }

        /// <summary>
        /// Whether the vent valve is open.
        /// </summary>
        public OpenCloseState VentState { get; set; }

        /// <summary>
        /// Whether the base vent valve is open.
        /// </summary>
        public OpenCloseState BaseVentState { get; set; }

        /// <summary>
        /// The pressure of the first low-range module.
        /// </summary>
        public Pressure PressureL1 { get; set; } = Pressure.Empty;

        /// <summary>
        /// The pressure of the second low-range module.
        /// </summary>
        public Pressure PressureL2 { get; set; } = Pressure.Empty;

        /// <summary>
        /// The pressure of the high-range module.
        /// </summary>
        public Pressure PressureH { get; set; } = Pressure.Empty;

        /// <summary>
        /// The control pressure.
        /// </summary>
        public Pressure PressureC { get; set; } = Pressure.Empty;

        /// <summary>
        /// The target pressure as the controller holds it.
        /// </summary>
        public Pressure PressureT { get; set; } = Pressure.Empty;

        /// <summary>
        /// The pressure the PID loop works on.
        /// </summary>
        public Pressure PressurePID { get; set; } = Pressure.Empty;

        /// <summary>
        /// No reading.
        /// </summary>
        public static PressureControllerData_AllData Empty
        {
            get { return new PressureControllerData_AllData(); }
        }
    }
}
