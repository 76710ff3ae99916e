/*
 * Holds one range entry of a module: an index that starts at 1 by default, an IsAuto flag that
 * starts false, and its PressureRange.
 */
namespace Cal2.MetrologyBase
{
    public class PressureModuleRangeInfo
    {
        private int _RangeIndex = 1;
        public int RangeIndex
        {
            get { return _RangeIndex; }
            set { _RangeIndex = value; }
        }

        private bool _IsAuto = false;
        public bool IsAuto
        {
            get { return _IsAuto; }
            set { _IsAuto = value; }
        }

        public PressureRange Range { get; set; }

    }
}
