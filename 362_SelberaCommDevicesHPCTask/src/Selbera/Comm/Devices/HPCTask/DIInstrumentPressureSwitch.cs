using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.HPCTask
{
    /// <summary>
    /// A pressure switch.
    /// </summary>
    public class DIInstrumentPressureSwitch : DIInstrumentPressure
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DIInstrumentPressureSwitch"/> class.
        /// </summary>
        public DIInstrumentPressureSwitch()
        {
            Category = InstrumentCategory.PressureSwitch;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DIInstrumentPressureSwitch"/> class.
        /// </summary>
        public DIInstrumentPressureSwitch(Guid id, TaskCreationFlags creationFlag, string deviceName, string sn, string location, string notes,
            float accuracyFS, DIDeviceIO inputInfo, DIDeviceIO outputInfo, DateTime createTime, DateTime updateTime,
            XferFunTypes xferFunType, int repeats, ProcessMode processMode, float[] calPoints, DIPressureType pressType,
            float setPoint, SwitchType switchType)
            : base(id, creationFlag, deviceName, sn, location, notes, accuracyFS, inputInfo, outputInfo, createTime, updateTime,
                  xferFunType, repeats, processMode, calPoints, pressType)
        {
            Category = InstrumentCategory.PressureSwitch;
            SetPoint = setPoint;
            SwitchType = switchType;
        }

        /// <summary>
        /// Gets or sets the set point.
        /// </summary>
        public float SetPoint { get; set; }

        /// <summary>
        /// Gets or sets the switch type.
        /// </summary>
        public SwitchType SwitchType { get; set; }

        /// <summary>
        /// Gets or sets the deadband min.
        /// </summary>
        public float DeadbandMin { get; set; }

        /// <summary>
        /// Gets or sets the deadband max.
        /// </summary>
        public float DeadbandMax { get; set; }
    }
}
