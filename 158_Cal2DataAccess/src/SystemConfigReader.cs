namespace Cal2.DataAccess
{
    /// <summary>
    /// What the settings savers read of the system configuration.
    /// </summary>
    public static class SystemConfigReader
    {
        /// <summary>
        /// The client ID the calibration settings are saved under. The settings are the same for
        /// every version: GlobalParamDAO loads them (and the other savers write them) under the
        /// empty client ID, so this is empty too and the saved values land beside theirs.
        /// </summary>
        public static string ProductVersion
        {
            get { return string.Empty; }
        }
    }
}
