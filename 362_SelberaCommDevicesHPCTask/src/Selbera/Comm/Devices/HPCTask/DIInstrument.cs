using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.HPCTask
{
    /// <summary>
    /// An instrument (the unit under test) of a task on the HPC calibrator.
    /// </summary>
    public class DIInstrument
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DIInstrument"/> class.
        /// </summary>
        public DIInstrument()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DIInstrument"/> class with the settings every
        /// kind of instrument has.
        /// </summary>
        public DIInstrument(Guid id, TaskCreationFlags creationFlag, string deviceName, string sn, string location, string notes,
            float accuracyFS, DIDeviceIO inputInfo, DIDeviceIO outputInfo, DateTime createTime, DateTime updateTime,
            XferFunTypes xferFunType, int repeats, ProcessMode processMode, float[] calPoints)
        {
            Id = id;
            CreationFlag = creationFlag;
            DeviceName = deviceName;
            SN = sn;
            Location = location;
            Notes = notes;
            AccuracyFS = accuracyFS;
            InputInfo = inputInfo;
            OutputInfo = outputInfo;
            CreateTime = createTime;
            UpdateTime = updateTime;
            XferFunType = xferFunType;
            Repeats = repeats;
            ProcessMode = processMode;
            CalPoints = calPoints;
        }

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the creation flag.
        /// </summary>
        public TaskCreationFlags CreationFlag { get; set; }

        /// <summary>
        /// Gets or sets the category.
        /// </summary>
        public InstrumentCategory Category { get; set; }

        /// <summary>
        /// Gets or sets the device name.
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// Gets or sets the sn.
        /// </summary>
        public string SN { get; set; }

        /// <summary>
        /// Gets or sets the location.
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// Gets or sets the owner.
        /// </summary>
        public string Owner { get; set; }

        /// <summary>
        /// Gets or sets the notes.
        /// </summary>
        public string Notes { get; set; }

        /// <summary>
        /// Gets or sets the accuracy fs.
        /// </summary>
        public float AccuracyFS { get; set; }

        /// <summary>
        /// Gets or sets the input info.
        /// </summary>
        public DIDeviceIO InputInfo { get; set; }

        /// <summary>
        /// Gets or sets the output info.
        /// </summary>
        public DIDeviceIO OutputInfo { get; set; }

        /// <summary>
        /// Gets or sets the create time.
        /// </summary>
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// Gets or sets the update time.
        /// </summary>
        public DateTime UpdateTime { get; set; }

        /// <summary>
        /// Gets or sets the xfer fun type.
        /// </summary>
        public XferFunTypes XferFunType { get; set; }

        /// <summary>
        /// Gets or sets the repeats.
        /// </summary>
        public int Repeats { get; set; }

        /// <summary>
        /// Gets or sets the process mode.
        /// </summary>
        public ProcessMode ProcessMode { get; set; }

        /// <summary>
        /// Gets or sets the cal points.
        /// </summary>
        public float[] CalPoints { get; set; }
    }
}
