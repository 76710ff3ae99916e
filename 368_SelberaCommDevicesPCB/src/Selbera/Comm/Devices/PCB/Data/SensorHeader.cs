using System;

namespace Selbera.Comm.Devices.PCB.Data
{
    /// <summary>
    /// The header of a reference sensor stored on the board.
    /// </summary>
    public class SensorHeader
    {
        public DateTime CalibrateDate { get; set; }

        public Guid Id { get; set; }

        public string Name { get; set; }

        public string SN { get; set; }

        public SensorType Type { get; set; }

        public bool IsReadOnly { get; set; }

        public int IndateDays { get; set; }
    }
}
