using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// A result of a task.
    /// </summary>
    public class DITResultInfo
    {
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        public Guid ID { get; set; }

        /// <summary>
        /// Gets or sets the result type.
        /// </summary>
        public ResultType ResultType { get; set; }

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
        public double Temperature { get; set; }

        /// <summary>
        /// Gets or sets the temp unit id.
        /// </summary>
        public string TempUnitID { get; set; }

        /// <summary>
        /// Gets or sets the humidity.
        /// </summary>
        public double Humidity { get; set; }

        /// <summary>
        /// Gets or sets the test info.
        /// </summary>
        public DITTestInfo TestInfo { get; set; }

        /// <summary>
        /// Gets or sets the result data.
        /// </summary>
        public DITResultData ResultData { get; set; }

        /// <summary>
        /// Gets or sets the input standards.
        /// </summary>
        public DITStandardInfo[] InputStandards { get; set; }

        /// <summary>
        /// Gets or sets the output standards.
        /// </summary>
        public DITStandardInfo[] OutputStandards { get; set; }

        /// <summary>
        /// Gets or sets the is passed.
        /// </summary>
        public bool IsPassed { get; set; }
    }
}
