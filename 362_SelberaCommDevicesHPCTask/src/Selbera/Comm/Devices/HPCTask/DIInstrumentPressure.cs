using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.HPCTask
{
    /// <summary>
    /// A pressure instrument.
    /// </summary>
    public class DIInstrumentPressure : DIInstrument
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DIInstrumentPressure"/> class.
        /// </summary>
        public DIInstrumentPressure()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DIInstrumentPressure"/> class.
        /// </summary>
        public DIInstrumentPressure(Guid id, TaskCreationFlags creationFlag, string deviceName, string sn, string location, string notes,
            float accuracyFS, DIDeviceIO inputInfo, DIDeviceIO outputInfo, DateTime createTime, DateTime updateTime,
            XferFunTypes xferFunType, int repeats, ProcessMode processMode, float[] calPoints, DIPressureType pressType)
            : base(id, creationFlag, deviceName, sn, location, notes, accuracyFS, inputInfo, outputInfo, createTime, updateTime,
                  xferFunType, repeats, processMode, calPoints)
        {
            PressType = pressType;
        }

        /// <summary>
        /// Gets or sets the press type.
        /// </summary>
        public DIPressureType PressType { get; set; }
    }
}
