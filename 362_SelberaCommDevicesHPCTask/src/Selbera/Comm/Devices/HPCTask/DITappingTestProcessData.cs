using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.HPCTask
{
    /// <summary>
    /// The measured data of a tapping test.
    /// </summary>
    public class DITappingTestProcessData : DITestProcessData
    {
        /// <summary>
        /// Gets or sets the output up not tapped datas.
        /// </summary>
        public float[] OutputUpNotTappedDatas { get; set; }

        /// <summary>
        /// Gets or sets the output down not tapped datas.
        /// </summary>
        public float[] OutputDownNotTappedDatas { get; set; }
    }
}
