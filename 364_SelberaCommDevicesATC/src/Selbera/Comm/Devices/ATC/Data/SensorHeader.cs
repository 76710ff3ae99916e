using System;
using System.Collections.Generic;

namespace Selbera.Comm.Devices.ATC.Data
{
    /// <summary>
    /// The header of a sensor stored in the calibrator.
    /// </summary>
    public class SensorHeader
    {
        /// <summary>
        /// Gets or sets the calibrate date.
        /// </summary>
        public DateTime CalibrateDate { get; set; }

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the sn.
        /// </summary>
        public string SN { get; set; }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        public SensorType Type { get; set; }

        /// <summary>
        /// Gets or sets the is read only.
        /// </summary>
        public bool IsReadOnly { get; set; }

        /// <summary>
        /// Gets or sets the indate days.
        /// </summary>
        public int IndateDays { get; set; }

        /// <summary>
        /// Gets or sets the is selected.
        /// </summary>
        public bool IsSelected { get; set; }

        /// <summary>
        /// Gets or sets the service condition.
        /// </summary>
        public string ServiceCondition { get; set; }
    }
}
