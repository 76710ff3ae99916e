namespace Selbera.Comm.Devices.DPG2
{
    /// <summary>
    /// The dates of the calibration reminder of the gauge ("yyyyMMdd").
    /// </summary>
    public class CalReminderInfo
    {
        /// <summary>
        /// Gets or sets the date of the last calibration.
        /// </summary>
        public string LastCalDate { get; set; }

        /// <summary>
        /// Gets or sets the date of the next calibration.
        /// </summary>
        public string NextCalDate { get; set; }
    }
}
