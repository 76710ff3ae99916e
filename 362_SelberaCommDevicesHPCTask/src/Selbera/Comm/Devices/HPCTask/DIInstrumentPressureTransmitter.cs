using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.HPCTask
{
    /// <summary>
    /// A pressure transmitter.
    /// </summary>
    public class DIInstrumentPressureTransmitter : DIInstrumentPressure
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DIInstrumentPressureTransmitter"/> class.
        /// </summary>
        public DIInstrumentPressureTransmitter()
        {
            Category = InstrumentCategory.PressureTransmitter;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DIInstrumentPressureTransmitter"/> class.
        /// </summary>
        public DIInstrumentPressureTransmitter(Guid id, TaskCreationFlags creationFlag, string deviceName, string sn, string location, string notes,
            float accuracyFS, DIDeviceIO inputInfo, DIDeviceIO outputInfo, DateTime createTime, DateTime updateTime,
            XferFunTypes xferFunType, int repeats, ProcessMode processMode, float[] calPoints, DIPressureType pressType,
            TransmitterTypes transmitterType, TransmitterProcessTypes transmitterProcessType)
            : base(id, creationFlag, deviceName, sn, location, notes, accuracyFS, inputInfo, outputInfo, createTime, updateTime,
                  xferFunType, repeats, processMode, calPoints, pressType)
        {
            Category = InstrumentCategory.PressureTransmitter;
            TransmitterType = transmitterType;
            TransmitterProcessType = transmitterProcessType;
        }

        /// <summary>
        /// Gets or sets the transmitter type.
        /// </summary>
        public TransmitterTypes TransmitterType { get; set; }

        /// <summary>
        /// Gets or sets the transmitter process type.
        /// </summary>
        public TransmitterProcessTypes TransmitterProcessType { get; set; }
    }
}
