using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.ATC.Task.Types;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments;

namespace Selbera.Comm.Devices.ATC.Task.Serialization.DITasks
{
    /// <summary>
    /// The test settings of a task.
    /// </summary>
    public class DITestInfo
    {
        /// <summary>
        /// Gets or sets the temperature.
        /// </summary>
        public double Temperature { get; set; }

        /// <summary>
        /// Gets or sets the humidity.
        /// </summary>
        public double Humidity { get; set; }

        /// <summary>
        /// Gets or sets the temperature unit id.
        /// </summary>
        public int TemperatureUnitId { get; set; }

        /// <summary>
        /// Gets or sets the analog enable.
        /// </summary>
        public bool AnalogEnable { get; set; }

        /// <summary>
        /// Gets or sets the contact enable.
        /// </summary>
        public bool ContactEnable { get; set; }

        /// <summary>
        /// Gets or sets the contact test setting list.
        /// </summary>
        public List<DIContactTestSettings> ContactTestSettingList { get; set; }

        /// <summary>
        /// Gets or sets the execute date time.
        /// </summary>
        public DateTime ExecuteDateTime { get; set; }

        /// <summary>
        /// Gets or sets the indication enable.
        /// </summary>
        public bool IndicationEnable { get; set; }

        /// <summary>
        /// Gets or sets the operator.
        /// </summary>
        public string Operator { get; set; }

        /// <summary>
        /// Gets or sets the process test setting.
        /// </summary>
        public DIProcessTestSettings ProcessTestSetting { get; set; }

        /// <summary>
        /// Gets or sets the standard settings.
        /// </summary>
        public DIStandardSettings StandardSettings { get; set; }
    }
}
