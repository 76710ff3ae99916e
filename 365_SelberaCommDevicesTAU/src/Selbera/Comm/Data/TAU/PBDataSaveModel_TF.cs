using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.DMM.Data;

namespace Selbera.Comm.Data.TAU
{
    /// <summary>
    /// A record of a temperature field test.
    /// </summary>
    public class PBDataSaveModel_TF : PBDataSaveModelBase
    {
        /// <summary>
        /// Gets or sets the reference readings, by set point and then by reading.
        /// </summary>
        public Dictionary<int, Dictionary<int, TFReferenceData>> Data { get; set; }

        /// <summary>
        /// Gets or sets the ref1 sensor info.
        /// </summary>
        public string Ref1SensorInfo { get; set; }

        /// <summary>
        /// Gets or sets the ref2 sensor info.
        /// </summary>
        public string Ref2SensorInfo { get; set; }

        /// <summary>
        /// Gets or sets the data items.
        /// </summary>
        public List<PBDataPoint> DataItems { get; set; }

        /// <summary>
        /// Gets or sets the is stability test data.
        /// </summary>
        public bool IsStabilityTestData { get; set; }

        /// <summary>
        /// Gets or sets the temperature source sn.
        /// </summary>
        public string TemperatureSourceSN { get; set; }
    }
}
