using Selbera.Domain;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// The value the data logger's measure function reads.
    /// </summary>
    public class MeasureStruct
    {
        /// <summary>
        /// Gets or sets the electrical value and its unit.
        /// </summary>
        public PhysicalQuantity Electricity { get; set; }
    }
}
