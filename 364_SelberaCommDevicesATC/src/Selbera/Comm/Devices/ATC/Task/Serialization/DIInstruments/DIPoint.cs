using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.ATC.Task.Types;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIErrors;
using Selbera.Comm.Devices.ATC.Task.Serialization.DITxFunctions;

namespace Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments
{
    /// <summary>
    /// A test point.
    /// </summary>
    public class DIPoint
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DIPoint"/> class.
        /// </summary>
        public DIPoint()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DIPoint"/> class.
        /// </summary>
        public DIPoint(Guid id, bool isSelected, double setValue, int repeats)
        {
            Id = id;
            IsSelected = isSelected;
            SetValue = setValue;
            Repeats = repeats;
        }

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the is selected.
        /// </summary>
        public bool IsSelected { get; set; }

        /// <summary>
        /// Gets or sets the set value.
        /// </summary>
        public double SetValue { get; set; }

        /// <summary>
        /// Gets or sets the repeats.
        /// </summary>
        public int Repeats { get; set; }

        /// <summary>
        /// Gets or sets the is valid.
        /// </summary>
        public bool IsValid { get; set; }
    }
}
