using System;

namespace Selbera.Comm.Devices.APC2.Data
{
    /// <summary>
    /// The state of the liquid controller's isolation valve, pump, piston and valves, as the liquid
    /// control information read gives it.
    /// </summary>
    public class LiquidControlStatus
    {
        /// <summary>Whether the isolation valve is open.</summary>
        public bool IsolationIsOpen { get; set; }

        /// <summary>The pump status.</summary>
        public double PumpStatus { get; set; }

        /// <summary>The piston speed.</summary>
        public double PistonSpeed { get; set; }

        /// <summary>The state of valve VLin.</summary>
        public double VLinStatus { get; set; }

        /// <summary>The state of valve VLout.</summary>
        public double VLoutStatus { get; set; }

        /// <summary>The state of valve VHin.</summary>
        public double VHinStatus { get; set; }

        /// <summary>The state of valve VHout.</summary>
        public double VHoutStatus { get; set; }
    }
}
