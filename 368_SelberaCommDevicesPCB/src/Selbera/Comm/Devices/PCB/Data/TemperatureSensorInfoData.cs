using System;
using System.Collections.Generic;
using System.ComponentModel;
using Selbera.Domain;

namespace Selbera.Comm.Devices.PCB.Data
{
    /// <summary>
    /// A temperature sensor as the calibrator lists it.
    /// </summary>
    public class TemperatureSensorInfoData
    {
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the serial number.
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// Gets or sets the is smart.
        /// </summary>
        public bool IsSmart { get; set; }

        /// <summary>
        /// Gets or sets the base64 data.
        /// </summary>
        public TemperatureSensorInfo Base64Data { get; set; }

        /// <summary>
        /// Gets or sets the measure range.
        /// </summary>
        public Selbera.Domain.Thermology.TemperatureRange MeasureRange { get; set; }
    }
}
