using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.HPCTask
{
    /// <summary>
    /// A test result.
    /// </summary>
    public class DITestResultInfo
    {
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the instrument id.
        /// </summary>
        public Guid InstrumentId { get; set; }

        /// <summary>
        /// Gets or sets the result type.
        /// </summary>
        public TaskResultTypes ResultType { get; set; }

        /// <summary>
        /// Gets or sets the execute date time.
        /// </summary>
        public DateTime ExecuteDateTime { get; set; }

        /// <summary>
        /// Gets or sets the operator.
        /// </summary>
        public string Operator { get; set; }

        /// <summary>
        /// Gets or sets the temperature.
        /// </summary>
        public float Temperature { get; set; }

        /// <summary>
        /// Gets or sets the temperature unit id.
        /// </summary>
        public int TemperatureUnitId { get; set; }

        /// <summary>
        /// Gets or sets the humidity.
        /// </summary>
        public int Humidity { get; set; }

        /// <summary>
        /// Gets or sets the is passed.
        /// </summary>
        public bool IsPassed { get; set; }

        /// <summary>
        /// Gets or sets the repeats.
        /// </summary>
        public int Repeats { get; set; }

        /// <summary>
        /// Gets or sets the cal points.
        /// </summary>
        public float[] CalPoints { get; set; }

        /// <summary>
        /// Gets or sets the cal point decimals.
        /// </summary>
        public int CalPointDecimals { get; set; }

        /// <summary>
        /// Gets or sets the process datas.
        /// </summary>
        public DITestProcessData[] ProcessDatas { get; set; }

        /// <summary>
        /// Gets or sets the input standard infos.
        /// </summary>
        public DIStandardInfo[] InputStandardInfos { get; set; }

        /// <summary>
        /// Gets or sets the output standard infos.
        /// </summary>
        public DIStandardInfo[] OutputStandardInfos { get; set; }
    }
}
