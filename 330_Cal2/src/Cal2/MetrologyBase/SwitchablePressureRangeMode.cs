/*
 * Plain record of a pressure range mode: its number, display name, resource name and selection
 * flag.
 */
namespace Cal2.MetrologyBase
{
    public class SwitchablePressureRangeMode
    {
        public int Mode { get; set; }
        public string ModeName { get; set; }
        public string ResxName { get; set; }
        public bool IsSelected { get; set; }
    }

}
