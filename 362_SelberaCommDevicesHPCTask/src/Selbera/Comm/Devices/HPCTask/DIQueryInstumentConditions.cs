using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.HPCTask
{
    /// <summary>
    /// The conditions of an instrument query.
    /// </summary>
    public class DIQueryInstumentConditions
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DIQueryInstumentConditions"/> class.
        /// </summary>
        public DIQueryInstumentConditions()
        {
            InstrumentCategories = new List<InstrumentCategory>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DIQueryInstumentConditions"/> class.
        /// </summary>
        public DIQueryInstumentConditions(List<InstrumentCategory> instrumentCategories, string createStartTime, string createEndTime,
            string updateStartTime, string updateEndTime, int latestCount)
        {
            InstrumentCategories = instrumentCategories;
            CreateStartTime = createStartTime;
            CreateEndTime = createEndTime;
            UpdateStartTime = updateStartTime;
            UpdateEndTime = updateEndTime;
            LatestCount = latestCount;
        }

        /// <summary>
        /// Gets or sets the instrument categories.
        /// </summary>
        public List<InstrumentCategory> InstrumentCategories { get; set; }

        /// <summary>
        /// Gets or sets the categories; another name of <see cref="InstrumentCategories"/>.
        /// </summary>
        public List<InstrumentCategory> Category
        {
            get { return InstrumentCategories; }
            set { InstrumentCategories = value; }
        }

        /// <summary>
        /// Gets or sets the create start time.
        /// </summary>
        public string CreateStartTime { get; set; }

        /// <summary>
        /// Gets or sets the create end time.
        /// </summary>
        public string CreateEndTime { get; set; }

        /// <summary>
        /// Gets or sets the update start time.
        /// </summary>
        public string UpdateStartTime { get; set; }

        /// <summary>
        /// Gets or sets the update end time.
        /// </summary>
        public string UpdateEndTime { get; set; }

        /// <summary>
        /// Gets or sets the latest count.
        /// </summary>
        public int LatestCount { get; set; }
    }
}
