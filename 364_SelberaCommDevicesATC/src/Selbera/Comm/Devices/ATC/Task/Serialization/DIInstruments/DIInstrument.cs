using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.ATC.Task.Types;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIErrors;
using Selbera.Comm.Devices.ATC.Task.Serialization.DITxFunctions;

namespace Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments
{
    /// <summary>
    /// An instrument (the unit under test) of a task on the temperature calibrator.
    /// </summary>
    public class DIInstrument
    {
        /// <summary>
        /// Gets or sets the creation flag.
        /// </summary>
        public CreationFlag CreationFlag { get; set; }

        /// <summary>
        /// Gets or sets the accuracy.
        /// </summary>
        public string Accuracy { get; set; }

        /// <summary>
        /// Gets or sets the category.
        /// </summary>
        public InstrumentCategory Category { get; set; }

        /// <summary>
        /// Gets or sets the contact count.
        /// </summary>
        public int ContactCount { get; set; }

        /// <summary>
        /// Gets or sets the create time.
        /// </summary>
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// Gets or sets the error data info.
        /// </summary>
        public DITErrorDataInfo ErrorDataInfo { get; set; }

        /// <summary>
        /// Gets or sets the first contact.
        /// </summary>
        public double FirstContact { get; set; }

        /// <summary>
        /// Gets or sets the first contact lower.
        /// </summary>
        public double FirstContactLower { get; set; }

        /// <summary>
        /// Gets or sets the first contact upper.
        /// </summary>
        public double FirstContactUpper { get; set; }

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the input info.
        /// </summary>
        public DIRange InputInfo { get; set; }

        /// <summary>
        /// Gets or sets the location.
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the note.
        /// </summary>
        public string Note { get; set; }

        /// <summary>
        /// Gets or sets the output info.
        /// </summary>
        public DIRange OutputInfo { get; set; }

        /// <summary>
        /// Gets or sets the owner.
        /// </summary>
        public string Owner { get; set; }

        /// <summary>
        /// Gets or sets the resolution.
        /// </summary>
        public double Resolution { get; set; }

        /// <summary>
        /// Gets or sets the sn.
        /// </summary>
        public string SN { get; set; }

        /// <summary>
        /// Gets or sets the second contact.
        /// </summary>
        public double SecondContact { get; set; }

        /// <summary>
        /// Gets or sets the second contact lower.
        /// </summary>
        public double SecondContactLower { get; set; }

        /// <summary>
        /// Gets or sets the second contact upper.
        /// </summary>
        public double SecondContactUpper { get; set; }

        /// <summary>
        /// Gets or sets the update time.
        /// </summary>
        public DateTime UpdateTime { get; set; }

        /// <summary>
        /// Gets or sets the xfer function.
        /// </summary>
        public DIXferFunction XferFunction { get; set; }
    }
}
