using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// An instrument (the unit under test) of a calibrator task, as the DPC2 calibrator stores it.
    /// </summary>
    public class DIInstrument
    {
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        public Guid ID { get; set; }

        /// <summary>
        /// Gets or sets the group id.
        /// </summary>
        public Guid GroupID { get; set; }

        /// <summary>
        /// Gets or sets the category.
        /// </summary>
        public InstrumentCategory Category { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the model.
        /// </summary>
        public string Model { get; set; }

        /// <summary>
        /// Gets or sets the sn.
        /// </summary>
        public string SN { get; set; }

        /// <summary>
        /// Gets or sets the manufacturer.
        /// </summary>
        public string Manufacturer { get; set; }

        /// <summary>
        /// Gets or sets the location.
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// Gets or sets the owner.
        /// </summary>
        public string Owner { get; set; }

        /// <summary>
        /// Gets or sets the note.
        /// </summary>
        public string Note { get; set; }

        /// <summary>
        /// Gets or sets the create time.
        /// </summary>
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// Gets or sets the update time.
        /// </summary>
        public DateTime UpdateTime { get; set; }

        /// <summary>
        /// Gets or sets the creation flag.
        /// </summary>
        public CreationFlag CreationFlag { get; set; }

        /// <summary>
        /// Gets or sets the result count.
        /// </summary>
        public int ResultCount { get; set; }

        /// <summary>
        /// Gets or sets the search key.
        /// </summary>
        public DITaskFuzzySearchKey SearchKey { get; set; }

        /// <summary>
        /// Gets or sets the input range.
        /// </summary>
        public DITRange InputRange { get; set; }

        /// <summary>
        /// Gets or sets the output range.
        /// </summary>
        public DITRange OutputRange { get; set; }

        /// <summary>
        /// Gets or sets the xfer function.
        /// </summary>
        public DIXferFunction XferFunction { get; set; }

        /// <summary>
        /// Gets or sets the t error.
        /// </summary>
        public DITError TError { get; set; }

        /// <summary>
        /// Gets or sets the test info.
        /// </summary>
        public DITTestInfo TestInfo { get; set; }

        /// <summary>
        /// Gets or sets the decimals.
        /// </summary>
        public int Decimals { get; set; }
    }
}
