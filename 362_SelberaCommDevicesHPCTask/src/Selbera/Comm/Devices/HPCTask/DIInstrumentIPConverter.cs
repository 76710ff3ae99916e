using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.HPCTask
{
    /// <summary>
    /// A current to pressure converter.
    /// </summary>
    public class DIInstrumentIPConverter : DIInstrumentPressure
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DIInstrumentIPConverter"/> class.
        /// </summary>
        public DIInstrumentIPConverter()
        {
            Category = InstrumentCategory.PressureIP_Converter;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DIInstrumentIPConverter"/> class.
        /// </summary>
        public DIInstrumentIPConverter(Guid id, TaskCreationFlags creationFlag, string deviceName, string sn, string location, string notes,
            float accuracyFS, DIDeviceIO inputInfo, DIDeviceIO outputInfo, DateTime createTime, DateTime updateTime,
            XferFunTypes xferFunType, int repeats, ProcessMode processMode, float[] calPoints, DIPressureType pressType)
            : base(id, creationFlag, deviceName, sn, location, notes, accuracyFS, inputInfo, outputInfo, createTime, updateTime,
                  xferFunType, repeats, processMode, calPoints, pressType)
        {
            Category = InstrumentCategory.PressureIP_Converter;
        }
    }
}
