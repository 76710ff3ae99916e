using System.Collections.Generic;

namespace Selbera.Comm.Devices.PCB.Data
{
    /// <summary>
    /// The condition of a sensor search on the board: which sensor types, and whether only the
    /// read-only sensors are wanted.
    /// </summary>
    public class SearchCondition
    {
        public bool SearchAll { get; set; }

        public bool IsReadOnly { get; set; }

        public bool IsReadOnlyEnable { get; set; }

        public List<SensorType> Types { get; set; }
    }
}
