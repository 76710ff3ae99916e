using System;
using System.Collections.Generic;

namespace Selbera.Comm.Devices.TAU
{
    /// <summary>
    /// A temperature sensor stored in the TAU.
    /// </summary>
    public class TemperatureSensorInfo
    {
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        public SensorType Type { get; set; }

        /// <summary>
        /// Gets or sets the electrical unit id.
        /// </summary>
        public int ElectricalUnitId { get; set; }

        /// <summary>
        /// Gets or sets the temperature unit id.
        /// </summary>
        public int TemperatureUnitId { get; set; }

        /// <summary>
        /// Gets or sets the t min.
        /// </summary>
        public double TMin { get; set; }

        /// <summary>
        /// Gets or sets the t max.
        /// </summary>
        public double TMax { get; set; }

        /// <summary>
        /// Gets or sets the calibrate date.
        /// </summary>
        public DateTime CalibrateDate { get; set; }

        /// <summary>
        /// Gets or sets the indate days.
        /// </summary>
        public int IndateDays { get; set; }

        /// <summary>
        /// Gets or sets the next cal date.
        /// </summary>
        public DateTime? NextCalDate { get; set; }

        /// <summary>
        /// Gets or sets the sn.
        /// </summary>
        public string SN { get; set; }

        /// <summary>
        /// Gets or sets the is read only.
        /// </summary>
        public bool IsReadOnly { get; set; }
    }
}
