using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// A process value of a Profibus PA device.
    /// </summary>
    public enum PAProcessItem
    {
        /// <summary>
        /// Trans1 primary value.
        /// </summary>
        TRANS1_PRIMARY_VALUE,
        /// <summary>
        /// Trans1 sensor value.
        /// </summary>
        TRANS1_SENSOR_VALUE,
        /// <summary>
        /// Trans1 secondary value1.
        /// </summary>
        TRANS1_SECONDARY_VALUE1,
        /// <summary>
        /// Trans1 secondary value 1.
        /// </summary>
        TRANS1_SECONDARY_VALUE_1,
        /// <summary>
        /// Trans1 secondary value2.
        /// </summary>
        TRANS1_SECONDARY_VALUE2,
        /// <summary>
        /// Trans1 secondary value 2.
        /// </summary>
        TRANS1_SECONDARY_VALUE_2,
        /// <summary>
        /// Trans1 trimmed value.
        /// </summary>
        TRANS1_TRIMMED_VALUE,
        /// <summary>
        /// Out.
        /// </summary>
        OUT,
        /// <summary>
        /// Analog output.
        /// </summary>
        ANALOG_OUTPUT,
        /// <summary>
        /// Block pv.
        /// </summary>
        BlockPV,
        /// <summary>
        /// Channel1.
        /// </summary>
        Channel1,
        /// <summary>
        /// Channel2.
        /// </summary>
        Channel2,
        /// <summary>
        /// Channel3.
        /// </summary>
        Channel3,
        /// <summary>
        /// Channel4.
        /// </summary>
        Channel4,
        /// <summary>
        /// Sensor pv.
        /// </summary>
        SensorPV,
        /// <summary>
        /// The static pressure value of transducer block 1 (the P23 adapter reads it for the
        /// Profibus TRANS1_STATIC_PRESS_VALUE process).
        /// </summary>
        TRANS1_STATIC_PRESS_VALUE
    }
}
