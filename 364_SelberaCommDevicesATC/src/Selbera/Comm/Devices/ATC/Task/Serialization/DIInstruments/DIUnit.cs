using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.ATC.Task.Types;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIErrors;
using Selbera.Comm.Devices.ATC.Task.Serialization.DITxFunctions;

namespace Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments
{
    /// <summary>
    /// A unit as the calibrator stores it.
    /// </summary>
    public class DIUnit
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DIUnit"/> class.
        /// </summary>
        public DIUnit()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DIUnit"/> class.
        /// </summary>
        public DIUnit(int unit, string unitCode, string unitDisplay, string unitString, DIUnitType type)
        {
            Unit = unit;
            UnitCode = unitCode;
            UnitDisplay = unitDisplay;
            UnitString = unitString;
            Type = type;
        }

        /// <summary>
        /// Gets or sets the unit.
        /// </summary>
        public int Unit { get; set; }

        /// <summary>
        /// Gets or sets the unit id; another name of <see cref="Unit"/>.
        /// </summary>
        public int Id
        {
            get { return Unit; }
            set { Unit = value; }
        }

        /// <summary>
        /// Gets or sets the unit code.
        /// </summary>
        public string UnitCode { get; set; }

        /// <summary>
        /// Gets or sets the unit display.
        /// </summary>
        public string UnitDisplay { get; set; }

        /// <summary>
        /// Gets or sets the unit string.
        /// </summary>
        public string UnitString { get; set; }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        public DIUnitType Type { get; set; }

        /// <summary>
        /// Gets or sets the UnitType; another name of <see cref="Type"/>.
        /// </summary>
        public DIUnitType UnitType
        {
            get { return Type; }
            set { Type = value; }
        }
    }
}
