using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// The value the electrical measure function reads.
    /// </summary>
    public class MeasureStruct
    {
        /// <summary>
        /// Gets or sets the value and unit.
        /// </summary>
        public ValueAndUnit ValueAndUnit { get; set; }
    }
}
