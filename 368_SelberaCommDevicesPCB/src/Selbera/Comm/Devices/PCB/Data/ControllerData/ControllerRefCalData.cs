using System;
using System.Collections.Generic;
using Selbera.Domain;

namespace Selbera.Comm.Devices.PCB.Data.ControllerData
{
    /// <summary>
    /// The reference calibration data of the controller board.
    /// </summary>
    public class ControllerRefCalData
    {
        /// <summary>
        /// Gets or sets the data type.
        /// </summary>
        public Selbera.Comm.Devices.TCB_P.Data.TypeOfUse DataType { get; set; }

        /// <summary>
        /// Gets or sets the cal date.
        /// </summary>
        public DateTime CalDate { get; set; }

        /// <summary>
        /// Gets or sets the unit.
        /// </summary>
        public Unit Unit { get; set; }

        /// <summary>
        /// Gets or sets the cal point count.
        /// </summary>
        public int CalPointCount { get; set; }

        /// <summary>
        /// Gets or sets the t ref list.
        /// </summary>
        public List<double> TRefList { get; set; }

        /// <summary>
        /// Gets or sets the tint list.
        /// </summary>
        public List<double> TintList { get; set; }
    }
}
