using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.HPCTask
{
    /// <summary>
    /// A dial pressure gauge.
    /// </summary>
    public class DIInstrumentPressureDialGauge : DIInstrumentPressure
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DIInstrumentPressureDialGauge"/> class.
        /// </summary>
        public DIInstrumentPressureDialGauge()
        {
            Category = InstrumentCategory.PressureDialGauge;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DIInstrumentPressureDialGauge"/> class.
        /// </summary>
        public DIInstrumentPressureDialGauge(Guid id, TaskCreationFlags creationFlag, string deviceName, string sn, string location, string notes,
            float accuracyFS, DIDeviceIO inputInfo, DIDeviceIO outputInfo, DateTime createTime, DateTime updateTime,
            XferFunTypes xferFunType, int repeats, ProcessMode processMode, float[] calPoints, DIPressureType pressType,
            float scaleDivision, ReadoutFormatType readoutFormat, bool tapEnable)
            : base(id, creationFlag, deviceName, sn, location, notes, accuracyFS, inputInfo, outputInfo, createTime, updateTime,
                  xferFunType, repeats, processMode, calPoints, pressType)
        {
            Category = InstrumentCategory.PressureDialGauge;
            ScaleDivision = scaleDivision;
            ReadoutFormat = readoutFormat;
            TapEnable = tapEnable;
        }

        /// <summary>
        /// Gets or sets the scale division.
        /// </summary>
        public float ScaleDivision { get; set; }

        /// <summary>
        /// Gets or sets the readout format.
        /// </summary>
        public ReadoutFormatType ReadoutFormat { get; set; }

        /// <summary>
        /// Gets or sets the tap enable.
        /// </summary>
        public bool TapEnable { get; set; }
    }
}
