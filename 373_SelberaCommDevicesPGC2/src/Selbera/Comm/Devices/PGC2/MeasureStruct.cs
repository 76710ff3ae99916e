namespace Selbera.Comm.Devices.PGC2
{
    /// <summary>
    /// An electrical function of the calibrator.
    /// </summary>
    public class MeasureStruct
    {
        /// <summary>
        /// Gets or sets the measure function.
        /// </summary>
        public MeasureItem MeasureItem { get; set; }

        /// <summary>
        /// Gets or sets the switch.
        /// </summary>
        public SwitchGear SwitchGear { get; set; }
    }
}
