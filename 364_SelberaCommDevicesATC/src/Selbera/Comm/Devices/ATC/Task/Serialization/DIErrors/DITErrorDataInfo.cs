using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.ATC.Task.Types;

namespace Selbera.Comm.Devices.ATC.Task.Serialization.DIErrors
{
    /// <summary>
    /// The error settings of an instrument.
    /// </summary>
    public class DITErrorDataInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DITErrorDataInfo"/> class.
        /// </summary>
        public DITErrorDataInfo()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DITErrorDataInfo"/> class for a preset calibration level.
        /// </summary>
        public DITErrorDataInfo(Guid id, string name, string description, string note, InstrumentCategory category, bool removable)
        {
            Id = id;
            Name = name;
            Description = description;
            Note = note;
            Category = category;
            Removable = removable;
        }

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the note.
        /// </summary>
        public string Note { get; set; }

        /// <summary>
        /// Gets or sets the error mode.
        /// </summary>
        public ErrorMode ErrorMode { get; set; }

        /// <summary>
        /// Gets or sets the result error type.
        /// </summary>
        public ErrorType ResultErrorType { get; set; }

        /// <summary>
        /// Gets or sets the segment method.
        /// </summary>
        public ErrorSegmentMethod SegmentMethod { get; set; }

        /// <summary>
        /// Gets or sets the category.
        /// </summary>
        public InstrumentCategory Category { get; set; }

        /// <summary>
        /// Gets or sets the error tolerances.
        /// </summary>
        public DITErrorTolerances ErrorTolerances { get; set; }

        /// <summary>
        /// Gets or sets the removable.
        /// </summary>
        public bool Removable { get; set; }

        /// <summary>
        /// Gets or sets the segment error strs.
        /// </summary>
        public string[] SegmentErrorStrs { get; set; }

        /// <summary>
        /// Gets or sets the segment points.
        /// </summary>
        public double[] SegmentPoints { get; set; }
    }
}
