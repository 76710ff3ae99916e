using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.DMM.Data;

namespace Selbera.Comm.Data.TAU
{
    /// <summary>
    /// A record of a sensor test.
    /// </summary>
    public class PBDataSaveModel_SE : PBDataSaveModelBase
    {
        /// <summary>
        /// Gets or sets the data ref.
        /// </summary>
        public List<PBChannelData> DataRef { get; set; }

        /// <summary>
        /// Gets or sets the data test.
        /// </summary>
        public List<PBChannelData> DataTest { get; set; }

        /// <summary>
        /// Gets or sets the data test root.
        /// </summary>
        public List<PBChannelData> DataTestRoot { get; set; }

        /// <summary>
        /// Gets or sets the is root2 test enable.
        /// </summary>
        public List<bool> IsRoot2TestEnable { get; set; }

        /// <summary>
        /// Gets or sets the lab temperature.
        /// </summary>
        public double LabTemperature { get; set; }

        /// <summary>
        /// Gets or sets the lab humidity.
        /// </summary>
        public double LabHumidity { get; set; }

        /// <summary>
        /// Gets or sets the is ref1 online.
        /// </summary>
        public bool IsRef1Online { get; set; }

        /// <summary>
        /// Gets or sets the reading count.
        /// </summary>
        public int ReadingCount { get; set; }

        /// <summary>
        /// Gets or sets the ref1 sensor name.
        /// </summary>
        public string Ref1SensorName { get; set; }

        /// <summary>
        /// Gets or sets the ref1 sensor sn.
        /// </summary>
        public string Ref1SensorSN { get; set; }

        /// <summary>
        /// Gets or sets the self heat.
        /// </summary>
        public double? SelfHeat { get; set; }

        /// <summary>
        /// Gets or sets the set point count.
        /// </summary>
        public int SetPointCount { get; set; }

        /// <summary>
        /// Gets or sets the set points value.
        /// </summary>
        public List<double> SetPointsValue { get; set; }

        /// <summary>
        /// Gets or sets the system temp unit name.
        /// </summary>
        public string SystemTEMPUnitName { get; set; }

        /// <summary>
        /// Gets or sets the uut elec unit name.
        /// </summary>
        public string UUTElecUnitName { get; set; }

        /// <summary>
        /// Gets or sets the uut sensor name.
        /// </summary>
        public string UUTSensorName { get; set; }

        /// <summary>
        /// Gets or sets the uut sensor sn.
        /// </summary>
        public string UUTSensorSN { get; set; }
    }
}
