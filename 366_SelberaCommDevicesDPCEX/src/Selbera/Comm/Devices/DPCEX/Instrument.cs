using System;
using System.Collections.Generic;
using Selbera.Domain;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// An instrument (the unit under test) of a task.
    /// </summary>
    public class Instrument
    {
        /// <summary>
        /// Gets or sets the error.
        /// </summary>
        public TError Error { get; set; }

        /// <summary>
        /// Gets or sets the input range.
        /// </summary>
        public TRange inputRange { get; set; }

        /// <summary>
        /// Gets or sets the output range.
        /// </summary>
        public TRange outputRange { get; set; }

        /// <summary>
        /// Gets or sets the dead zone.
        /// </summary>
        public TRange deadZone { get; set; }

        /// <summary>
        /// Gets or sets the hart main value.
        /// </summary>
        public byte hartMainValue { get; set; }

        /// <summary>
        /// Gets or sets the manufacturer.
        /// </summary>
        public string Manufacturer { get; set; }

        /// <summary>
        /// Gets or sets the memo.
        /// </summary>
        public string Memo { get; set; }

        /// <summary>
        /// Gets or sets the model.
        /// </summary>
        public string Model { get; set; }

        /// <summary>
        /// Gets or sets the owner.
        /// </summary>
        public string Owner { get; set; }

        /// <summary>
        /// Gets or sets the position.
        /// </summary>
        public string Position { get; set; }

        /// <summary>
        /// Gets or sets the transformation.
        /// </summary>
        public uint Transformation { get; set; }

        /// <summary>
        /// Gets or sets the action type.
        /// </summary>
        public uint actionType { get; set; }

        /// <summary>
        /// Gets or sets the is hart.
        /// </summary>
        public bool isHart { get; set; }

        /// <summary>
        /// Gets or sets the set point.
        /// </summary>
        public double setPoint { get; set; }

        /// <summary>
        /// Gets or sets the basic infor.
        /// </summary>
        public Instrument basicInfor { get; set; }

        /// <summary>
        /// Gets or sets the input gauge type.
        /// </summary>
        public GaugeType inputGaugeType { get; set; }

        /// <summary>
        /// Gets or sets the input sub type.
        /// </summary>
        public SubType inputSubType { get; set; }

        /// <summary>
        /// Gets or sets the output gauge type.
        /// </summary>
        public GaugeType outputGaugeType { get; set; }

        /// <summary>
        /// Gets or sets the output sub type.
        /// </summary>
        public SubType outputSubType { get; set; }
    }
}
