using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.HPCTask
{
    /// <summary>
    /// A digital pressure gauge.
    /// </summary>
    public class DIInstrumentPressureDigitialGauge : DIInstrumentPressure
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DIInstrumentPressureDigitialGauge"/> class.
        /// </summary>
        public DIInstrumentPressureDigitialGauge()
        {
            Category = InstrumentCategory.PressureDigitialGauge;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DIInstrumentPressureDigitialGauge"/> class.
        /// </summary>
        public DIInstrumentPressureDigitialGauge(Guid id, TaskCreationFlags creationFlag, string deviceName, string sn, string location, string notes,
            float accuracyFS, DIDeviceIO inputInfo, DIDeviceIO outputInfo, DateTime createTime, DateTime updateTime,
            XferFunTypes xferFunType, int repeats, ProcessMode processMode, float[] calPoints, DIPressureType pressType,
            ushort accuracyDividedPercent, float accuracyRD)
            : base(id, creationFlag, deviceName, sn, location, notes, accuracyFS, inputInfo, outputInfo, createTime, updateTime,
                  xferFunType, repeats, processMode, calPoints, pressType)
        {
            Category = InstrumentCategory.PressureDigitialGauge;
            AccuracyDividedPercent = accuracyDividedPercent;
            AccuracyRD = accuracyRD;
        }

        /// <summary>
        /// Gets or sets the accuracy divided percent.
        /// </summary>
        public ushort AccuracyDividedPercent { get; set; }

        /// <summary>
        /// Gets or sets the accuracy rd.
        /// </summary>
        public float AccuracyRD { get; set; }

        /// <summary>
        /// Gets or sets the resolution.
        /// </summary>
        public float Resolution { get; set; }
    }
}
