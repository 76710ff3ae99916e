using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.ATC.Task.Types;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIErrors;
using Selbera.Comm.Devices.ATC.Task.Serialization.DITxFunctions;

namespace Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments
{
    /// <summary>
    /// A range of a signal.
    /// </summary>
    public class DIRange : ICloneable
    {
        /// <summary>
        /// Returns a copy of this range; the unit is shared with the copy.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DIRange"/> class.
        /// </summary>
        public DIRange()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DIRange"/> class.
        /// </summary>
        public DIRange(IOType type, double lrv, double urv, int decimals, ushort digits, double resolution, DIUnit unit)
        {
            Type = type;
            Lrv = lrv;
            Urv = urv;
            Decimals = decimals;
            Digits = digits;
            Resolution = resolution;
            Unit = unit;
        }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        public IOType Type { get; set; }

        /// <summary>
        /// Gets or sets the lrv.
        /// </summary>
        public double Lrv { get; set; }

        /// <summary>
        /// Gets or sets the urv.
        /// </summary>
        public double Urv { get; set; }

        /// <summary>
        /// Gets or sets the decimals.
        /// </summary>
        public int Decimals { get; set; }

        /// <summary>
        /// Gets or sets the digits.
        /// </summary>
        public ushort Digits { get; set; }

        /// <summary>
        /// Gets or sets the resolution.
        /// </summary>
        public double Resolution { get; set; }

        /// <summary>
        /// Gets or sets the unit.
        /// </summary>
        public DIUnit Unit { get; set; }
    }
}
