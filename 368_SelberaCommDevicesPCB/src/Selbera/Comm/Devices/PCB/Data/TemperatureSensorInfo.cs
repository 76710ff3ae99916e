using System;
using System.Collections.Generic;
using System.ComponentModel;
using Selbera.Domain;

namespace Selbera.Comm.Devices.PCB.Data
{
    /// <summary>
    /// A temperature sensor stored in the calibrator.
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

        /// <summary>
        /// Gets or sets the electrical unit id.
        /// </summary>
        public int ElectricalUnitId { get; set; }

        /// <summary>
        /// Gets or sets the indate days.
        /// </summary>
        public int IndateDays { get; set; }
    }
}
