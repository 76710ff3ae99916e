using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.HPCTask
{
    /// <summary>
    /// The measured data of a process test.
    /// </summary>
    public class DITestProcessData
    {
        /// <summary>
        /// Gets or sets the input decimals.
        /// </summary>
        public int InputDecimals { get; set; }

        /// <summary>
        /// Gets or sets the input up datas.
        /// </summary>
        public float[] InputUpDatas { get; set; }

        /// <summary>
        /// Gets or sets the input down datas.
        /// </summary>
        public float[] InputDownDatas { get; set; }

        /// <summary>
        /// Gets or sets the output decimals.
        /// </summary>
        public int OutputDecimals { get; set; }

        /// <summary>
        /// Gets or sets the output up datas.
        /// </summary>
        public float[] OutputUpDatas { get; set; }

        /// <summary>
        /// Gets or sets the output down datas.
        /// </summary>
        public float[] OutputDownDatas { get; set; }
    }
}
