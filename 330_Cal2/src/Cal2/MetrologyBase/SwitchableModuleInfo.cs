/*
 * Describes one module by serial number, name and pressure range, with flags for whether it is
 * selected and whether it may be selected. It uses plain fields with no change notification, and a
 * new instance is selectable but not selected.
 */
namespace Cal2.MetrologyBase
{
    public class SwitchableModuleInfo
    {
        private bool _IsSelected;
        private bool _IsSelectable = true;

        private string _SerialNumber;

        public string SerialNumber
        {
            get { return _SerialNumber; }
            set { _SerialNumber = value; }
        }

        private string _Name;

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }


        private PressureRange _Range;

        public PressureRange Range
        {
            get { return _Range; }
            set { _Range = value; }
        }

        public bool IsSelected
        {
            get { return _IsSelected; }
            set { _IsSelected = value; }
        }

        public bool IsSelectable
        {
            get { return _IsSelectable; }
            set { _IsSelectable = value; }
        }
    }
}
