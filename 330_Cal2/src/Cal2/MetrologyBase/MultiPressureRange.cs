/*
 * Wraps a list of PressureRange values that starts empty; the setter may replace the whole list.
 */
using System.Collections.Generic;
namespace Cal2.MetrologyBase
{
    public class MultiPressureRange
    {
        private List<PressureRange> _Ranges = new List<PressureRange>();
        public List<PressureRange> Ranges
        {
            get { return _Ranges; }
            set { _Ranges = value; }
        }
    }
}
