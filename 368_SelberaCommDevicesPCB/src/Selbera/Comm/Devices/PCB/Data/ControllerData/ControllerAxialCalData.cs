using System;
using System.Collections.Generic;
using Selbera.Domain;

namespace Selbera.Comm.Devices.PCB.Data.ControllerData
{
    /// <summary>
    /// The axial calibration data of the controller board.
    /// </summary>
    public class ControllerAxialCalData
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
        /// Gets or sets the tair.
        /// </summary>
        public double Tair { get; set; }

        /// <summary>
        /// Gets or sets the cal point count.
        /// </summary>
        public int CalPointCount { get; set; }

        /// <summary>
        /// Gets or sets the set point list.
        /// </summary>
        public List<double> SetPointList { get; set; }

        /// <summary>
        /// Gets or sets the oh list.
        /// </summary>
        public List<double> OHList { get; set; }

        /// <summary>
        /// Gets or sets the om list.
        /// </summary>
        public List<double> OMList { get; set; }

        /// <summary>
        /// Gets or sets the ol list.
        /// </summary>
        public List<double> OLList { get; set; }
    }
}
