namespace Selbera.Comm.Devices.LorranoLabPG6000
{
    /// <summary>
    /// Plain pair of integer bounds; nothing in this type checks that the lower value stays at or
    /// below the upper one.
    /// </summary>
    public class RateRange
    {
        /// <summary>
        /// 低值
        /// </summary>
        public int LowerValue { get; set; }

        /// <summary>
        /// 高值
        /// </summary>
        public int UpperValue { get; set; }
    }
}
