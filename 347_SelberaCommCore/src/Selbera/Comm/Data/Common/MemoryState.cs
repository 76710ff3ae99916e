using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// A gauge's data logging state: whether logging is on, its interval, the storage used and
    /// the stored item count, as the gauge reports them.
    /// </summary>
    [Serializable]
    public class MemoryState
    {
        public string LogIsOpen { get; set; }

        public int TimeSpan { get; set; }

        public string StorgePercentage { get; set; }

        public int ItemCount { get; set; }
    }
}
