/*
 * Describes one pressure module: its position, serial number, name and main range, plus a
 * multi-range flag and a list of per-range entries.
 */
using System.Collections.Generic;

namespace Cal2.MetrologyBase
{
    public class PressureModuleInfo
    {
        public PressureModulePosition Position { get; set; }
        public string SerialNumber { get; set; }
        public string Name { get; set; }
        public PressureRange Range { get; set; }

        private bool _IsMutilRange = false;
        public bool IsMutilRange
        {
            get { return _IsMutilRange; }
            set { _IsMutilRange = value; }
        }

        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        private List<PressureModuleRangeInfo> _Ranges = new List<PressureModuleRangeInfo>();
        public List<PressureModuleRangeInfo> Ranges
        {
            get { return _Ranges; }
            set { _Ranges = value; }
        }

    }
}
