using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.HPCTask
{
    /// <summary>
    /// The short description of an instrument in the calibrator's list.
    /// </summary>
    public class DIInstrumentBriefInfo
    {
        /// <summary>
        /// Gets or sets the instrument id.
        /// </summary>
        public Guid InstrumentID { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the category.
        /// </summary>
        public InstrumentCategory Category { get; set; }
    }
}
