using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// A measured switch contact point.
    /// </summary>
    public class DITResultContactPoint
    {
        /// <summary>
        /// Gets or sets the contact id.
        /// </summary>
        public int ContactId { get; set; }

        /// <summary>
        /// Gets or sets the action value decimal.
        /// </summary>
        public int ActionValueDecimal { get; set; }

        /// <summary>
        /// Gets or sets the sw status.
        /// </summary>
        public DISwitchStatus SwStatus { get; set; }

        /// <summary>
        /// Gets or sets the contact direction.
        /// </summary>
        public ContactDirection ContactDirection { get; set; }

        /// <summary>
        /// Gets or sets the repeat index.
        /// </summary>
        public int RepeatIndex { get; set; }

        /// <summary>
        /// Contact mode: normally open.
        /// </summary>
        public const int CONTACTMODE_NO = 0;

        /// <summary>
        /// Contact mode: normally closed.
        /// </summary>
        public const int CONTACTMODE_NC = 1;

        /// <summary>
        /// Contact status: off.
        /// </summary>
        public const int CONTACTSTATUS_OFF = 0;

        /// <summary>
        /// Contact status: on.
        /// </summary>
        public const int CONTACTSTATUS_ON = 1;

        /// <summary>
        /// Gets or sets the set value.
        /// </summary>
        public double SetValue { get; set; }

        /// <summary>
        /// Gets or sets the action value.
        /// </summary>
        public double ActionValue { get; set; }

        /// <summary>
        /// Gets or sets the contact mode.
        /// </summary>
        public int ContactMode { get; set; }

        /// <summary>
        /// Gets or sets the contact status.
        /// </summary>
        public int ContactStatus { get; set; }

        /// <summary>
        /// Gets or sets the process direction.
        /// </summary>
        public ProcessDirection ProcessDirection { get; set; }
    }
}
