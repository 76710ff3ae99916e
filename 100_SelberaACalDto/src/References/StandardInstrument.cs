using System;
using System.Collections.Generic;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.References.Properties;

namespace Selbera.ACal.Dto.References
{
    /// <summary>
    /// A standard (reference) instrument of the lab, as the report and the API service carry it.
    /// </summary>
    public class StandardInstrument
    {
        /// <summary>
        /// ID of the lab device.
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// Device number shown to users.
        /// </summary>
        public string DeviceNo { get; set; }

        /// <summary>
        /// Device name.
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// Asset number (the lab device number).
        /// </summary>
        public string AssetNo { get; set; }

        /// <summary>
        /// Manufacturer.
        /// </summary>
        public string Manufacturer { get; set; }

        /// <summary>
        /// Model.
        /// </summary>
        public string Model { get; set; }

        /// <summary>
        /// Type approval number.
        /// </summary>
        public string Reserve2 { get; set; }

        /// <summary>
        /// Calibration certificate number.
        /// </summary>
        public string CertNo { get; set; }

        /// <summary>
        /// Last calibration date.
        /// </summary>
        public DateTime? CalDate { get; set; }

        /// <summary>
        /// Due date of the next calibration.
        /// </summary>
        public DateTime? DueDate { get; set; }

        /// <summary>
        /// Calibration interval.
        /// </summary>
        public TestCycle CalCycle { get; set; }

        /// <summary>
        /// Whether the device is calibrated in cycles; null leaves the cycle unset.
        /// </summary>
        public bool? IsCycleCal { get; set; }

        /// <summary>
        /// Measuring range as the certificate states it.
        /// </summary>
        public string CertificateMeasuringRange { get; set; }

        /// <summary>
        /// Accuracy class as the certificate states it.
        /// </summary>
        public string CertificateAccuracyClass { get; set; }

        /// <summary>
        /// Device type of the instrument in the calibration system.
        /// </summary>
        public string SystemDeviceID { get; set; }

        /// <summary>
        /// Technical indicators of the instrument; each element's concrete class is chosen by
        /// StandardInstrumentPropertyJsonConverter from its Type.
        /// </summary>
        public List<StandardInstrumentProperty> Properties { get; set; }
    }
}
